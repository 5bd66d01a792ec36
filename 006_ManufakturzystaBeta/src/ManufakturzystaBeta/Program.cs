/*
 * Entry point that calls MnfConfiguration.Deserialize, then runs FormMain. Any exception is
 * written as a report to exception.log beside the executable and its message is shown in a dialog.
 * MnfConfiguration.Serialize sits in the finally block, so it runs after a normal exit and after a
 * caught exception alike.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using LibManufakturzysta.Tools;

namespace ManufakturzystaBeta
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            try
            {
                MnfConfiguration.Deserialize();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FormMain());
            }
            catch (Exception ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.AppendLine(DateTime.Now.ToString());
                sb.AppendLine();
                sb.AppendLine("[Message]");
                sb.AppendLine(ex.Message);

                if (ex.InnerException != null)
                {
                    sb.AppendLine();
                    sb.AppendLine("[InnerException]");
                    sb.AppendLine(ex.InnerException.ToString());
                }

                sb.AppendLine();
                sb.AppendLine("[StackTrace]");
                sb.AppendLine(ex.StackTrace);

                sb.AppendLine();
                sb.AppendLine("[ToString]");
                sb.AppendLine(ex.ToString());

                string filePath = GetAbsolutePath("exception.log");
                // If this write throws, the message box is skipped, but the finally block still
                // runs.
                File.WriteAllText(filePath, sb.ToString());

                MessageBox.Show(
                    string.Format("Wystąpił nieoczekiwany błąd:{0}{1}{0}{0}Wszczegółowe informacje o błędzie zostały zapisane do pliku:{0}{2}",
                        Environment.NewLine, ex.Message, filePath),
                    "Nieoczekiwany błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                MnfConfiguration.Serialize();
            }
        }

        public static string GetAbsolutePath(string name)
        {
            // Uses the assembly's directory, not the working directory, so the log lands beside
            // the executable wherever it was started from.
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(dir, name);
        }
    }
}
