/*
 * Loads a concepts XML document into a sorted dictionary of LunaConcept keyed by zero-based id,
 * lets that dictionary be rebuilt from a list of annotation uses, and writes it back as XML. The
 * constructor must run first: it records the full path that the parameterless Save reuses, and it
 * fills the dictionary that Update replaces and Save writes out. Ids and word positions are
 * one-based in the file and zero-based in memory, so reading subtracts one and writing adds one
 * back.
 */
using Manufakturzysta;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using LibLuna.Struct;
using LibManufakturzysta.Tools;

namespace LibLuna.Files
{
    public class LunaFileConcepts
    {
        /// <summary>
        /// Używane do przechowywania informacji o pojęciach
        /// </summary>
        public SortedDictionary<int, LunaConcept> Concepts
        {
            get
            {
                return this.concepts;
            }
        }
        /// <summary>
        /// Filled by the constructor and replaced as a whole by Update; the keys are zero-based
        /// ids, so enumeration runs in ascending id order.
        /// </summary>
        private SortedDictionary<int, LunaConcept> concepts = null;

        /// <summary>
        /// Holds the absolute path from the constructor, so a later Save() writes to the same file
        /// even if the current directory changes.
        /// </summary>
        private string filename = null;

        /// <summary>
        /// Konstruktor wczytujący plik Luna Concepts i zapisujący go do słownika pojęć
        /// </summary>
        /// <param name="fileName">Ścieżka do pliku Luna Concepts do wczytania</param>
        public LunaFileConcepts(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            this.filename = fileName;

            if (!File.Exists(fileName))
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));

            concepts = new SortedDictionary<int, LunaConcept>();
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(fileName);

                if (!reader.ReadToDescendant("concepts")) // Przejdź do znacznika "concepts"
                {
                    reader.Close();
                    throw new XmlException(string.Format("Niepoprawny format pliku Luna concepts.\n\nZnacznik <concepts> nie został odnaleziony w pliku {0}.", fileName));
                }

