/*
 * Writes annotation uses to an XML file as they are produced. The constructor creates or truncates
 * the output file, writes a header with the schema file list and the corpus file name, and leaves
 * annotationsList open. Each SaveAnnotations or SaveDocumentAnnotations call then adds one
 * sentence or document element inside it. Close ends the document, and ReplaceFile swaps in a
 * ".tmp" sibling when one exists.
 */
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace Manufakturzysta
{
	public class AnnotationUseWritter
	{
        private XmlWriter xw = null;
        private FileStream xmlStream = null;
        private string fileName = null;

        public AnnotationUseWritter(string corporaName, string outName, List<string> annotationSchemaFileNames)
		{
            fileName = outName;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            
            xmlStream = new FileStream(outName, FileMode.Create);
            xw = XmlWriter.Create(xmlStream, settings);
			xw.WriteStartDocument();
            xw.WriteStartElement("annotations");
            xw.WriteStartElement("files");
            xw.WriteStartElement("schemas");

            // A null list still yields an empty schemas element.
            if (annotationSchemaFileNames != null)
            {
                foreach (string schemaFileName in annotationSchemaFileNames)
                {
                    xw.WriteStartElement("schema");
                    xw.WriteAttributeString("file", schemaFileName);
                    xw.WriteEndElement();
                }
            }
            xw.WriteEndElement();
            xw.WriteStartElement("corpus");
            xw.WriteAttributeString("file", corporaName);
            xw.WriteEndElement();
            xw.WriteEndElement();

            xw.WriteStartElement("annotationsList");
		}

        public void SaveAnnotations(List<AnnotationUse> annotacje, int rozmiarZdania)
        {
            xw.WriteStartElement("sentence");
            xw.WriteAttributeString("length", rozmiarZdania.ToString());
            // Each AnnotationUse is serialized straight into the shared writer as a child element
            // of sentence. The length attribute carries rozmiarZdania as given, not the list's
            // count.
            XmlSerializer xs = new XmlSerializer(typeof(AnnotationUse));
            foreach (AnnotationUse annotationUse in annotacje)
            {
                xs.Serialize(xw, annotationUse);
            }
            xw.WriteEndElement();
        }

        public void SaveDocumentAnnotations(List<AnnotationUse> annotations)
        {
            xw.WriteStartElement("document");
            XmlSerializer xs = new XmlSerializer(typeof(AnnotationUse));
            foreach (AnnotationUse annotationUse in annotations)
            {
                xs.Serialize(xw, annotationUse);
            }
            xw.WriteEndElement();
        }
        
		public void Close()
        {
            // XmlWriter.Close ends the still-open annotationsList and annotations elements before
            // the stream is closed.
            xw.Close();
            xmlStream.Close();
        }

        public void DeleteFile()
        {
            if (File.Exists(fileName + ".tmp")) {
                File.Delete(fileName + ".tmp");
            }
        }

        public void ReplaceFile()
        {
            if (File.Exists(fileName + ".tmp")) {
                Close();
                // File.Replace moves the .tmp content onto fileName and keeps the previous
                // fileName as ".bak"; it needs fileName to exist.
                File.Replace(fileName + ".tmp", fileName, fileName + ".bak");
            }
        }

	}
}
