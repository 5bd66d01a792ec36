/*
 * Writes annotation data to an XML file as a stream of elements. The constructor opens the file
 * and the root AnnotationFile element. Callers then bracket each sentence with StartSentence and
 * EndSentence, and write AnnotationUse elements in between. Save must be called last: it closes
 * the root and the writer, so the file is only complete after it.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

using Manufakturzysta;
using System.Windows.Forms;

namespace Testas
{
    public class AnnotationFileWriter
    {
        private XmlWriter writer = null;

        public AnnotationFileWriter(string fileName)
        {
            // Any existing file at the path is removed, so the output always starts fresh.
            if (File.Exists(fileName))
                File.Delete(fileName);

            XmlWriterSettings settings = new XmlWriterSettings();
            // Closing the writer in Save also closes the file stream that Create opened.
            settings.CloseOutput = true;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            writer = XmlTextWriter.Create(fileName, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement("AnnotationFile");
        }

        /// <summary>
        /// The Sentence element stays open, so annotation uses written next become its children
        /// until EndSentence closes it.
        /// </summary>
        public void StartSentence(int length)
        {
            writer.WriteStartElement("Sentence");
            writer.WriteStartAttribute("length");
            writer.WriteValue(length);
            writer.WriteEndAttribute();
        }

        public void EndSentence()
        {
            writer.WriteEndElement();
        }

        public void WriteAnnotationUse(AnnotationUse au)
        {
            writer.WriteStartElement("AnnotationUse");

            writer.WriteStartAttribute("name");
            writer.WriteValue(au.Annotation.Name);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("from");
            writer.WriteValue(au.From);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("to");
            writer.WriteValue(au.To);
            writer.WriteEndAttribute();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Closes the root element first, then the document, then the file; the writer cannot be
        /// used after this.
        /// </summary>
        public void Save()
        {
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }
    }
}
