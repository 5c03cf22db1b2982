/*
 * Picks a file-revealing opener by the running platform. macOS and Linux editors and players get
 * their own opener, every other platform falls back to the Windows explorer opener, and
 * PlatformCanOpen reports true everywhere.
 */
using UnityEngine;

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
            // Each desktop platform shows the file in its own file browser.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
                return new OSXOpen();
            if (Application.platform == RuntimePlatform.LinuxEditor || Application.platform == RuntimePlatform.LinuxPlayer)
                return new LinuxOpen();
            return new WinOpen();
        }
    }
}
