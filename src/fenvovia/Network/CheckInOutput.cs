namespace fenvovia.Network
{
    /// <summary>
    /// A reply of the game server, as the JSON text it sent.
    /// </summary>
    public class CheckInOutput
    {
        public string output;
    }
}
