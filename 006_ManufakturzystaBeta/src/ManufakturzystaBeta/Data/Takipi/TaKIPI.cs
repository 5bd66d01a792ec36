using System.Diagnostics;
using System.IO;

namespace ManufakturzystaBeta.Data.Takipi
{
    /// <summary>
    /// Runs the tagger program at PathToExe on a text file: "-i input -o output", output being the
    /// input's name with ".tag.xml", written in the tagged text format.
    /// </summary>
    public class TaKIPI
    {
        public static string PathToExe = "";

        /// <summary>
        /// Returns the path of the tagged file the program wrote.
        /// </summary>
        public string Parse(string inputFile)
        {
            string outputFile = Path.ChangeExtension(inputFile, ".tag.xml");
            Process p = new Process();
            p.StartInfo.FileName = PathToExe;
            p.StartInfo.Arguments = string.Format("-i \"{0}\" -o \"{1}\"", inputFile, outputFile);
            p.StartInfo.WorkingDirectory = Path.GetDirectoryName(PathToExe);
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            p.WaitForExit();
            return outputFile;
        }
    }
}
