using System;
using System.Collections.Generic;
using TaggerLib;
using System.IO;
using System.Text.RegularExpressions;

namespace LibManufakturzysta.Tools
{
    /// <summary>
    /// Przechowuje informacje o zmianach dokonywanych prz użyciu UNDO i REDO.
    /// Zmiany są przechowywane w pliku.
    /// </summary>
    class RedoBackup
    {
        public int NoChanges
        {
            get { return noChanges; }
        }
        int noChanges = 0;
        string fileName;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="fileName">
        /// Nazwa plikuz informacjami o zmianach.
        /// </param>
        public RedoBackup(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Loguje informację o zmianie w danym tokenie.
        /// </summary>
        /// <param name="token"></param>
        public void LogChange(Token token)
        {
            // The file is opened in append mode and closed after each entry, so every logged
            // change reaches disk before the next one and the log grows by one line per call.
            StreamWriter sw = new StreamWriter(this.fileName, true);
            // Each line has the form "token number:flags", one flag per lexeme, '1' for
            // disambiguated; a token with three lexemes of which only the second is disambiguated
            // gives "12:010".
            string logLine = token.Nr + ":";
            for (int i = 0; i < token.IlośćLexemów; i++)
                logLine += token[i].IsDisamb ? "1" : "0";
            sw.WriteLine(logLine);
            sw.Close();
            this.noChanges++;
        }

        /// <summary>
        /// Usuwa plik z informacją o zmianach.
        /// </summary>
        public void Clear()
        {
            if (File.Exists(this.fileName))
                File.Delete(this.fileName);
        }

        /// <summary>
        /// Sprawdza, czy zmiany są zabackupowane.
        /// </summary>
        /// <returns>Czy został zlogowana conajmniej jedna zmiana?</returns>
        public bool IsBackuped()
        {
            return File.Exists(this.fileName);
        }

        /// <summary>
        /// Zwraca dla każdego numeru tokena informację o zmianach
        /// wykonanych w trakcie sesji.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, bool[]> GetCompactChanges()
        {
            Dictionary<int, bool[]> changes = new Dictionary<int, bool[]>();

            // Only the number and the 0/1 run are captured, so any text around an entry is
            // ignored.
            Regex lineRegex = new Regex(@"(?<id>\d+):(?<disambs>[01]+)");

            MatchCollection matches = lineRegex.Matches(File.ReadAllText(this.fileName));

            // Entries are read from last to first so that the first entry kept for a token number
            // is its latest state; older entries for the same number are skipped.
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                int numer = Int32.Parse(matches[i].Groups["id"].Value);
                string disambs = matches[i].Groups["disambs"].Value;

                if (!changes.ContainsKey(numer))
                {
                    bool[] changesArray = new bool[disambs.Length];
                    for (int j = 0; j < disambs.Length; j++)
                        changesArray[j] = disambs[j].Equals('1') ? true : false;
                    changes.Add(numer, changesArray);
                }
            }

            return changes;
        }
    }
}
