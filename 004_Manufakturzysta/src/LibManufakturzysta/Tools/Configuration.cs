/*
 * Keeps application-wide settings in static fields and persists them to config.dat beside the
 * executable in a binary layout: project count, that many strings, the tagger path, TokensLimit,
 * then the editor mode as an int. Load and save must keep this exact order. The tagger path is
 * stored relative to the assembly folder and held as an absolute path in memory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LibManufakturzysta.Tools
{
    public class Configuration
    {
        private const int LastProjectsNumber = 10;
        public static Queue<String> LastProjects = new Queue<String>();
        public static String TakipiFileName = "";
        public static int TokensLimit = 1000;

        public static EditorMode MorphEditorMode = EditorMode.Whole;

        public static string FileName
        {
            get { return Application.StartupPath + "\\config.dat"; }
        }

        // Ładowanie ustawień z pliku konfiguracyjnego.
        public static void LoadConfiguration()
        {
            // Jeśli plik istnieje, to odczytuje z niego dane.
            if (File.Exists(FileName))
            {
                Stream fs = File.Open(FileName, FileMode.Open);
                try
                {
                    BinaryReader br = new BinaryReader(fs, Encoding.UTF8);
                    // If reading fails partway, fields already read keep their new values, the
                    // rest keep their prior values, and the error is logged. LastProjects is
                    // replaced only after all its entries are read.
                    int count = br.ReadInt32();
                    Queue<string> projects = new Queue<string>();
                    for (int i = 0; i < count; i++)
                        projects.Enqueue(br.ReadString());
                    LastProjects = projects;
                    TakipiFileName = br.ReadString();
                    TokensLimit = br.ReadInt32();
                    MorphEditorMode = (EditorMode) br.ReadInt32();
                }
                catch (Exception e)
                {
                    ErrorLog.Log(e);
                }
                finally
                {
                    fs.Close();
                    // Runs in finally, so the path is made absolute even after a failed read.
                    TakipiFileName = PathTransform.RelativeToAbsolute(TakipiFileName, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                }
            }
            else
            {
                TakipiFileName = PathTransform.RelativeToAbsolute("Tools/Takipi/takipi.exe", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
        }

        public static void SaveConfiguration()
        {
            // Rewrites the static field itself, so after saving it holds the relative form until
            // the next load.
            TakipiFileName = PathTransform.AbsoluteToRelative(TakipiFileName, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            try
            {
                Stream fs = File.Open(FileName, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs, Encoding.UTF8);
                bw.Write(Configuration.LastProjects.Count);
                foreach (string project in Configuration.LastProjects)
                    bw.Write(project ?? "");
                bw.Write(TakipiFileName ?? "");
                bw.Write(TokensLimit);
                bw.Write((int) MorphEditorMode);
                bw.Flush();
                fs.Close();
            }
            catch (Exception)
            {
                // Zignorowanie ewentualnego błędu zapisu.
            }
        }

        /// <summary>
        /// Keeps up to LastProjectsNumber distinct names in insertion order; a name already present
        /// is ignored and not moved. For example, with 10 entries, adding an eleventh name first
        /// drops the oldest.
        /// </summary>
        public static void AddLastProject(string fileName)
        {
            if (!LastProjects.Contains(fileName))
            {
                if (LastProjects.Count == LastProjectsNumber)
                    LastProjects.Dequeue();
                LastProjects.Enqueue(fileName);
            }
        }
    }
}
