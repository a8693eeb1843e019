namespace fenvovia
{
    /// <summary>
    /// The game modes bought in the unlock shop, saved as LitJson in
    /// CommonDataManager.UnlockGameInfo; 1 means unlocked.
    /// </summary>
    public class UnlockGameInfo
    {
        public int rolling;
        public int oneLine;
    }
}
