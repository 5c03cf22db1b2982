namespace WellFired.Shared
{
    public static class OpenFactory
    {
        public static bool PlatformCanOpen()
        {
            return true;
        }

        public static IOpen CreateOpen()
        {
            // Always returns WinOpen, whatever the platform.
            return new WinOpen();
        }
    }
}
