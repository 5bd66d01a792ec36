/*
 * Loads a Luna annotation project from a *_words.xml file and the sibling files that share its
 * prefix, and builds one LunaDocument from them: sentences, annotation uses and the links between
 * uses. The turns file is required, while the _chunks, _attvalue, _frames and _anaphoras files are
 * each optional and stay null when absent. The constructor builds sentences from turns and word
 * tokens, then loads chunks, concepts, frames and anaphoras in that order, because frames receive
 * the loaded concepts and anaphora links look up the concept uses recorded while concepts load.
 * Update pushes edited annotation uses back into each loaded file object, Save writes them out,
 * and InsertWords shifts every stored token index after words are inserted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.Text;
using System.Drawing;

namespace LibLuna.Project
{
    using LibLuna.Files;
    using LibLuna.Struct;
   
    using LibManufakturzysta.Struct;
    using LibManufakturzysta.Files;

    using Manufakturzysta;
    using Manufakturzysta.Annotations;
	
    /// <summary>
	/// Klasa zawiera wszystkie dane pliku projektu Luna.
	/// Zawiera dane o pojedynczych plikach Luna.
	/// <see cref="LibLuna.Files"/>
	/// <see cref="LibLuna.Files.LunaFileChunks"/>
	/// <see cref="LibLuna.Files.LunaFileWords"/>		
	/// <see cref="LibLuna.Files.LunaFileFramesSchema"/>
	/// <see cref="LibLuna.Files.LunaFileFrameSets"/>
	/// </summary>
	public class LunaProject
	{
        /// <summary>
        /// Scheme name given to every frame and frame-element annotation, both when looking an
        /// existing one up and when creating a new one.
        /// </summary>
        public static string LUNA_SCHEMA_FRAMES = "[Ramy]";
        
        //dokument podstawowy, reprezentuje zawartość pod podstawowego pliku projektu Luna
        private LunaDocument document = null;

        
        // attvalue index to annotation use
        private Dictionary<int, AnnotationUse> attValue_to_annotationUse = new Dictionary<int, AnnotationUse>();
		
		//plik Luna Chunks
		private LunaFileChunks lunaChunks = null;
		
		//plik Luna Concepts
		private LunaFileConcepts lunaConcepts = null;
  		
  		//plik Luna FrameSets
		private LunaFileFrameSets lunaFrames = null;

		//plik Luna Words
		private LunaFileWords lunaWords = null;
		
		//plik Luna Turns
		private LunaFileTurns lunaTurns = null;

        /// <summary>
        /// Null until an _anaphoras.xml file is loaded, or until Update produces at least one
        /// anaphora link for a project that had none.
        /// </summary>
        private LunaFileAnaphoras lunaAnaphoras = null;

        /// <summary>
        /// Path prefix with the "_words" suffix removed, such as "C:\d\rec" for
        /// "C:\d\rec_words.xml"; every sibling file name is built from it.
        /// </summary>
        private string name;

		/// <summary>
		/// Właściwość zawiera nazwę podstawowego pliku projektu.
		/// </summary>
		private string filename;
		
		/// <summary>
		/// Konstruktor projektu Luna. Tworzy nowy projekt i wczytuje wszystkie 
		/// podstawowe pliki Luna do pamięci. Część z nich przetwarza w wewnętrzny
		/// format programu <see cref="Manufakturzysta"/>
		/// </summary>
		public LunaProject(string fileName)
		{
            // The full words file name is kept as given, because Save derives the .trs path from
            // it and ValidateFrames derives the log path from it.
            filename = fileName;
            // Joins the directory with the extensionless name, so "C:\d\rec_words.xml" gives
            // "C:\d\rec_words"; the suffix check below tests this result.
            string prefix = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileName),System.IO.Path.GetFileNameWithoutExtension(fileName));
            if (!prefix.EndsWith("_words"))
                throw new IOException(string.Format("Niepoprawna nazwa pliku Luna words.\n\nPodana nazwa to '{0}'.\n\nNazwa pliku powinna się kończyć '_words'.", System.IO.Path.GetFileNameWithoutExtension(fileName)));
            
            // LastIndexOf removes only the final "_words", so "a_words_words" becomes "a_words";
            // this local hides the field until it is copied at the assignment below.
            string name = prefix.Remove(prefix.LastIndexOf("_words"));
                        
            string turns_file = name + "_turns.xml";
            this.name = name;

            // The turns file is required because sentences are built from turns; the other sibling
            // files are optional.
            if (!File.Exists(turns_file))
                throw new IOException(string.Format("Plik Luna turns nie został odnaleziony ({0})", turns_file));

            LunaFileWords lunaWords = new LunaFileWords(fileName);
            LunaFileTurns lunaTurns = new LunaFileTurns(turns_file);

            // The document must exist before the Load methods run, since each of them adds
            // annotation uses to it.
            document = new LunaDocument();
            foreach (LunaTurn turn in lunaTurns.Turns.Values)
            {
                List<Token> tokenList = new List<Token>();

                // A turn whose From and To are both -1 gets no tokens and becomes an empty
                // sentence; if only one of them is -1, the range checks below throw.
                if (turn.From != -1 || turn.To != -1)
                {
                    if (turn.From < 0 || turn.From >= lunaWords.Tokens.Count)
                        throw new System.Exception(
                            string.Format(
                            "Plik Luna turns jest niespójny z plikiem Luna words.\n\nWypowiedź {0} zaczyna się od tokenu o indeksie {1}, który jest spoza zakresu {2}-{3}",
                            turn.Id, turn.From + 1, 0, lunaWords.Tokens.Count - 1));

                    if (turn.To < 0 || turn.To >= lunaWords.Tokens.Count)
                        throw new System.Exception(
                            string.Format(
                            "Plik Luna turns jest niespójny z plikiem Luna words.\n\nWypowiedź {0} kończy się tokenem o indeksie {1}, który jest spoza zakresu {2}-{3}",
                            turn.Id, turn.To + 1, 0, lunaWords.Tokens.Count - 1));
                                        
                    // The range is inclusive, so From 2 and To 4 copies three tokens into the
                    // sentence.
                    for (int i = turn.From; i <= turn.To; i++)
                    {
                        // Each Token keeps the id and text of its source word and a reference to
                        // the LunaToken it was made from.
                        Token item = new Token(lunaWords.Tokens[i].Id, lunaWords.Tokens[i].Text, lunaWords.Tokens[i]);
                        tokenList.Add(item);
                    }
                }

                // One sentence is added per turn, in the order Turns.Values enumerates them.
                Sentence sentence = new Sentence(tokenList, turn);
                document.Sentences.Add(sentence);              
            }
            // The words and turns objects are stored only after every turn has passed the range
            // checks, so a failing constructor leaves neither one set.
            this.lunaWords = lunaWords;
            
            // The order matters: LoadFrameFile passes lunaConcepts to the frame parser, and
            // LoadAnaphoraFile reads the id-to-use map that LoadConceptFile fills.
            LoadChunkFile(name);
            LoadConceptFile(name);
            LoadFrameFile(name);
            this.lunaTurns = lunaTurns;
            LoadAnaphoraFile(name);
            // The result is ignored here; ValidateFrames only writes or deletes the log file next
            // to the words file.
            ValidateFrames();
		}
		
		
        /// <summary>
        /// annuses is nested per sentence and then per group; it is flattened into one list because
        /// the chunk, concept, frame and anaphora files each take all uses at once, while words and
        /// turns are rebuilt from sentenceList.
        /// </summary>
        public void Update(List<List<List<AnnotationUse>>> annuses, Dictionary<AnnotationUse, List<AnnotationUse>> annuselinks, List<Sentence> sentenceList)
        {
            List<AnnotationUse> annUses = new List<AnnotationUse>();
            foreach (List<List<AnnotationUse>> sentenceAnnUse in annuses)
                foreach (List<AnnotationUse> annUse in sentenceAnnUse)
                    annUses.AddRange(annUse);

            if (lunaChunks != null) lunaChunks.Update(annUses);
            if (lunaConcepts != null) lunaConcepts.Update(annUses);
            if (lunaFrames != null) lunaFrames.Update(annUses, annuselinks);
            if (lunaWords != null) lunaWords.Update(sentenceList);
            if (lunaTurns != null) lunaTurns.Update(sentenceList);
            
            // When no anaphora file was loaded, a new one is kept only if the update produced at
            // least one entry, so a project without links gains no empty _anaphoras.xml on Save.
            if (lunaAnaphoras != null)
                lunaAnaphoras.Update(annUses, annuselinks);
            else
            {
                LunaFileAnaphoras anaphoraFileAnaphoras = new LunaFileAnaphoras();
                anaphoraFileAnaphoras.Update(annUses, annuselinks);
                if (anaphoraFileAnaphoras.Anaphoras.Count > 0)
                {
                    // The new file is named from the same prefix as the loaded files, so Save()
                    // writes it beside them.
                    anaphoraFileAnaphoras.SetFilename(name + "_anaphoras.xml");
                    lunaAnaphoras = anaphoraFileAnaphoras;
                }
            }
            
        }
        
        /// <summary>
        /// Writes each loaded file through its own Save; files that were never loaded are skipped
        /// rather than created.
        /// </summary>
        public void Save()
        {
            if (lunaChunks != null) lunaChunks.Save();
            if (lunaConcepts != null) lunaConcepts.Save();
            if (lunaFrames != null) lunaFrames.Save();
            if (lunaWords != null) lunaWords.Save();
            if (lunaTurns != null) lunaTurns.Save();
            if (lunaAnaphoras != null) lunaAnaphoras.Save();
        }

        /// <summary>
        /// Writes every loaded file into project_path under project_name with the standard
        /// suffixes; note that concepts go to "_attvalue.xml" and frame sets to "_frames.xml".
        /// </summary>
        public void Save(string project_path, string project_name)
        {
            if (!Directory.Exists(project_path)) Directory.CreateDirectory(project_path);

            if (lunaChunks != null) lunaChunks.Save(Path.Combine(project_path, project_name + "_chunks.xml"));
            if (lunaWords != null) lunaWords.Save(Path.Combine(project_path, project_name + "_words.xml"));
            if (lunaConcepts != null) lunaConcepts.Save(Path.Combine(project_path, project_name + "_attvalue.xml"));
            if (lunaFrames != null) lunaFrames.Save(Path.Combine(project_path, project_name + "_frames.xml"));
            if (lunaTurns != null) lunaTurns.Save(Path.Combine(project_path, project_name + "_turns.xml"));
            if (lunaAnaphoras != null) lunaAnaphoras.Save(Path.Combine(project_path, project_name + "_anaphoras.xml"));
            
            // Swaps the "_words.xml" tail for ".trs": "C:\d\rec_words.xml" gives "C:\d\rec.trs".
            string srcTrs = filename.Substring(0, filename.Length - "_words.xml".Length) + ".trs";
            string dstTrs = Path.Combine(project_path, project_name + ".trs");
            // The transcript is copied only when the target differs from the source, does not
            // already exist and the source exists, so an existing .trs is never overwritten.
            if (srcTrs != dstTrs && !File.Exists(dstTrs) && File.Exists(srcTrs))
            {
                File.Copy(srcTrs, dstTrs);
            }
        }

        public void Close()
        {
            // Clears the static annotation list that LoadChunkFile and LoadConceptFile add to, so
            // a project opened afterwards starts without this project's annotations.
            Annotation.Annotations.Clear();
        }
        
        /// <summary>
		/// Wstawia nowe tokeny do plików projektu luna oraz odświeża informacje o indeksach
		/// we wszystkich plikach.
		/// </summary>
		/// <param name="tokens">Wstawiane tokeny</param>
		public void InsertWords(SortedList<int,LibLuna.Struct.LunaToken> tokens)
		{
			
			// Sized by the token count before any insertion; each entry ends up holding how many
			// inserted tokens land at or before that old index.
			int[] changes = new int[Words.Tokens.Count];
			for (int i = 0; i < changes.Length; i++)
				changes[i] = 0;

			//uzupełnienie plików luna o informacje o tokenach oraz
			//wyliczenie tablicy zmian indeksów tokenów - dzięki tej tablicy można 
			//odświeżyć informacje w plikach luna, w których występują indeksy tokenów
            foreach (KeyValuePair<int, LunaToken> t in tokens)
			{
				// The token is inserted at its own Id, while the dictionary key decides where old
				// indexes start to shift.
				int index = t.Value.Id;
				Words.InsertToken(index, t.Value);
				
				// Example: with 5 old tokens and one token keyed 2, changes becomes [0,0,1,1,1],
				// so old tokens 2 to 4 move right by one.
				for (int i = t.Key; i < changes.Length; i++)
					changes[i]++;
			}
			
			//zmiany w plikach projektu
            foreach (KeyValuePair<int, LunaTurn> lt in lunaTurns.Turns)
			{
                // Turns with no token range (-1) keep their values.
                if (lt.Value.From > -1 && lt.Value.To > -1)
				{
                    lt.Value.From = lt.Value.From + changes[lt.Value.From];
					
                    // The old end index is kept because the shifted To can no longer be used as an
                    // index into changes.
                    int index = lt.Value.To;
                    lt.Value.To = lt.Value.To + changes[index];
					// A turn ending just before an insertion point is stretched over the inserted
					// word. With changes [0,0,1,1,1] and To = 1, changes[1] is 0 and changes[2] is
					// 1, so To becomes 2.
					if ((index+1) < changes.Length && changes[index] != changes[index+1])
                        lt.Value.To = lt.Value.To + 1;
				}
			}
			
            // Chunks, concepts and frame sets only shift their bounds; unlike turns they are not
            // stretched over words inserted right after their end.
            if (lunaChunks != null)
            foreach (KeyValuePair<int, LunaChunk> lc in lunaChunks.Chunks)
			{
                if (lc.Value.From > -1 && lc.Value.To > -1)
				{
                    lc.Value.From = lc.Value.From + changes[lc.Value.From];
                    lc.Value.To = lc.Value.To + changes[lc.Value.To];
                    // The chunk's main word index is shifted by the same table when the chunk has
                    // one.
                    if (lc.Value.Main > -1)
                        lc.Value.Main = lc.Value.Main + changes[lc.Value.Main];
				}
			}
			
            if (lunaConcepts != null)
            foreach (KeyValuePair<int, LunaConcept> lc in lunaConcepts.Concepts)
			{
                if (lc.Value.From > -1 && lc.Value.To > -1)
				{
                    lc.Value.From = lc.Value.From + changes[lc.Value.From];
                    lc.Value.To = lc.Value.To + changes[lc.Value.To];
				}
			}
			
            if (lunaFrames != null)
            foreach (KeyValuePair<int, LunaFrameSet> ls in lunaFrames.Sets)
			{
                if (ls.Value.From > -1 && ls.Value.To > -1)
				{
                    ls.Value.From = ls.Value.From + changes[ls.Value.From];
                    ls.Value.To = ls.Value.To + changes[ls.Value.To];
				}

                // Frame elements are shifted even when their frame set has no range, since each
                // element carries its own bounds.
                foreach (LunaFrameSetElement fe in ls.Value.Elements)
				{
                    if (fe.From > -1 && fe.To > -1)
					{
                        fe.From = fe.From + changes[fe.From];
                        fe.To = fe.To + changes[fe.To];
					}
				}
			}
		}
		
		/// <summary>
		/// Ładuje plik XML z informacjami o segmentacji tekstu w formacie Luna (chunks).
		/// </summary>
		/// <param name="name">Część nazwy pliku, całość to zazwyczaj afixName_chunks.xml</param>
		private void LoadChunkFile(string name)
		{
            // The file is optional; without it lunaChunks stays null and no chunk uses are added.
            string fileName = name + "_chunks.xml";

            if (File.Exists(fileName))
            {
                this.lunaChunks = new LunaFileChunks(fileName);
                foreach (LunaChunk lc in this.lunaChunks.Chunks.Values)
                {
                    Annotation ann = null;
                    // An annotation for this category in group "chunks" is reused when one exists,
                    // so every chunk of the same category shares one Annotation.
                    if (Annotation.Exists(lc.Cat, "chunks", "[Anotacje]"))
                        ann = Annotation.GetAnnotationByName(lc.Cat, "chunks", "[Anotacje]");
                    else
                    {
                        // A new annotation is registered in the static list, so later chunks with
                        // the same category find it, and it receives the attributes common to the
                        // "chunks" group.
                        ann = new Annotation(lc.Cat, 100, Color.Red, Color.White, "[Anotacje]", "chunks", 1);
                        Annotation.Annotations.Add(ann);

                        if (Annotation.GroupCommonAttributes.ContainsKey("chunks"))
                            ann.Attributes.AddRange(Annotation.GroupCommonAttributes["chunks"]);
                    }

                    AnnotationUse anUse = new AnnotationUse(ann, lc.From, lc.To);
                    Dictionary<Manufakturzysta.Annotations.Attribute, string> attValue = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
                    foreach (KeyValuePair<string, string> attrValue in lc.Attributes)
                    {
                        // BinarySearch with a name comparer needs ann.Attributes sorted by name; a
                        // name that is not found gets a new string attribute that is used only in
                        // this value set.
                        int idx = ann.Attributes.BinarySearch(new Manufakturzysta.Annotations.Attribute(attrValue.Key, null), new AttributeCompareByName());

                        if (idx >= 0)
                            attValue.Add(ann.Attributes[idx], attrValue.Value);
                        else
                            attValue.Add(new Manufakturzysta.Annotations.Attribute(attrValue.Key, "string"), attrValue.Value);
                    }


                    // The main word is stored as a 1-based label: Main 4 becomes "word_5".
                    if (lc.Main > -1)
                    {
                        int idx = ann.Attributes.BinarySearch(new Manufakturzysta.Annotations.Attribute("main", null), new AttributeCompareByName());
                        if (idx >= 0)
                            attValue.Add(ann.Attributes[idx], "word_" + (lc.Main + 1));
                        else
                            attValue.Add(new Manufakturzysta.Annotations.Attribute("main", "string"), "word_" + (lc.Main + 1));
                    }

                    anUse.AttributeValueSets.Add(attValue);
                    // These handlers keep the "main" label in step with later word insertions and
                    // deletions; only chunk uses subscribe to them.
                    anUse.AfterWordsInserted += new AnnotationUse.WordsInsertedDelegate(anuse_AfterWordsInserted);
                    anUse.AfterWordsDeletion += new AnnotationUse.WordsDeletionDelegate(anuse_AfterWordsDeletion);

                    document.AnnotationUses.Add(anUse);
                }
            }
		}
        /// <summary>
        /// Finds the "main" entry of the first value set by scanning; a missing entry, or a value
        /// that does not split into two parts with a number after the '_', leaves the use
        /// unchanged.
        /// </summary>
        void anuse_AfterWordsInserted(AnnotationUse annUse, int index, int count)
        {
            if (annUse.AttributeValueSets.Count > 0)
            {
                Dictionary<Manufakturzysta.Annotations.Attribute, string>.Enumerator enumerator = annUse.AttributeValueSets[0].GetEnumerator();
                bool success = false;
                while ((success = enumerator.MoveNext()) && enumerator.Current.Key.Name != "main") { }

                if (success)
                {
                    string[] parts = enumerator.Current.Value.Split('_');
                    int value = -1;
                    if (parts.Length == 2 && int.TryParse(parts[1], out value))
                    {
                        // The label is 1-based and index is 0-based. Example: "word_5", index 3,
                        // count 2: 4 >= 3 gives "word_7"; with index 5 the label stays.
                        if (value - 1 >= index)
                        {
                            value += count;
                            annUse.AttributeValueSets[0][enumerator.Current.Key] = ("word_" + value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// start_index and end_index are 0-based and inclusive; the "main" entry is found and
        /// parsed the same way as in the insertion handler.
        /// </summary>
        void anuse_AfterWordsDeletion(AnnotationUse annUse, int start_index, int end_index)
        {
            if (annUse.AttributeValueSets.Count > 0)
            {
                Dictionary<Manufakturzysta.Annotations.Attribute, string>.Enumerator enumerator = annUse.AttributeValueSets[0].GetEnumerator();
                bool success = false;
                while ((success = enumerator.MoveNext()) && enumerator.Current.Key.Name != "main") { }
                
                if (success)
                {
                    string[] parts = enumerator.Current.Value.Split('_');
                    int value = -1;
                    if (parts.Length == 2 && int.TryParse(parts[1], out value))
                    {
                        // If the whole deleted range lies before the main word, the label drops by
                        // the range length. Example: "word_8" with indexes 2..4 deleted becomes
                        // "word_5". A deleted main word gives way to the word before the range
                        // (label start_index), or to the chunk's first word when that is outside it.
                        if (end_index < value - 1)
                        {
                            value -= end_index - start_index + 1;
                            annUse.AttributeValueSets[0][enumerator.Current.Key] = ("word_" + value);
                        }
                        else if (start_index <= value - 1 && end_index >= value - 1)
                        {
                            annUse.AttributeValueSets[0][enumerator.Current.Key] = ("word_" + Math.Max(start_index, annUse.From + 1));
                        }
                    }
                }
            }
        }

        /// <summary>
		/// Ładuje plik XML z informacjami o segmentacji tekstu w formacie Luna (attvalue).
		/// </summary>
		/// <param name="name">Część nazwy pliku, całość to zazwyczaj afixName_attvalue.xml</param>
		private void LoadConceptFile(string name)
		{
            // The file is optional; without it lunaConcepts stays null and the id map stays empty.
            string fileName = name + "_attvalue.xml";
            if (File.Exists(fileName))
            {
                this.lunaConcepts = new LunaFileConcepts(fileName);
                // The map is rebuilt on each load; it lets LoadAnaphoraFile find a concept's use
                // by concept Id.
                this.attValue_to_annotationUse = new Dictionary<int, AnnotationUse>();

                foreach (LunaConcept lc in this.lunaConcepts.Concepts.Values)
                {
                    Annotation ann = null;
                    // Concept annotations are found or created by attribute name in group
                    // "attvalue", the same way chunk annotations are.
                    if (Annotation.Exists(lc.Attribute, "attvalue", "[Anotacje]"))
                        ann = Annotation.GetAnnotationByName(lc.Attribute, "attvalue", "[Anotacje]");
                    else
                    {
                        ann = new Annotation(lc.Attribute, 100, Color.Red, Color.White, "[Anotacje]", "attvalue", 2);
                        Annotation.Annotations.Add(ann);

                        if (Annotation.GroupCommonAttributes.ContainsKey("attvalue"))
                            ann.Attributes.AddRange(Annotation.GroupCommonAttributes["attvalue"]);
                    }

                    AnnotationUse anUse = new AnnotationUse(ann, lc.From, lc.To);
                    // Dictionary.Add throws ArgumentException if two concepts share one Id.
                    this.attValue_to_annotationUse.Add(lc.Id, anUse);
                    Dictionary<Manufakturzysta.Annotations.Attribute, string> attValue = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();

                    foreach (KeyValuePair<string, string> attrValue in lc.Attributes)
                    {
                        int idx = ann.Attributes.BinarySearch(new Manufakturzysta.Annotations.Attribute(attrValue.Key, null), new AttributeCompareByName());
                        if (idx >= 0)
                            attValue.Add(ann.Attributes[idx], attrValue.Value);
                        else
                            attValue.Add(new Manufakturzysta.Annotations.Attribute(attrValue.Key, "string"), attrValue.Value);
                    }

                    // An empty concept value adds no "value" entry to the set.
                    if (lc.Value != "")
                    {
                        int idx = ann.Attributes.BinarySearch(new Manufakturzysta.Annotations.Attribute("value", null), new AttributeCompareByName());
                        if (idx >= 0)
                            attValue.Add(ann.Attributes[idx], lc.Value);
                        else
                            attValue.Add(new Manufakturzysta.Annotations.Attribute("value", "string"), lc.Value);
                    }

                    anUse.AttributeValueSets.Add(attValue);

                    this.document.AnnotationUses.Add(anUse);
                }
            }
		}
		
		/// <summary>
		/// Ładuje plik ramek w xmlu do struktur projektu oraz do dokumentu.
		/// </summary>
		/// <param name="name">Część nazwy pliku, całość to zazwyczaj afixName_frames.xml</param>
		private void LoadFrameFile(string name)
		{
            // This local hides the field of the same name, so it refers to the frames file.
            string filename = name + "_frames.xml";
            if (File.Exists(filename))
            {
                // lunaConcepts is null here when no _attvalue.xml file was loaded.
                this.lunaFrames = new LunaFileFrameSets(filename, this.lunaConcepts);

                foreach (LunaFrameSet fSet in this.lunaFrames.Sets.Values)
                {
                    string schemaName = fSet.Frame;

                    Annotation ann = null;
                    // Frame annotations live in the frames scheme with an empty group and are
                    // named after the frame.
                    if (Annotation.Exists(schemaName, "", LUNA_SCHEMA_FRAMES))
                        ann = Annotation.GetAnnotationByName(schemaName, "", LUNA_SCHEMA_FRAMES);
                    else
                        ann = new Annotation(schemaName, 100, Color.Blue, Color.Blue, LUNA_SCHEMA_FRAMES, "", 10);

                    AnnotationUse anUse = new AnnotationUse(ann, fSet.From, fSet.To);
                    // head and subset go into the use's own attribute dictionary, not into an
                    // attribute value set as with chunks and concepts.
                    anUse.Attributes.Add("head", fSet.Head);
                    anUse.Attributes.Add("subset", fSet.Subset);
                    anUse.tooltip = String.Format("Frame:\t{0}\nhead:\t{1}", fSet.Frame, fSet.Head);

                    this.document.AnnotationUses.Add(anUse);

                    foreach (LunaFrameSetElement fsElem in fSet.Elements)
                    {
                        Annotation annElem = null;
                        // Element annotations are grouped under their frame's name, so the same
                        // element name in two frames gives two distinct annotations.
                        if (Annotation.Exists(fsElem.Value, schemaName, LUNA_SCHEMA_FRAMES))
                            annElem = Annotation.GetAnnotationByName(fsElem.Value, schemaName, LUNA_SCHEMA_FRAMES);
                        else
                            annElem = new Annotation(fsElem.Value, 100, Color.Green, Color.Green, LUNA_SCHEMA_FRAMES, schemaName, 10, true);

                        AnnotationUse anUseElem = new AnnotationUse(annElem, fsElem.From, fsElem.To);
                        anUseElem.tooltip = String.Format("Frame:\t{0}\nName:\t{1}\nconcept:\t{2}", fSet.Frame, fsElem.Value, fsElem.ConceptId);

                        this.document.AnnotationUses.Add(anUseElem);
                        // Each element use is linked to its frame set's use, which is how the
                        // frame structure appears in the document.
                        document.AddAnnotationUseLink(anUse, anUseElem);
                    }
                }
            }
		}

        private void LoadAnaphoraFile(string name)
        { 
            // The file is optional; without it lunaAnaphoras stays null until Update creates one.
            string filename = name + "_anaphoras.xml";
            if (File.Exists(filename))
            {
                lunaAnaphoras = new LunaFileAnaphoras(filename);
                foreach (KeyValuePair<int, List<int>> kv in lunaAnaphoras.Anaphoras)
                {
                    // Anaphora numbers are one greater than concept Ids: entry 3 with target 5
                    // links concept Id 2 to concept Id 4. A number with no matching concept throws
                    // KeyNotFoundException, which also happens when no attvalue file was loaded.
                    AnnotationUse src = attValue_to_annotationUse[kv.Key - 1];
                    foreach (int tgt in kv.Value)
                        document.AddAnnotationUseLink(src, attValue_to_annotationUse[tgt - 1]);
                }
            }
        }

        /// <summary>
        /// Returns true when there are no frame sets, or when every frame and every element is
        /// found in the static frame schema; problems go to a log file instead of being thrown.
        /// </summary>
        public bool ValidateFrames()
        {
            StringBuilder sb_log = new StringBuilder();
            int resultCount = 0;
            if (lunaFrames != null)
            {
                foreach (KeyValuePair<int, LunaFrameSet> kFrame in lunaFrames.Sets)
                {
                    // A frame missing from the schema is logged as a whole, and its elements are
                    // not checked.
                    if (LibLuna.Files.LunaFileFramesSchema.Frames.ContainsKey(kFrame.Value.Frame))
                    {
                        List<string> schFrame = LibLuna.Files.LunaFileFramesSchema.Frames[kFrame.Value.Frame];

                        foreach (LunaFrameSetElement fe in kFrame.Value.Elements)
                        {
                            if (!schFrame.Contains(fe.Value))
                            {

                                // Positions are written 1-based, so From 0 appears as from=1.
                                sb_log.AppendLine(String.Format("Element={0}, fe={1}, from={2}, to={3}, concept_id={4}",
                                    fe.Value, fe.Fe, fe.From + 1, fe.To + 1, fe.ConceptId));
                                resultCount++;
                            }
                        }
                    }
                    else
                    {
                        sb_log.AppendLine(String.Format("Frame={0}, id={1}, subset={2}, from={3}, to={4}, head={5}",
                            kFrame.Value.Frame, kFrame.Value.Id, kFrame.Value.Subset, kFrame.Value.From + 1, kFrame.Value.To + 1, kFrame.Value.Head));
                        resultCount++;
                    }
                }
                // The log sits beside the words file, such as "C:\d\rec_words.xml.log".
                String log_file = filename + ".log";
                if (resultCount > 0)
                {
                    try
                    {
                        // A failed write is ignored, so validation still returns false without a
                        // log.
                        File.WriteAllText(log_file, sb_log.ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (File.Exists(log_file))
                    File.Delete(log_file);
                    

                return resultCount == 0;
            }

            // A project with no frames file counts as valid and leaves any existing log untouched.
            return true;

        }

		/// <summary>
		/// Właściwość zawiera dokument podstawowy. 
		/// </summary>
		public LunaDocument Document
		{
			get
			{
				return document;
			}
		}

		/// <summary>
		/// Właściwość zawiera nazwę pliku projektu podstawynwgo.
		/// </summary>
		public string Filename
		{
			get
			{
				return filename;
			}
		}
		
		/// <summary>
		/// Właściwość zawiera struktury danych reprezentujące plik Luna Turn w pamięci.
		/// </summary>
		public LunaFileTurns Turns
		{
			get
			{
				// Always set once the constructor finishes, because the turns file is required.
				return lunaTurns;
			}
		}
		
		/// <summary>
		/// Właściwość zawiera struktury danych reprezentujące plik Luna Chunk w pamięci.
		/// </summary>
		public LunaFileChunks Chunks
		{
			get
			{
				// Null when no _chunks.xml file was found next to the words file.
				return lunaChunks;
			}
		}
		
		/// <summary>
		/// Właściwość zawiera struktury danych reprezentujące plik Luna Concept w pamięci.
		/// </summary>
		public LunaFileConcepts Concepts
		{
			get
			{
				// Null when no _attvalue.xml file was found next to the words file.
				return lunaConcepts;
			}
		}
		
		/// <summary>
		/// Właściwość zawiera struktury danych reprezentujące plik Luna FrameSets w pamięci.
		/// </summary>
		public LunaFileFrameSets FrameSets
		{
			get
			{
				// Null when no _frames.xml file was found next to the words file.
				return lunaFrames;
			}
		}
		
		/// <summary>
		/// Właściwość zawiera struktury danych reprezentujące plik Luna Words w pamięci.
		/// </summary>
		public LunaFileWords Words
		{
			get
			{
				// Always set once the constructor finishes; InsertWords inserts tokens through
				// this object.
				return lunaWords;
			}
		}
	}
}
