/*
 * Streams a tagged corpus as XML: a corpus root with a tagset attribute, then one chunk type="s"
 * per sentence holding the tokens' XML. While writing, output goes to fileName plus ".bak". Only
 * Close finishes the document and copies that file over fileName, so the target stays untouched
 * until then. Callers construct the writer, write sentences or raw text, then call Close once.
 */
using System.Collections.Generic;
using System.Xml;
using TaggerLib;
using System.IO;

namespace LibManufakturzysta.Struct
{
    public class TaggedFileWriter
    {
        private string fileName;
        
        private XmlWriter xml = null;
        
        public TaggedFileWriter(string fileName)
        {
            this.fileName = fileName;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // For example, fileName "out.xml" writes "out.xml.bak", and an existing file of that
            // name is overwritten.
            xml = XmlWriter.Create(fileName + ".bak", settings);
            xml.WriteStartDocument();
            xml.WriteStartElement("corpus");
            xml.WriteAttributeString("tagset", "takipi");
        }

        public TaggedFileWriter(string fileName, string tagset)
        {
            this.fileName = fileName;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            xml = XmlWriter.Create(fileName + ".bak", settings);
            xml.WriteStartDocument();
            xml.WriteStartElement("corpus");
            xml.WriteAttributeString("tagset", tagset);
        }

        public void WriteSentence(TaggerLib.Sentence sentence)
        {
            xml.WriteStartElement("chunk");
            xml.WriteAttributeString("type", "s");
            xml.WriteRaw("\n");
            
            TaggerLib.Token token;
            TaggerLib.Token[] tokens = sentence.ToArray();
            for (int i = 0; i < tokens.Length; i++)
            {
                token = tokens[i];
                // Token XML goes in raw, so XmlWriter neither escapes nor indents it, though the
                // writer still tracks the chunk's closing tag.
                xml.WriteRaw(token.ToXmlString(false));
            }
            xml.WriteEndElement();
        }

        public void WriteSentence(List<SimpleToken> tokens)
        {
            xml.WriteStartElement("chunk");
            xml.WriteAttributeString("type", "s");
            xml.WriteRaw("\n");
            foreach (SimpleToken token in tokens)
                xml.WriteRaw(token.ToXmlString(false));
            xml.WriteEndElement();
        }

        public void WriteRaw(string text)
        {
            xml.WriteRaw(text);
        }

        public void Close()
        {
            // Closes the corpus element opened in the constructor. The copy with overwrite,
            // followed by the delete, leaves only fileName on disk.
            xml.WriteEndElement();
            xml.WriteEndDocument();
            xml.Close();
            File.Copy(fileName + ".bak", fileName, true);
            File.Delete(fileName + ".bak");
        }
    }
}