                // A concepts element with no concept children leaves the dictionary empty rather
                // than failing.
                if (reader.ReadToDescendant("concept"))
                {
                    do
                    {
                        // konstruowanie słownika z atrybutami
                        Dictionary<string, string> attributes = new Dictionary<string, string>();
                        // Every XML attribute is copied here; id, span and attribute are then read
                        // with the indexer, so a missing one raises KeyNotFoundException, and
                        // whatever remains after the known names are removed becomes the concept's
                        // extra attributes.
                        if (reader.MoveToFirstAttribute())
                            do
                            {
                                string name = reader.Name;
                                string attrValue = reader.Value;
                                attributes.Add(name, attrValue);
                            }
                            while (reader.MoveToNextAttribute());

                        // Wczytywanie id
                        int id = int.Parse(attributes["id"]) - 1;
                        // The id is already shifted to zero-based here, so id="1" becomes key 0;
                        // int.Parse throws on non-numeric text.
                        attributes.Remove("id");

                        // Wczytywanie zakresu
                        string span = attributes["span"];
                        attributes.Remove("span");

                        // Wczytywanie atrybutu
                        string attribute = attributes["attribute"];
                        attributes.Remove("attribute");

                        // Wczytywanie (opcjonalnej) wartości
                        string value = "";
                        // An absent value attribute leaves the empty string, which Save later
                        // writes out as value="".
                        if (attributes.ContainsKey("value"))
                        {
                            value = attributes["value"];
                            attributes.Remove("value");
                        }

                        // Interpretowanie zakresu wyrażenia występującego w atrybucie span
                        //      w konstrukcji: "word_LICZBA1..word_LICZBA2"  
                        int from = -1;
                        int to = -1;
                        // Only the first word number is required: "word_3..word_5" gives from=2
                        // and to=4, and "word_7" gives from=to=6 because to starts as the first
                        // number.
                        Match m = Regex.Match(span, @"word_(?<id1>[0-9]+)(..word_(?<id2>[0-9]+))?");
                        if (!m.Groups["id1"].Success)
                            throw new Exception(String.Format("Niepoprawna wartość atrybutu 'span' dla znacznika <concept> o id={0}.{1}{1}Oczekiwano wartości 'words_LICZBA' lub 'words_LICZBA1..words_LICZBA2' natomiast napotkano wartość '{2}'.", id, Environment.NewLine, span));

                        from = int.Parse(m.Groups["id1"].Value) - 1;
                        to = int.Parse(m.Groups["id1"].Value) - 1;
                        if (m.Groups["id2"].Success)
                        {
                            to = int.Parse(m.Groups["id2"].Value) - 1;
                        }


                        LunaConcept concept = new LunaConcept(id, from, to, attribute, value, attributes);
                        // Rejects duplicate ids with a message that names the id, because the
                        // dictionary key must be unique.
                        if (concepts.ContainsKey(id))
                            throw new Exception(String.Format("W dokumencie Luna concepts istnieją dwa słowa o tym samym id = {0}", id));
                        concepts.Add(id, concept);

                    } while (reader.ReadToNextSibling("concept"));
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                // Closes the reader on any failure, including the span and duplicate-id errors,
                // before passing the exception on.
                if (reader != null) reader.Close();
                throw ex;
            }
        }


        /// <summary>
        /// Rebuilds the concepts only from annotation uses whose group is "attvalue". Grouping them
        /// by start word in a sorted dictionary makes the new ids run 0, 1, 2 in order of starting
        /// position, and uses that share a start keep their list order. Only the first attribute
        /// value set of each use is read, with its values trimmed, and the annotation name becomes
        /// the concept's attribute.
        /// </summary>
        public void Update(List<AnnotationUse> list)
        {
            SortedDictionary<int, List<AnnotationUse>> ht = new SortedDictionary<int, List<AnnotationUse>>();
            foreach (AnnotationUse au in list)
                if (au.Annotation.Group != null && au.Annotation.Group.Equals("attvalue"))
                {
                    if (!ht.ContainsKey(au.From)) ht.Add(au.From, new List<AnnotationUse>());
                    ht[au.From].Add(au);
                }

            // Ids are renumbered from zero, so ids loaded from the file are not preserved.
            int cid = 0;
            SortedDictionary<int, LunaConcept> newConcepts = new SortedDictionary<int, LunaConcept>();
            foreach (var ann in ht)
            {
                foreach(var au in ann.Value)
                {
                    Dictionary<string, string> attrs = new Dictionary<string, string>();
                    foreach (var vals in au.AttributeValueSets[0])
                    {
                        attrs.Add(vals.Key.Name, vals.Value.Trim());
                    }

                    string val = "";
                    if (attrs.ContainsKey("value"))
                    {
                        val = attrs["value"];
                        attrs.Remove("value");
                    }

                    LunaConcept concept = new LunaConcept(cid++, au.From, au.To, au.Annotation.Name, val, attrs);
                    newConcepts.Add(concept.Id, concept);
                }
            }
            // Assigned only after the whole list is processed, so an exception part-way through
            // leaves the old concepts in place.
            concepts = newConcepts;
        }

        /// <summary>
        /// Zapisuje informacje o pojęciach do pliku
        /// </summary>
        /// <param name="filename">nazwa pliku</param>
        public void Save(string filename)
        {
            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;
            settings.OmitXmlDeclaration = true;

            // Jeśli plik istnieje to tworzymy kopię zapasową
            if (File.Exists(filename))
            {
                // The third argument overwrites any backup left by an earlier save.
                File.Copy(filename, filename + ".bck", true);
            }

            // CloseOutput makes writer.Close also close the StreamWriter, and the false argument
            // truncates any existing file.
            writer = XmlWriter.Create(new StreamWriter(filename, false), settings);
            writer.WriteStartElement("concepts");

            foreach (var kv in this.concepts)
            {
                writer.WriteStartElement("concept");
                writer.WriteAttributeString("id", (kv.Value.Id + 1) + "");
                // Converts back to one-based form: From=2 and To=4 give "word_3..word_5", while
                // From=To=6 gives just "word_7".
                writer.WriteAttributeString("span", "word_" + (kv.Value.From + 1) + (kv.Value.From != kv.Value.To ? String.Format("..word_{0}", kv.Value.To + 1) : ""));
                writer.WriteAttributeString("attribute", kv.Value.Attribute);
                writer.WriteAttributeString("value", kv.Value.Value);

                // Extra attributes follow the fixed ones, in the dictionary's enumeration order.
                foreach(var kv2 in kv.Value.Attributes)
                {
                    writer.WriteAttributeString(kv2.Key, kv2.Value);
                }

                writer.WriteEndElement();
            }

            // Kończy element Luna Concepts
            writer.WriteEndElement();
            writer.Close();
            // Usuwanie pilk bck jeżeli plik został zapisany bez zmian
            if (File.Exists(filename + ".bck") && LibManufakturzysta.Tools.Files.Duplicates(filename, filename + ".bck"))
                File.Delete(filename + ".bck");
        }


        /// <summary>
        /// Zapisuje informacje o pojęciach do pliku
        /// </summary>
        public void Save()
        {
            // Overwrites the file the constructor loaded and handles the .bck copy as in the
            // overload above.
            this.Save(this.filename);
        }


    }
}
