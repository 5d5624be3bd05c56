// Stand-in for the handheld's clock call CoreDLL.SetSystemDateTime (Windows CE's coredll.dll): it
// records the UTC date and time asked for in the file named by PSION_CLOCK_FILE (by default
// psion-system-clock.txt in the temporary folder), where a run can read it back. It never changes
// this machine's clock.
using System;
using System.Globalization;
using System.IO;

namespace MP_4000TesterApp
{
    internal static class CoreDLL
    {
        private static string ClockFile
        {
            get { return Environment.GetEnvironmentVariable("PSION_CLOCK_FILE") ?? Path.Combine(Path.GetTempPath(), "psion-system-clock.txt"); }
        }

        /// <summary>
        /// Sets the handheld's clock to the given UTC time.
        /// </summary>
        public static bool SetSystemDateTime(DateTime utc)
        {
            try
            {
                File.WriteAllText(ClockFile, utc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
