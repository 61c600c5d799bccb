/*
 * Appends local-time-stamped lines to a log list kept in the application settings, saving after
 * each entry.
 */
using calsaRa.Properties;
using System;

namespace calsaRa.Controller
{
    public class LogController
    {
        private static readonly object _Lock = new object();

        public static void Log(string message)
        {
            // Serialises read, add and save across threads.
            lock (_Lock)
            {
                var entries = Settings.Default.Log_AllEntries;
                entries.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
                Settings.Default.Log_AllEntries = entries;
                Settings.Default.Save();
            }
        }
    }
}
