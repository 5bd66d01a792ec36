using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using Manufakturzysta;

namespace AnnotatorTool
{
    /// <summary>
    /// Writes one XML annotation file; calls must run as constructor, then balanced Start/End pairs
    /// with uses inside, then Save exactly once.
    /// </summary>
    public class AnnotationFileWriter
    {
        private XmlWriter writer = null;
        /// <summary>
        /// Tworzy plik ze stopniem annotacji za pomocą "rozdzielonego" zapisu XML.
        /// </summary>
        /// <param name="fileName">Nazwa pliku do zapisu.</param>
        public AnnotationFileWriter(string fileName)
        {
            // Any existing file of this name is removed first, so the output never mixes with an
            // older file.
            if (File.Exists(fileName))
                File.Delete(fileName);

            XmlWriterSettings settings = new XmlWriterSettings();
            // CloseOutput lets writer.Close in Save also release the file stream opened here.
            settings.CloseOutput = true;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            writer = XmlWriter.Create(fileName, settings);
            writer.WriteStartDocument();
            // The root element stays open until Save closes it; every other element written goes
            // inside it.
            writer.WriteStartElement("AnnotationFile");
        }

        /// <summary>
        /// Rozpoczyna serię tagów zjedzących anotacje stopnia dla danego zdania.
        /// </summary>
        /// <param name="length">Długość zdania.</param>
        public void StartSentence(int length)
        {
            // Must be matched by EndSentence, since the element is only closed there.
            writer.WriteStartElement("Sentence");
            // The length attribute is written at once because attributes must precede any child
            // element.
            writer.WriteStartAttribute("length");
            writer.WriteValue(length);
            writer.WriteEndAttribute();
        }

        /// <summary>
        /// Kończy serię tagów zjedzących anotacje stopnia dla danego zdania.
        /// </summary>
        public void EndSentence()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Rozpoczyna seryę tagów zjadających poszczególne anotacje stopnia dla danego zdania.
        /// </summary>
        public void StartVariant()
        {
            writer.WriteStartElement("Variant");
        }

        /// <summary>
        /// Kończy seryę tagów zjadających poszczególne anotacje stopnia dla danego zdania.
        /// </summary>
        public void EndVariant()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Metoda zapisuje użycie anotacji (stopnia)
        /// </summary>
        /// <param name="au">Użycie anotacji</param>
        public void WriteAnnotationUse(AnnotationUse au)
        {
            // The name, from and to attributes must all come before the first AttributesSet child.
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

            // One AttributesSet element per value set; zero sets leave an empty AnnotationUse
            // element.
            for (int i = 0; i < au.AttributesValueSetsCount; i++)
            {
                writer.WriteStartElement("AttributesSet");
                foreach (System.Collections.Generic.KeyValuePair<Manufakturzysta.Annotations.Attribute, string> avp in au.AttributeValueSets[i])
                {
                    writer.WriteStartElement("Attribute");
                    writer.WriteStartAttribute("name");
                    writer.WriteValue(avp.Key.Name);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("value");
                    writer.WriteValue(avp.Value);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Zapisuje zawartość bufora XMLa w pliku i kończy prace.
        /// </summary>
        public void Save()
        {
            // Closes the AnnotationFile root; any Sentence or Variant still open is closed by
            // WriteEndDocument.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }
    }
}
