/*
 * Loads a Luna frames XML file into a sorted map of frame sets keyed by zero-based id, can rebuild
 * that map from annotation uses, and writes it back out. The constructor reads each Set element's
 * attributes and its nested Frame elements, turning one-based ids and word spans into zero-based
 * values. Update throws away the loaded sets and builds new ones from frame annotations, their
 * linked child annotations and numbered attribute-value annotations. Save writes the current sets
 * with one-based numbers again, taking element spans from the concepts object given to the
 * constructor through ConceptToWordSpan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

using Manufakturzysta;
using LibManufakturzysta.Struct;
using LibLuna.Struct;

namespace LibLuna.Files
{
    /// <summary>
    /// Holds the frame sets of one file; the concepts object passed at construction is kept because
    /// Save needs it to turn concept ids back into word spans.
    /// </summary>
    public class LunaFileFrameSets
    {
        #region properties

        public SortedDictionary<int, Struct.LunaFrameSet> Sets
        {
            get { return sets; }
        }
        /// <summary>
        /// Keyed by zero-based set id; being sorted, Save writes the sets in id order.
        /// </summary>
        private SortedDictionary<int, LunaFrameSet> sets = null;

        private string filename = null;
        private LunaFileConcepts lunaConcepts = null;

		static public LunaFileFrameSets FrameSets = null;

        #endregion

        #region constructors

        public LunaFileFrameSets(string fileName, LunaFileConcepts lunaConcepts)
        {
			// Stored as an absolute path, so the parameterless Save writes to the same file even
			// if the working directory changes later.
			fileName = Path.GetFullPath (fileName);
			
            this.lunaConcepts = lunaConcepts;
            this.filename = fileName;


            //sprawdzamy czy plik istnieje
            if (!File.Exists(fileName))
            {
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));
            }

            this.sets = new SortedDictionary<int, LunaFrameSet>();


            XmlReader xmlr = null;
            try
            {
                xmlr = XmlReader.Create(fileName);

                //przechodzi do pierwszego znacznika <Frames>
                if (!xmlr.ReadToDescendant("Frames")) throw new XmlException(String.Format("Niepoprawny format pliku Luna frames.\n\nZnacznik <Frames> nie został odnaleziony w pliku {0}.", fileName));

                xmlr.MoveToContent();

                // The reader lands on the first Set, and the loop moves on with ReadToNextSibling,
                // so only Set elements directly under Frames are read.
                if (xmlr.ReadToDescendant("Set"))
                {

                    do
                    {

                        //pobiera atrybuty znacznika <Set>
                        Dictionary<string, string> attributes = new Dictionary<string, string>();

                        // Attributes are gathered first so the lookups below can read them by
                        // name; a missing id, subset, span, frame or head makes the indexer throw
                        // KeyNotFoundException.
                        if (xmlr.MoveToFirstAttribute())
                        {
                            do
                            {
                                string key = xmlr.Name;
                                string value = xmlr.Value;

                                attributes.Add(key, value);
                            } while (xmlr.MoveToNextAttribute());
                        }


                        int id = int.Parse(attributes["id"]) - 1; //w Luna id liczone są od 1 - a tu od 0
                        string subset = attributes["subset"];
                        string span = attributes["span"];

                        string frame = attributes["frame"];
                        string head = attributes["head"];



                        int wordid1 = -1;
                        int wordid2 = -1;

                        // A span is word_N or word_N..word_M; the greedy optional group takes the
                        // last word_ number, so 'word_3..word_7' gives wordid1 2 and wordid2 6,
                        // while 'word_3' gives 2 for both.
                        Match m = Regex.Match(span, @"word_(?<id1>[0-9]+)(.*word_(?<id2>[0-9]+))?");
                        if (!m.Groups["id1"].Success) throw new Exception(String.Format("Niepoprawna wartość atrybutu 'span' dla znacznika <Frames> o id={0}.{1}{1}Oczekiwano wartości 'words_LICZBA' lub 'words_LICZBA1..words_LICZBA2' natomiast napotkano wartość '{2}'.", id, Environment.NewLine, span));
                        wordid1 = int.Parse(m.Groups["id1"].Value) - 1;
                        // The end defaults to the start, so a single-word span covers exactly one
                        // word unless a second number follows.
                        wordid2 = int.Parse(m.Groups["id1"].Value) - 1;
                        if (m.Groups["id2"].Success) wordid2 = int.Parse(m.Groups["id2"].Value) - 1;


                        LunaFrameSet frameSet = new LunaFrameSet(id, wordid1, wordid2, frame, head, subset);

                        // A repeated id stops loading before the duplicate set is added.
                        if (sets.ContainsKey(id)) throw new Exception(String.Format("W dokumencie Luna words istnieją dwa słowa o tym samym id = {0}", id));

                        //przechodzi do pierwszego elementu frame
                        xmlr.MoveToContent();
                        // Frame children are read inside the current Set; the outer
                        // ReadToNextSibling then continues with the next Set.
                        if (xmlr.ReadToDescendant("Frame"))
                        {
                            do
                            {

                                // Element numbers are one-based in the file and stored zero-based,
                                // like the set id.
                                xmlr.MoveToAttribute("fe"); int fe = int.Parse(xmlr.Value) - 1;
                                xmlr.MoveToAttribute("span"); string span2 = xmlr.Value;
                                xmlr.MoveToAttribute("name"); string value = xmlr.Value;
                                xmlr.MoveToAttribute("concept_id"); string conceptId = xmlr.Value;


                                int wordid1_2 = -1;
                                int wordid2_2 = -1;

                                Match m2 = Regex.Match(span2, @"word_(?<id1>[0-9]+)(.*word_(?<id2>[0-9]+))?");
                                if (!m2.Groups["id1"].Success) throw new Exception(String.Format("Niepoprawna wartość atrybutu 'span' dla znacznika <Frame> o id={0}.{1}{1}Oczekiwano wartości 'words_LICZBA' lub 'words_LICZBA1..words_LICZBA2' natomiast napotkano wartość '{2}'.", id, Environment.NewLine, span2));
                                wordid1_2 = int.Parse(m2.Groups["id1"].Value) - 1;
                                wordid2_2 = int.Parse(m2.Groups["id1"].Value) - 1;
                                if (m2.Groups["id2"].Success) wordid2_2 = int.Parse(m2.Groups["id2"].Value) - 1;


                                // Elements keep the file order of the Frame tags and keep their
                                // concept_id string exactly as read.
                                frameSet.AddElement(fe, wordid1_2, wordid2_2, value, conceptId);

                            } while (xmlr.ReadToNextSibling("Frame"));
                        }

                        sets.Add(id, frameSet);
                    } while (xmlr.ReadToNextSibling("Set"));
                }
				
				xmlr.Close();  
            }
            catch (Exception e)
            {
                // On any failure the reader is closed, the error is printed to the console and
                // then rethrown, so the caller never receives a half-loaded object.
                if (xmlr != null) xmlr.Close();
			    Console.WriteLine (e.ToString ());
                throw e;
            }
			
        }

        #endregion


        #region public functions

		    
        /// <summary>
        /// Replaces the sets with ones built from annotation uses: list supplies frame annotations
        /// and attribute values, and annuselinks maps a frame annotation to its child element
        /// annotations. Ids are renumbered from 0 in word order, so the ids read from the file are
        /// not kept.
        /// </summary>
        public void Update(List<AnnotationUse> list, Dictionary<AnnotationUse, List<AnnotationUse>> annuselinks)
        {
            SortedDictionary<int, List<AnnotationUse>> frames = new SortedDictionary<int, List<AnnotationUse>>();
            foreach (AnnotationUse item in list)
            {
                // Frame annotations are those in the '[Ramy]' schema whose group is the empty
                // string; a null group is excluded. Grouping by From puts frames in order of their
                // first word.
                if (item.Annotation.Schema.Equals("[Ramy]") && item.Annotation.Group != null && item.Annotation.Group.Equals(""))
                {
                    if (!frames.ContainsKey(item.From)) frames.Add(item.From, new List<AnnotationUse>());
                    frames[item.From].Add(item);
                }
            }


            // Attribute-value annotations, grouped by first word in the same way.
            SortedDictionary<int, List<AnnotationUse>> attvalues = new SortedDictionary<int, List<AnnotationUse>>();
            foreach (AnnotationUse item in list)
            {
                if (item.Annotation.Group != null && item.Annotation.Group.Equals("attvalue"))
                {
                    if (!attvalues.ContainsKey(item.From)) attvalues.Add(item.From, new List<AnnotationUse>());
                    attvalues[item.From].Add(item);
                }
            }

            // Each attribute value gets a one-based number, ordered by first word and then by list
            // order; values starting at words 4, 4 and 9 get 1, 2 and 3. These numbers become the
            // elements' concept ids. The same annotation listed twice makes Add throw.
            Dictionary<AnnotationUse, int> uses = new Dictionary<AnnotationUse, int>();
            int number = 1;
            foreach (KeyValuePair<int, List<AnnotationUse>> item in attvalues)
            {
                foreach (AnnotationUse item2 in item.Value)
                {
                    uses.Add(item2, number++);
                }
            }


            // Set ids run 0, 1, 2 and so on across all frames, first by start word and then by
            // list order.
            int id = 0;
            SortedDictionary<int, LunaFrameSet> sets = new SortedDictionary<int, LunaFrameSet>();
            foreach (KeyValuePair<int, List<AnnotationUse>> item in frames)
            {
                foreach (AnnotationUse ause in item.Value)
                {
                    //pobiera typ podzbioru
                    string headword = "";
                    // A missing head becomes an empty string and a missing subset becomes '1'.
                    if (ause.Attributes.ContainsKey("head")) headword = ause.Attributes["head"];
                    string subset = "1";
                    if (ause.Attributes.ContainsKey("subset")) subset = ause.Attributes["subset"];

                    LunaFrameSet set = new LunaFrameSet(id++, ause.From, ause.To, ause.Annotation.Name, headword, subset);



                    if (annuselinks.ContainsKey(ause))
                    {
                        // Children are grouped by first word, so element numbers follow word
                        // order.
                        SortedList<int, List<AnnotationUse>> childs = new SortedList<int, List<AnnotationUse>>();
                        foreach (AnnotationUse ause2 in annuselinks[ause])
                        {
                            if (!childs.ContainsKey(ause2.From)) childs.Add(ause2.From, new List<AnnotationUse>());
                            childs[ause2.From].Add(ause2);
                        }


                        int id2 = 0;
                        foreach (KeyValuePair<int, List<AnnotationUse>> item2 in childs)
                        {
                            foreach (AnnotationUse ause3 in item2.Value)
                            {
                                List<AnnotationUse> frameNumbers = new List<AnnotationUse>();


                                // Walks the child's span and collects attribute values. When a
                                // value starts at the current word, only the first value there is
                                // taken and the walk jumps past its end; otherwise it steps one
                                // word. For a child covering 2..8 with values at 2..3 and 5..8,
                                // both values are taken. The walk runs only if some value starts
                                // exactly at the child's first word.
                                int word = ause3.From;
                                if (attvalues.ContainsKey(word))
                                {
                                    while (word <= ause3.To)
                                    {
                                        if (attvalues.ContainsKey(word))
                                        {
                                            frameNumbers.Add(attvalues[word][0]);
                                            word = attvalues[word][0].To + 1;
                                        }
                                        else word++;
                                    }
                                }


                                // Joins the numbers with commas, for example '1,3'. With no values
                                // the concept id is empty, and Save then writes the element's own
                                // From/To.
                                StringBuilder sb = new StringBuilder();
                                for (int i = 0; i < frameNumbers.Count; i++)
                                {
                                    if (i > 0)
                                    {
                                        sb.Append(",");
                                    }
                                    sb.Append(uses[frameNumbers[i]]);
                                }

                                // Element numbers restart at 0 in each set.
                                set.AddElement(id2++, ause3.From, ause3.To, ause3.Annotation.Name, sb.ToString());
                            }
                        }
                    }


                    sets.Add(set.Id, set);
                }
            }
            // The new map is assigned only once it is fully built, so an exception part way
            // through leaves the previous sets in place.
            this.sets = sets;
        }

		
        /// <summary>
        /// An existing file is first copied to filename.bck. After writing, the copy is deleted
        /// when Duplicates reports the two files as the same, so a backup is kept only when the
        /// content changed.
        /// </summary>
        public void Save(string filename)
        {
            XmlWriter xmlw = null;
            XmlWriterSettings xmlws = new XmlWriterSettings();
            xmlws.Encoding = Encoding.UTF8;
            xmlws.Indent = true;
            // CloseOutput makes xmlw.Close also close the StreamWriter underneath.
            xmlws.CloseOutput = true;
            xmlws.OmitXmlDeclaration = true;

            try
            {
			
				if( File.Exists(filename ) ) {
					File.Copy( filename, filename+".bck", true );
				}	
			
                xmlw = XmlWriter.Create(new StreamWriter(filename, false), xmlws);
                xmlw.WriteStartElement("Frames");

                foreach (KeyValuePair<int, LunaFrameSet> item1 in sets)
                {
                    xmlw.WriteStartElement("Set");
                    xmlw.WriteAttributeString("id", (item1.Value.Id + 1).ToString());
                    xmlw.WriteAttributeString("subset", item1.Value.Subset);
                    // Converts zero-based From/To back to one-based: From 2 and To 6 gives
                    // 'word_3..word_7', and From and To both 2 give 'word_3'.
                    xmlw.WriteAttributeString("span", "word_" + (item1.Value.From + 1) + ((item1.Value.From != item1.Value.To) ? "..word_" + (item1.Value.To + 1) : ""));
                    xmlw.WriteAttributeString("frame", item1.Value.Frame);
                    xmlw.WriteAttributeString("head", item1.Value.Head);

                    foreach (LunaFrameSetElement item2 in item1.Value.Elements)
                    {
                        // The element's span is recomputed from its concept ids, not from its
                        // stored From/To, so it follows the concepts file. An element with no
                        // concept keeps its own From/To.
                        string span = item2.ConceptId.Length > 0 ? ConceptToWordSpan(item2.ConceptId, lunaConcepts) : "word_" + (item2.From + 1) + ((item2.From != item2.To) ? "..word_" + (item2.To + 1) : "");

                        xmlw.WriteStartElement("Frame");
                        xmlw.WriteAttributeString("fe", (item2.Fe + 1).ToString());
                        xmlw.WriteAttributeString("span", span);
                        xmlw.WriteAttributeString("concept_id", item2.ConceptId);
                        xmlw.WriteAttributeString("name", item2.Value);
                        xmlw.WriteEndElement();
                    }

                    xmlw.WriteEndElement();
                }

                xmlw.WriteEndElement();
                xmlw.Close();

                if( LibManufakturzysta.Tools.Files.Duplicates( filename, filename+".bck" ) ) File.Delete( filename+".bck" );
            }
            catch (Exception e)
            {
                // The writer is closed and the error rethrown; any .bck copy made earlier is left
                // on disk.
                if( xmlw != null ) xmlw.Close();
                throw e;
            }
        }
		
		/// <summary>
		/// Zapisuje zawarosć obiektu LunaFileFrameSets do pliku, za pomocą którego został zainicjalizowany
		/// </summary>
		public void Save()
		{
		    Save( filename );
		}

        #endregion

        #region public static functions



        /// <summary>
        /// Turns a comma-separated list of one-based concept ids into comma-separated word spans,
        /// looking each one up in lunaConcepts.Concepts under id minus 1. For example, '2,5' with
        /// those concepts covering words 0..1 and 4..4 gives 'word_1..word_2,word_5'. A non-numeric
        /// id makes int.Parse throw.
        /// </summary>
        public static string ConceptToWordSpan(string conceptid, LunaFileConcepts lunaConcepts)
        {
            string span = "";

            string[] conceptids = conceptid.Split(',');
            foreach( string id in conceptids)
            {
                int cid = int.Parse(id) - 1;
                LunaConcept con = lunaConcepts.Concepts[cid];

                // The comma goes only between spans, never before the first one.
                if (span.Length > 0) span += ",";
                span += "word_" + (con.From + 1) + ((con.From != con.To) ? "..word_" + (con.To + 1) : "");
            }

            return span;
        }

        #endregion


    }
}
