/*
 * Holds the data of one annotation file: the schema file names, the corpus file name,
 * document-level annotation uses and per-sentence annotation groups. One constructor fills this
 * data by parsing an existing XML file with a forward-only reader. The reader goes through the
 * files element and its schemas children, then the corpus sibling, then annotationsList, where
 * each sentence element is handed to AnnotationUseSentence and each document element yields
 * AnnotationUse entries. The other constructor starts empty from names it is given. SaveToFile
 * writes everything through AnnotationUseWritter, sentences first and document-level uses after
 * them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


namespace Manufakturzysta
{
    public class AnnotationFile
    {
        /// <summary>
        /// Document-level uses, read from document elements and saved after all sentence groups.
        /// </summary>
        private List<AnnotationUse> annotationUses = null;
        /// <summary>
        /// One entry per sentence element, in file order.
        /// </summary>
        private List<AnnotationUseSentence> annotationUseSentences;
        private List<String> schemaFileNames;
        private String taggedFileName;
        private String annotationsFileName;

        public List<AnnotationUse> AnnotationUses
        {
            get { return annotationUses; }
            set { annotationUses = value; }
        }
        
        /// <summary>
        /// Adnotacje na poziomie zdania
        /// </summary>
        public List<AnnotationUseSentence> AnnotationUseSentences
        {
            get { return annotationUseSentences; }
            set { annotationUseSentences = value; }
        }


        public List<String> SchemaFileNames
        {
            get { return schemaFileNames; }
            set { schemaFileNames = value; }
        }

        public String TaggedFileName
        {
            get { return taggedFileName; }
            set { taggedFileName = value; }
        }

        public String AnnotationsFileName
        {
            get { return annotationsFileName; }
            set { annotationsFileName = value; }
        }

        
       /// <summary>
       /// Konstruktor pliku anotowanego
       /// </summary>
       /// <param name="fileName">Plik z anotacjami</param>
        public AnnotationFile(String fileName)
        {
            annotationUses = new List<AnnotationUse>();
            annotationUseSentences = new List<AnnotationUseSentence>();
            annotationsFileName = fileName;

            // When the file does not exist, nothing is read: both lists stay empty, and
            // schemaFileNames and taggedFileName stay null.
            if (File.Exists(fileName))
            { 
                StreamReader sr = new StreamReader(fileName);
                XmlTextReader xmlr = new XmlTextReader(sr);
                // With no resolver, the reader does not fetch external resources such as DTDs.
                xmlr.XmlResolver = null;
                
                // Without a files element, no error is raised and the lists stay empty.
                if (xmlr.ReadToFollowing("files"))
                {
                    if (xmlr.ReadToDescendant("schemas"))
                    {
                        XmlReader schemasSubtree = xmlr.ReadSubtree();
                        schemaFileNames = new List<string>();
                        // The first schema is found as a descendant and the rest as its siblings.
                        // For example, two schema elements give two names in file order, and a
                        // missing file attribute adds null.
                        if (schemasSubtree.ReadToDescendant("schema"))
                            schemaFileNames.Add(schemasSubtree.GetAttribute("file"));
                        while (schemasSubtree.ReadToNextSibling("schema"))
                            schemaFileNames.Add(schemasSubtree.GetAttribute("file"));
                    }
                    else
                        throw new XmlException("Błąd składni xml w pliku: "+fileName+" (brak tagu schema)");

                    // corpus is looked up as a sibling following schemas, and if it is missing an
                    // XmlException is thrown.
                    if (xmlr.ReadToNextSibling("corpus"))
                    {
                        taggedFileName = xmlr.GetAttribute("file");
                    }
                    else
                        throw new XmlException("Błąd składni xml w pliku: "+fileName+"(brak tagu corpus)");

                    // annotationsList is searched forward from the current position anywhere later
                    // in the file.
                    if (xmlr.ReadToFollowing("annotationsList"))
                    {
                        AnnotationUseSentence sentenceAnnotation = null;
                        while (xmlr.Read())
                        {
                            // A sentence is added when the next one starts, and the last one
                            // after the loop.
                            if (xmlr.LocalName.ToString() == "sentence")
                            {
                                if (sentenceAnnotation != null)
                                    annotationUseSentences.Add(sentenceAnnotation);
                                // The new group is given the shared reader while it is positioned
                                // on the sentence element.
                                sentenceAnnotation = new AnnotationUseSentence(xmlr);
                            }

                            if (xmlr.LocalName.ToString() == "document")
                            {
                                // AnnotationUse children are read as siblings. from and to must be
                                // integer text, or Int32.Parse throws.
                                if (xmlr.ReadToDescendant("AnnotationUse"))
                                {
                                    do
                                    {
                                        String name = xmlr.GetAttribute("name");
                                        Int32 from = Int32.Parse(xmlr.GetAttribute("from"));
                                        Int32 to = Int32.Parse(xmlr.GetAttribute("to"));
                                        // The name attribute is mapped to an Annotation through
                                        // Annotation.GetAnnotationByName.
                                        AnnotationUse au = new AnnotationUse(Annotation.GetAnnotationByName(name), from, to);
                                        annotationUses.Add(au);
                                    } while (xmlr.ReadToNextSibling("AnnotationUse"));
                                }
                            }

                        }
                        if (sentenceAnnotation != null)
                            annotationUseSentences.Add(sentenceAnnotation);
                    }
                }
                
                xmlr.Close();
                sr.Close();
            }
        }

        /// <summary>
        /// Konstruktor pliku anotowanego
        /// </summary>
        /// <param name="taggedFileName">Plik z korpusem</param>
        /// <param name="annotationsFileName">Plik z anotacjami</param>
        /// <param name="schemaFileNames">Vector z zaimportowanymi schematami annotacji</param>
        public AnnotationFile(string taggedFileName, string annotationsFileName, List<string> schemaFileNames)
        {
            // The caller's schema list is stored by reference, so any later change the caller
            // makes to it shows here too.
            this.taggedFileName = taggedFileName;
            this.annotationsFileName = annotationsFileName;
            this.schemaFileNames = schemaFileNames;
            annotationUseSentences = new List<AnnotationUseSentence>();
            annotationUses = new List<AnnotationUse>();
        }

        /// <summary>
        /// Sentence groups are written in list order, each with its Length, followed by the
        /// document-level uses. The writer is then closed, which finishes the file.
        /// </summary>
        public void SaveToFile()
        {
            AnnotationUseWritter auw = new AnnotationUseWritter(TaggedFileName, AnnotationsFileName, SchemaFileNames);

            for (int i = 0; i < AnnotationUseSentences.Count; i++)
            {
                auw.SaveAnnotations(AnnotationUseSentences[i].AnnotationUses, AnnotationUseSentences[i].Length);
            }
            auw.SaveDocumentAnnotations(AnnotationUses);
            auw.Close();
        }

        /// <summary>
        /// Linear search that stops at the first entry with the same Annotation (compared with ==)
        /// and equal From and To. Attribute sets are not compared. For example, a use spanning 3..5
        /// matches a stored 3..5 of the same annotation but not 3..6.
        /// </summary>
        public bool ExistsAnnotationUseInDocument(AnnotationUse au)
        {
            bool result = false;
            int i = 0;
            while(!result && i < this.annotationUses.Count)
            {
                if(au.Annotation == this.annotationUses[i].Annotation && au.From == this.annotationUses[i].From && au.To == this.annotationUses[i].To)
                    result = true;
                i++;
            }
            return result;
        }

        public bool ContainsAnnotation(Annotation annotation)
        {
            bool found = false;
            // The step expression both tests the current use and advances i, and the condition
            // ends the loop once found is true. An empty list returns false, and positions are
            // ignored.
            for (int i = 0;i < AnnotationUses.Count && !found; found = AnnotationUses[i++].Annotation == annotation) ;
            return found;
        }
    }
}
