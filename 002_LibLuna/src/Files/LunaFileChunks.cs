/*
 * Loads, rebuilds and writes an XML file of chunks, held as LunaChunk objects keyed by zero-based
 * id. Each chunk has a word span, a category, an optional main word and any other attributes. Word
 * references in the file have the form word_N and are 1-based; they are converted to zero-based
 * indexes on load and back on save. Update rebuilds all chunks from annotation uses in the group
 * chunks. Save writes them with the same backup-and-compare step used for anaphoras.
 */
using Manufakturzysta;
using Manufakturzysta.Annotations;
using Attribute = Manufakturzysta.Annotations.Attribute;
using LibLuna.Struct;
using LibManufakturzysta.Tools;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace LibLuna.Files
{
    public class LunaFileChunks
    {
        public SortedDictionary<int, LunaChunk> Chunks
        {
            get { return chunks; }
        }

        /// <summary>
        /// Always set by the only constructor, which is also the one place that sets filename, so
        /// the parameterless Save has a path.
        /// </summary>
        private SortedDictionary<int, LunaChunk> chunks = null;
        private String filename = null;
        
        public LunaFileChunks(String fileName)
        {
            
            // An absolute path keeps later Save calls independent of the current directory.
            fileName = Path.GetFullPath(fileName);
            filename = fileName;
            if (!File.Exists(fileName))
            {
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));
            }
            chunks = new SortedDictionary<int, LunaChunk>();
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(fileName);
                if (!reader.ReadToDescendant("Chunks"))
                    throw new XmlException(String.Format("Niepoprawny format pliku Luna chunks.\n\nZnacznik <Chunks> nie został odnaleziony w pliku {0}.", fileName));
                if (reader.ReadToDescendant("chunk"))
                {
                    do
                    {
                        // id, span and cat are required and removed after reading. Whatever
                        // attributes remain are kept by LunaChunk and written back verbatim by
                        // Save.
                        Dictionary<String, String> attributes = new Dictionary<String, String>();
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                String attrName = reader.Name;
                                String attrValue = reader.Value;
                                attributes.Add(attrName, attrValue);
                            } while (reader.MoveToNextAttribute());
                        }
                        // File ids are 1-based, so id="5" is stored under key 4.
                        int id = int.Parse(attributes["id"]) - 1;
                        attributes.Remove("id");
                        String span = attributes["span"];
                        attributes.Remove("span");
                        String cat = attributes["cat"];
                        attributes.Remove("cat");
                        int main = -1;
                        if (attributes.ContainsKey("main"))
                        {
                            // main="word_12" gives 11. A value that does not match leaves main at
                            // -1, but the attribute is still removed, so it is not written back on
                            // save.
                            Match m = Regex.Match(attributes["main"], @"word_(?<id1>[0-9]+)");
                            if (m.Groups["id1"].Success)
                            {
                                main = int.Parse(m.Groups["id1"].Value) - 1;
                            }
                            attributes.Remove("main");
                        }
                        int from = -1, to = -1;
                        // span="word_3..word_7" gives from 2 and to 6. span="word_3" gives 2 for
                        // both, because to defaults to the first number.
                        Match m2 = Regex.Match(span, @"word_(?<id1>[0-9]+)(..word_(?<id2>[0-9]+))?");
                        if (!m2.Groups["id1"].Success)
                            throw new Exception(String.Format("Niepoprawna wartość atrybutu 'span' dla znacznika <concept> o id={0}." + Environment.NewLine + Environment.NewLine +
                                "Oczekiwano wartości 'words_LICZBA' lub 'words_LICZBA1..words_LICZBA2' natomiast napotkano wartość '{1}'.", id, span));
                        from = int.Parse(m2.Groups["id1"].Value) - 1;
                        to = int.Parse(m2.Groups["id1"].Value) - 1;
                        if (m2.Groups["id2"].Success)
                            to = int.Parse(m2.Groups["id2"].Value) - 1;

                        LunaChunk chunk = new LunaChunk(id, from, to, main, cat, attributes);
                        // Duplicate ids are checked before Add so the error carries a custom
                        // message instead of an ArgumentException.
                        if(chunks.ContainsKey(id))
                            throw new Exception(String.Format("W dokumencie Luna words istnieją dwa słowa o tym samym id = {0}", id));
                        chunks.Add(id, chunk);
                    } while (reader.ReadToNextSibling("chunk"));
                }

                reader.Close();
            }
            catch (Exception e)
            {
                if (reader != null)
                    reader.Close();
                throw e;
            }

        }
        /// <summary>
        /// Groups uses by start position in a SortedDictionary, so new ids run from 0 in order of
        /// From, and in list order within one position. Uses with a null group are skipped.
        /// </summary>
        public void Update(List<AnnotationUse> list)
        {
            SortedDictionary<int, List<AnnotationUse>> mchunks = new SortedDictionary<int, List<AnnotationUse>>();
            foreach (AnnotationUse u in list)
            if (u.Annotation.Group != null && u.Annotation.Group.Equals("chunks"))
            {
                if (!mchunks.ContainsKey(u.From))
                    mchunks.Add(u.From, new List<AnnotationUse>());
                mchunks[u.From].Add(u);
            }
            SortedDictionary<int, LunaChunk> newChunks = new SortedDictionary<int, LunaChunk>();
            int idCounter = 0;
            foreach (KeyValuePair<int, List<AnnotationUse>> pair in mchunks)
            {
                foreach (AnnotationUse u in pair.Value)
                {
                    Dictionary<String, String> attributes = new Dictionary<String, String>();
                    // Only the first attribute value set is used, and values are trimmed.
                    if (u.AttributesValueSetsCount > 0)
                    {
                        foreach (KeyValuePair<Attribute, String> pair2 in u.AttributeValueSets[0])
                        {
                            attributes.Add(pair2.Key.Name, pair2.Value.Trim());
                        }
                    }
                    int main = -1;
                    if (attributes.ContainsKey("main"))
                    {
                        // Only the part after a single underscore is parsed. For example,
                        // "word_12" gives main 11 and removes the attribute. Otherwise main stays
                        // -1 and the raw main attribute remains among the extras, which Save
                        // writes as is.
                        String[] x = attributes["main"].Split(new char[] { '_' });
                        if (x.Length == 2 && int.TryParse(x[1], out main))
                        {
                            main = main - 1;
                            attributes.Remove("main");
                        }
                        else main = -1;
                    }
                    // The annotation name becomes the chunk category, and the span comes straight
                    // from From and To.
                    LunaChunk chunk = new LunaChunk(idCounter++, u.From, u.To, main, u.Annotation.Name, attributes);
                    newChunks.Add(chunk.Id, chunk);
                }
            }
            // Chunks are replaced only after the full rebuild succeeds.
            chunks = newChunks;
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
            // The old file is copied to name.bck, overwriting any earlier backup, before it is
            // truncated.
            if (File.Exists(filename))
                File.Copy(filename, filename + ".bck", true);
            writer = XmlWriter.Create(new StreamWriter(filename, false), settings);
            writer.WriteStartElement("Chunks");
            int counter = 0;
            foreach (KeyValuePair<int, LunaChunk> pair in chunks)
            {
                LunaChunk chunk = pair.Value;
               
                    writer.WriteStartElement("chunk");
                    // Ids are renumbered from 1 in key order.
                    writer.WriteAttributeString("id", "" + (++counter));
                    // From 2 and To 6 give "word_3..word_7". When From equals To, the result is
                    // "word_3".
                    writer.WriteAttributeString("span", "word_" + (chunk.From + 1) + (chunk.From != chunk.To ? "..word_" + (chunk.To + 1) : ""));
                    writer.WriteAttributeString("cat", chunk.Cat);
                    // -1 means the chunk has no main word, so the attribute is omitted.
                    if (chunk.Main > -1)
                    {
                        writer.WriteAttributeString("main", "word_" + (chunk.Main + 1));
                    }
                    foreach (KeyValuePair<String, String> attr in chunk.Attributes)
                    {
                        writer.WriteAttributeString(attr.Key, attr.Value);
                    }
                    writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();
            if(File.Exists(filename + ".bck"))
            {
                // The backup is deleted only when Files.Duplicates reports the two files as the
                // same; otherwise it is kept next to the new file.
                if(LibManufakturzysta.Tools.Files.Duplicates(filename, filename + ".bck"))
                    File.Delete(filename + ".bck");
            }
        }
    }
}
