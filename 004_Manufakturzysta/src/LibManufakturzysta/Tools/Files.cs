/*
 * Compares two files byte by byte and reports whether their contents are identical. Both are
 * opened read-only with shared read, a missing file yields false, and the loop stops at the first
 * differing byte or when either stream ends.
 */
using System;
using System.IO;
using LibManufakturzysta.Tools;

namespace LibManufakturzysta.Tools
{
    public class Files
    {

        public static bool Duplicates(string file1, string file2)
        {
            long c1 = 0, c2 = 0;

            FileStream fs1 = null;
            FileStream fs2 = null;

            try
            {
                try
                {
                    fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (FileNotFoundException ex)
                {
                    if (fs1 != null) fs1.Close();
                    return false;
                }

                try
                {
                    fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (FileNotFoundException ex)
                {
                    if (fs1 != null) fs1.Close();
                    if (fs2 != null) fs2.Close();
                    return false;
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                if (fs1 != null) fs1.Close();
                if (fs2 != null) fs2.Close();
                return false;
            }

            try
            {

                do
                {
                    c1 = fs1.ReadByte();
                    c2 = fs2.ReadByte();

                    // Example: bytes 1,2 against 1,3 break with c1=2 and c2=3, so the result is
                    // false.
                    if (c1 != c2)
                    {
                        break;
                    }


                }
                while ((c1 != -1) && (c2 != -1));

            }
            catch (IOException ex)
            {
                if (fs1 != null) fs1.Close();
                if (fs2 != null) fs2.Close();
            }

            fs1.Close();
            fs2.Close();

            // Files of different length end with one side -1 and the other a byte value, giving
            // false.
            return c1 == c2;
        }
    }
}
