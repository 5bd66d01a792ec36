/*
 * Wraps a native tagging library through P/Invoke. Every native call runs with the process's
 * current directory set to the Takipi folder under the assembly's folder. Afterwards the directory
 * is set back to the assembly folder itself, not to whatever it was before the call. Tag returns
 * the tagged text as a string, and the other two methods write that result to a UTF-8 file,
 * overwriting it.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Text;

namespace LibManufakturzysta.Tools
{
    class Tagger
    {
        [DllImport("TaKIPI_static.dll", EntryPoint = "?TaggerStart@@YAXXZ")]
        public static extern void _TaggerStart();

        [DllImport("TaKIPI_static.dll", EntryPoint = "?TaggerEnd@@YAXXZ")]
        public static extern void _TaggerEnd();

        /// <summary>
        /// With the default DllImport settings, the text argument is marshalled as an ANSI string.
        /// </summary>
        [DllImport("TaKIPI_static.dll", EntryPoint = "?Tag@@YAPADPBD@Z")]
        public static extern IntPtr _Tag(string text);

        public static void Start()
        {
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Takipi";
            _TaggerStart();
            // End wraps the native end entry point with the same directory switch.
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static void End()
        {
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Takipi";
            _TaggerEnd();
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string Tag(string text)
        {
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Takipi";
            // The tagger keeps its own buffer, so the text is copied without freeing it.
            string ret = Marshal.PtrToStringAnsi(_Tag(text));
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return ret;
        }

        public static void Tag(string text, string filename)
        {
            string tagged = Tag(text);
            StreamWriter sw = new StreamWriter(filename, false, Encoding.UTF8);
            sw.Write(tagged);
            sw.Close();
        }

        /// <summary>
        /// Reads the source as UTF-8 and repeats Tag's steps inline rather than calling it. The
        /// result is the same as Tag(text, fileDestiny).
        /// </summary>
        public static void TagFile(string fileSource, string fileDestiny)
        {
            string text = File.ReadAllText(fileSource, Encoding.UTF8);
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Takipi";
            string tagged = Marshal.PtrToStringAnsi(_Tag(text));
            System.Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            StreamWriter sw = new StreamWriter(fileDestiny, false, Encoding.UTF8);
            sw.Write(tagged);
            sw.Close();
        }
    }
}
