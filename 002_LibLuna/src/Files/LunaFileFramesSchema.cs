/*
 * Loads a frame schema from a plain-text file into the shared static Frames list and writes it
 * back. In the file, a "Frame = name" line sets the current frame, and a later "FrameElements = a,
 * b" line stores its comma-separated elements under that name. Load remembers the path it read,
 * and Save only writes after a Load has set that path.
 */
using LibLuna.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace LibLuna.Files
{
    public class LunaFileFramesSchema
    {
        public static SortedList<string, List<String>> Frames = new SortedList<string, List<String>>();

        private static string filename = "";

        public static void Load(string filename)
        {
            // If the file is missing, Load does nothing, and the previous Frames and path are
            // kept.
            if (File.Exists(filename))
            {
                Frames.Clear();
                LunaFileFramesSchema.filename = filename;

                String[] lines = File.ReadAllLines(filename);
                String[] separators = { "=" };
                String[] dispatcher = { "," };
                String frame = null;

                for (int i = 0; i < lines.Length; i++)
                {
                    String[] splitted = lines[i].Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    // A line with a second '=' splits into three parts and is skipped. For
                    // example, "Frame = A=B" is ignored.
                    if (splitted.Length == 2)
                    {
                        if (splitted[0].Trim().Equals("Frame"))
                        {
                            frame = splitted[1].Trim();
                        }
                        else if (splitted[0].Trim().Equals("FrameElements"))
                        {
                            List<String> lunaFrameElements = new List<string>();
                            string[] frameElems = splitted[1].Trim().Split(dispatcher, StringSplitOptions.RemoveEmptyEntries);

                            for (int j = 0; j < frameElems.Length; j++)
                            {
                                lunaFrameElements.Add(frameElems[j].Trim());
                            }

                            // SortedList.Add throws on a frame name that is already present, and
                            // on a null name when FrameElements comes before any Frame line.
                            Frames.Add(frame, lunaFrameElements);
                        }
                    }
                }
            }
        }


        public static void Save()
        {
            if (Frames == null || filename.Equals(""))
                return ;

            List<String> lines = new List<string>();
            foreach (var frame in Frames)
            {
                // A blank line separates frames, and frames are written in sorted key order.
                if (lines.Count > 0)
                    lines.Add("");
                lines.Add("Frame = " + frame.Key);
                lines.Add("FrameElements = " + string.Join(", ", frame.Value.ToArray()));
            }

            File.WriteAllLines(filename, lines.ToArray(), Encoding.UTF8);
        }
    }
}
