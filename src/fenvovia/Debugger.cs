namespace fenvovia
{
    /// <summary>
    /// Whether the debug tools and the on-screen log are on.
    /// </summary>
    public static class Debugger
    {
        public static bool IsLog { get; set; }
    }
}
