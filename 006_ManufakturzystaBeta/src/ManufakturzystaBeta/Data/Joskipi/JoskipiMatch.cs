using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using LibManufakturzysta.Tools;
using System.Collections.Generic;

namespace ManufakturzystaBeta.Data.Joskipi
{
    [Serializable]
    public class JoskipiMatch
    {
        static string pathToExe;
        public static string PathToExe
        {
            get { return JoskipiMatch.pathToExe; }
            set { JoskipiMatch.pathToExe = value; }
        }
        List<String> _errors = null;
        public List<String> Errors
        {
            get { return _errors; }
        }
        public bool HasErrors
        {
            get { return _errors != null && _errors.Count > 0; }
        }
        string _outInfo = null;
        public string OutInfo
        {
            get { return _outInfo; }
        }
        TokensSequence _tokensSequence = null;
        public TokensSequence TokensSequence
        {
            get { return _tokensSequence; }
        }
        public JoskipiMatch()
        {
            _errors = new List<string>();
        }

        /// <summary>
        /// Runs the external matcher at PathToExe synchronously on the calling thread. PathToExe
        /// must be set first, and the config file must exist or an Exception is thrown.
        /// </summary>
        public void Match(string taggedFileName, JoskipiExpression expression, bool disamb)
        {
            //// Create temp output directory
            string outTempDir = Path.Combine(Path.GetDirectoryName(PathToExe), "manufakturzysta");
            if (!Directory.Exists(outTempDir))
                Directory.CreateDirectory(outTempDir);

            //// Create operators expression file
            string expFilePath = Path.Combine(outTempDir, "manufakturzysta.tmp");
            // Any leftover expression file from an earlier run is removed before saving, so the
            // tool never reads a stale query.
            if (File.Exists(expFilePath))
                File.Delete(expFilePath);
            expression.SaveToFile(expFilePath);

            //// Create manufakturzysta process
            Process p = new Process();
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.ErrorDialog = false;
            // Standard output is redirected only while a handler is attached; otherwise the
            // process writes to its own unread stdout.
            if (f != null)
            {
                // jeżeli jest podpięty event do standardowego WYJŚCIA, to przekazuj informację o aktualnie sparsowywanym chunku 
                p.StartInfo.RedirectStandardOutput = true;
                p.OutputDataReceived += new DataReceivedEventHandler(p_OutputDataReceived);
            }

            // Path to config-file
            string confFile = Program.GetAbsolutePath("Joskipi/manufakturzysta.cfg");
            if (!File.Exists(confFile))
                throw new Exception(String.Format("Plik konfiguracyjny '{0}' nie został odnaleziony", confFile));

            // Read command from config-file
            String confCommand = String.Join(" ", File.ReadAllLines(confFile));

            // Replace keywords with real values
            confCommand = confCommand.Replace("@out-dir", Program.GetAbsolutePath("Joskipi/"));
            // Placeholders are plain text replacements in the joined config lines; paths
            // containing spaces are inserted without quoting.
            confCommand = confCommand.Replace("@input-file", taggedFileName);
            confCommand = confCommand.Replace("@operator", expFilePath);
            confCommand = confCommand.Replace("@disamb", disamb ? "true" : "false");

            // Subscribers first receive the full expanded command line, then each nonempty output
            // line.
            if (f != null)
                f.Invoke(confCommand);

            p.StartInfo.Arguments = confCommand;
            p.StartInfo.FileName = PathToExe;
            p.StartInfo.WorkingDirectory = Path.GetDirectoryName(PathToExe);

            // Start file
            p.Start();
            if (f != null)
            {
                // po wystartowaniu procesu do jego standardowego wyjścia zostanie podpięte CALLBACKowe zdarzenie,
                // które będzie przekazywało informacje do itemuStandardOutputMessage. Bez tego okno aplikacji nie reaguje
                p.BeginOutputReadLine();
            }
            // Output errors
            Errors.Clear();
            string error;
            // Standard error is drained while the process runs, so it never stalls on a full pipe.
            // ReadToEnd drains the stream in one pass, so Errors normally gets one entry holding
            // all the text.
            while (!p.StandardError.EndOfStream)
            {
                error = p.StandardError.ReadToEnd();
                Errors.Add(error);
            }
            // Blocks until the process exits, so the output callbacks from BeginOutputReadLine
            // have run before the result files are read.
            p.WaitForExit(); // czeka do czasu zakończenia procedury (ważne gdy jest włączony itemuStandardOutputReadLine)

            // Get info-file
            string infoFile = Path.Combine(outTempDir, expression.name + "_info.txt");
            if (File.Exists(infoFile))
            {
                // OutInfo and TokensSequence are overwritten only when their files exist;
                // otherwise they keep values from a previous Match call.
                _outInfo = File.ReadAllText(infoFile);
                File.Delete(infoFile);
            }


            // Read tokens-file
            string tokensFile = Path.Combine(outTempDir, expression.name + "_tokens.txt");
            if (File.Exists(tokensFile))
            {
                _tokensSequence = new TokensSequence(tokensFile);
                File.Delete(tokensFile);
            }


            // remove temp-file 
            if (File.Exists(expFilePath))
                File.Delete(expFilePath);
        }
        // ==== delegate =================================
        public delegate void DelegateStandardOutputMessage(String message);
        event DelegateStandardOutputMessage f;
        public event DelegateStandardOutputMessage OnStandardOutputMessage
        {
            // Synchronized makes add and remove lock on the instance, so concurrent subscriptions
            // do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                f += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                f -= value;
            }
        }
        void p_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Empty lines and the null that marks end of stream are skipped. f is not checked
            // here, because the handler is attached only when f was non-null.
            if (!string.IsNullOrEmpty(e.Data))
                f.Invoke(e.Data);
        }
		// ===============================================

    }
}
