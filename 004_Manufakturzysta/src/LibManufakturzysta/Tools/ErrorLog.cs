/*
 * Appends messages or exception text to errorlog.txt beside the executable, each stamped and
 * followed by a blank line; any failure while logging is silently dropped.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LibManufakturzysta.Tools
{
    public class ErrorLog
    {
        public static string LogFileName
        {
            get { return Application.StartupPath + @"\errorlog.txt"; }
        }

        public static void Log(string message)
        {
            try
            {
                string logFileName = LogFileName;
                if (!File.Exists(logFileName)) File.Create(logFileName).Close();

                var writer = new StreamWriter(logFileName, true);
                // DateTime.Today has no time of day, so every stamp shows the date with midnight.
                writer.WriteLine(String.Format("[{0}] {1}", DateTime.Today.ToString(), message));
                writer.WriteLine();
                writer.Close();
            }
            catch (Exception)
            {
            }
        }

        public static void Log(Exception ex)
        {
            // Logs the exception's full ToString text, stack trace included.
            Log(ex.ToString());
        }
    }
}
