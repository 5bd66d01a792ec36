using System.IO;
using System.Text;
using TaggerLib;

namespace Manufakturzysta.Threads
{
    /// <summary>
    /// Writes the sentences of a tagged corpus to a work file beside it (fileName + ".tmp"), each
    /// token with the text that stood before it; ReplaceFile puts the work file in the corpus's place
    /// and DeleteFile drops it.
    /// </summary>
    public class CorporaSaver
    {
        private string fileName;
        private StreamWriter writer;

        public CorporaSaver(string fileName)
        {
            this.fileName = fileName;
            writer = new StreamWriter(fileName + ".tmp", false, new UTF8Encoding(false));
        }

        public void WriteSentence(Sentence sentence)
        {
            foreach (Token token in sentence.ToArray())
                writer.Write(token.BefTxt + token.ToXmlString(false).TrimEnd('\n'));
        }

        public void WriteRaw(string text)
        {
            writer.Write(text);
        }

        public void Close()
        {
            writer.Close();
        }

        public void ReplaceFile()
        {
            File.Copy(fileName + ".tmp", fileName, true);
            File.Delete(fileName + ".tmp");
        }

        public void DeleteFile()
        {
            File.Delete(fileName + ".tmp");
        }
    }
}
