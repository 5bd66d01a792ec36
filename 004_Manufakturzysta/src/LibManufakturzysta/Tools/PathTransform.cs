/*
 * Converts paths between absolute and relative form against a given directory. One direction
 * compares the paths' separator-split components; the other resolves through the process current
 * directory.
 */
using System;
using System.IO;

namespace LibManufakturzysta.Tools
{
    /// <summary>
    /// Pomaga w zamianie ścieżek absolutnych na relatywne i odwrotnie.
    /// </summary>
    class PathTransform
    {
        /// <summary>
        /// Jako wymagane podać ścieżkę bieżącą.
        /// </summary>
        public static string AbsoluteToRelative(string path, string relativeToDirectory)
        {
            if (path == null)
                return path;

            char c = Path.DirectorySeparatorChar;
            string[] partsOfAbsolute = path.Split(c);
            string[] partsOfCurrent = relativeToDirectory.Split(c);

            int xc = 0;
            while (xc < partsOfAbsolute.Length && xc < partsOfCurrent.Length
                && partsOfAbsolute[xc] == partsOfCurrent[xc]) xc++;
            // Fewer than two shared leading components, such as only a drive, leave the path
            // absolute. Example: C:\a\b\f.txt against C:\a\c shares two parts, giving ..\b\f.txt.
            if (xc < 2) return path;

            string relative = "";

            for (int i = xc; i < partsOfCurrent.Length; i++)
                relative += ".." + c;

            for (int i = xc; i < partsOfAbsolute.Length; i++)
                relative += partsOfAbsolute[i] + ((i == partsOfAbsolute.Length - 1) ? "" : c.ToString());

            return relative;
        }

        public static string RelativeToAbsolute(string path, string relativeToDirectory)
        {
            if (path == "") return "";
            
            string current = Environment.CurrentDirectory;
            
            // GetFullPath resolves against the process-wide current directory, so that directory
            // is switched here and restored afterwards.
            Environment.CurrentDirectory = relativeToDirectory;
            
            string absolute = Path.GetFullPath(path);
            
            Environment.CurrentDirectory = current;
            return absolute;
        }
    }

}
