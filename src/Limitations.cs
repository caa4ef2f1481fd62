namespace BlogBot
{
    /// <summary>
    /// Limits of the free version; they apply while Program.IsRegistered is false.
    /// </summary>
    public static class Limitations
    {
        /// <summary>
        /// Files one download run fetches before it stops.
        /// </summary>
        public const int MaxDownloads = 20;

        /// <summary>
        /// Pause in milliseconds between two requests.
        /// </summary>
        public const int SleepValue = 500;
    }
}
