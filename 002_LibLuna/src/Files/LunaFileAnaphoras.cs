/*
 * Loads, rebuilds and writes an XML file that maps a source concept number to a list of target
 * concept numbers. The path constructor fills the map from anaphora elements. Update replaces the
 * map with one built from annotation uses and their links. Save writes the map back with fresh
 * sequential ids, first copying the old file to a .bck backup that is deleted again if
 * Files.Duplicates reports the new file as a duplicate of it. The parameterless Save writes to the
 * path set by the constructor or by SetFilename.
 */
using Manufakturzysta;
using Manufakturzysta.Annotations;
using LibManufakturzysta.Tools;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace LibLuna.Files
{
    public class LunaFileAnaphoras
    {
        /// <summary>
        /// Absolute path captured by the file constructor. It stays null after the empty
        /// constructor until SetFilename is called.
        /// </summary>
        private String filename = null;
        /// <summary>
        /// Returns the live dictionary. Update swaps in a new instance instead of changing this
        /// one, so a reference taken before Update keeps the old data.
        /// </summary>
        public SortedDictionary<int, List<int>> Anaphoras
        {
            get { return anaphoras; }
        }
        private SortedDictionary<int, List<int>> anaphoras = new SortedDictionary<int, List<int>>();
        public LunaFileAnaphoras()
        {
        }
        public LunaFileAnaphoras(String fileName)
        {
            // Resolving to an absolute path here means later Save calls are not affected by
            // changes to the current directory.
            fileName = Path.GetFullPath(fileName);
            filename = fileName;
            if (!File.Exists(fileName))
            {
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));
            }
            anaphoras = new SortedDictionary<int, List<int>>();
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(fileName);
                // A missing Anaphoras element raises an XmlException, which the catch below
                // handles by closing the reader and rethrowing.
                if (!reader.ReadToDescendant("Anaphoras"))
                    throw new XmlException(String.Format("Niepoprawny format pliku Luna anaphoras.\n\nZnacznik <Anaphoras> nie został odnaleziony w pliku {0}.", fileName));
                if (reader.ReadToDescendant("anaphora"))
                {
                    do
                    {
                        Dictionary<String, String> attributes = new Dictionary<String, String>();
                        // Attributes are collected by name so their order does not matter. A
                        // missing concept_id throws KeyNotFoundException, and a non-numeric value
                        // throws FormatException.
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                String attrName = reader.Name;
                                String attrValue = reader.Value;
                                attributes.Add(attrName, attrValue);
                            } while (reader.MoveToNextAttribute());
                        }
                        int id = int.Parse(attributes["id"]) - 1;
                        attributes.Remove("id");
                        int conceptID = int.Parse(attributes["concept_id"]);
                        attributes.Remove("concept_id");
                        // Puts the reader back on the anaphora element so the search for target
                        // children starts from the element itself.
                        reader.MoveToElement();
                        if (reader.ReadToDescendant("target"))
                        {
                            List<int> targets = new List<int>();
                            do
                            {
                                // Only the first attribute of each target is read, whatever its
                                // name. Save writes concept_id there, so files it produces load
                                // back unchanged.
                                reader.MoveToFirstAttribute();
                                int target = int.Parse(reader.Value);
                                targets.Add(target);
                            } while (reader.ReadToNextSibling("target"));

                            // An anaphora with no target children adds nothing. A repeated
                            // concept_id makes Add throw ArgumentException, which aborts the whole
                            // load.
                            anaphoras.Add(conceptID, targets);
                        }
                    } while (reader.ReadToNextSibling("anaphora"));
                }

                reader.Close();
            }
            catch (Exception e)
            {
                // reader is still null if XmlReader.Create itself failed.
                if (reader != null)
                    reader.Close();
                throw e;
            }
        }

        /// <summary>
        /// Numbers the attvalue uses from 1 in order of start position. For example, one use at
        /// From 3 and two at From 7 get 1, 2 and 3. Every attvalue use that appears in annuselinks
        /// must also be in list, or the conceptIds lookup throws KeyNotFoundException.
        /// </summary>
        public void Update(List<AnnotationUse> list, Dictionary<AnnotationUse, List<AnnotationUse>> annuselinks)
        {
            SortedDictionary<int, List<AnnotationUse>> attvals = new SortedDictionary<int, List<AnnotationUse>>();
            foreach (AnnotationUse u in list)
                if (u.Annotation.Group != null && u.Annotation.Group.Equals("attvalue"))
                {
                    if (!attvals.ContainsKey(u.From))
                        attvals.Add(u.From, new List<AnnotationUse>());
                    attvals[u.From].Add(u);
                }
            Dictionary<AnnotationUse, int> conceptIds = new Dictionary<AnnotationUse, int>();
            int cid = 1;
            foreach (KeyValuePair<int, List<AnnotationUse>> pair in attvals)
            {
                foreach (AnnotationUse attval in pair.Value)
                {
                    conceptIds.Add(attval, cid++);
                }
            }
            SortedDictionary<int, List<int>> newAnaphoras = new SortedDictionary<int, List<int>>();
            foreach (KeyValuePair<AnnotationUse, List<AnnotationUse>> pair in annuselinks)
            {
                if (pair.Key.Annotation.Schema.Equals("[Anotacje]") && pair.Key.Annotation.Group.Equals("attvalue"))
                {
                    List<int> targetConceptIds = new List<int>();
                    foreach (AnnotationUse u in pair.Value)
                    {
                        if (u.Annotation.Schema.Equals("[Anotacje]") && u.Annotation.Group.Equals("attvalue"))
                        {
                            targetConceptIds.Add(conceptIds[u]);
                        }
                    }
                    // A source with no qualifying targets is dropped, so it disappears from the
                    // saved file.
                    if (targetConceptIds.Count > 0)
                        newAnaphoras.Add(conceptIds[pair.Key], targetConceptIds);
                }
            }
            // The map is replaced only after it is fully built, so an exception above leaves the
            // previous map in place.
            anaphoras = newAnaphoras;
        }

        public void Save()
        {
            Save(filename);
        }
        internal void Save(String filename)
        {
            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;
            settings.OmitXmlDeclaration = true;
            // The old content is copied to name.bck, overwriting any earlier backup, before the
            // StreamWriter truncates the file.
            if (File.Exists(filename))
                File.Copy(filename, filename + ".bck", true);
            writer = XmlWriter.Create(new StreamWriter(filename, false), settings);
            writer.WriteStartElement("Anaphoras");
            int counter = 0;
            foreach (KeyValuePair<int, List<int>> pair in anaphoras)
            {
                writer.WriteStartElement("anaphora");
                // Ids are renumbered from 1 in ascending concept order, so ids from the loaded
                // file are not kept.
                writer.WriteAttributeString("id", "" + (++counter));
                writer.WriteAttributeString("concept_id", "" + pair.Key);
                foreach (int target in pair.Value)
                {
                    writer.WriteStartElement("target");
                    writer.WriteAttributeString("concept_id", "" + target);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Closing also closes the StreamWriter because CloseOutput is set, so the file is
            // complete before it is compared with the backup.
            writer.Close();
            if (File.Exists(filename + ".bck"))
            {
                if (LibManufakturzysta.Tools.Files.Duplicates(filename, filename + ".bck"))
                    File.Delete(filename + ".bck");
            }
        }
        /// <summary>
        /// Only changes the path the parameterless Save writes to; it does not reload anything.
        /// </summary>
        public void SetFilename(String filename)
        {
            this.filename = filename;
        }
    }
}
