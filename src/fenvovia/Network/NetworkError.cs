namespace fenvovia.Network
{
    /// <summary>
    /// Why a request to the game server failed.
    /// </summary>
    public class NetworkError
    {
    }
}
