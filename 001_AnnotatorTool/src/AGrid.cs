/*
 * Holds an annotated text as a flat token list plus sentences, variants, variant rows and
 * annotation uses, and lays it out as wrapped display rows on a WinForms panel. LoadDocument
 * builds sentences, tokens, uses and links in that order; CreateTheGrid then splits the tokens
 * into rows and UpdateSizes gives rows and tokens their coordinates and sets the panel height.
 * Paint renders the visible rows to an off-screen bitmap and overlays selection and hover, while
 * the Hit methods map mouse points back to grid elements. The editing methods insert, delete and
 * merge words, shifting token Ids and annotation ranges, and keep the directed links between
 * annotation uses in agAnnotationUseLinks. Selection changes go through the Selected property,
 * which raises an event, re-renders and updates the status indicator.
 */
namespace AnnotatorTool {

    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    using System.Linq;
    using System.Collections.Generic;

    using TaggerLib.Readers;
    using LibManufakturzysta.Struct;

    using Manufakturzysta;

    public class AGrid {
        public Panel panel = null;
        /// <summary>
        /// Every token of the document in reading order; annotation From values and the token index
        /// arguments of the editing methods are positions in this list.
        /// </summary>
        public List<AGridToken> agTokens = null;
        public List<AGridSentence> agSentences = null;

        /// <summary>
        /// Directed links from a source annotation use to its targets; linking the same pair twice
        /// stores the target twice, and DeleteAnnotationLink drops a key once its list becomes
        /// empty.
        /// </summary>
        public Dictionary<AGridAnnUse, List<AGridAnnUse>> agAnnotationUseLinks = null;
        public global::AnnotatorTool.AnnotatorStatus.AnnotatorStatus annotatorStatus = null;

        /// <summary>
        /// Display rows built by CreateTheGrid; Paint and the Hit methods walk them in list order.
        /// </summary>
        public List<DGridRow> dgRows = null;
        public Padding cellPadding;
        private Bitmap bitmap = null;

        public bool IsLoaded = false;

        public delegate void SelectedAnnotationChangedDelegate(AnnotationUse oldSelection, AnnotationUse newSelection);

        /// <summary>
        /// Raised by the Selected setter with the annotation uses behind the old and new selection,
        /// either of which may be null.
        /// </summary>
        private SelectedAnnotationChangedDelegate SelectedAnnotationChangedEvent = null;
        public event SelectedAnnotationChangedDelegate SelectedAnnotationChanged {
            add { SelectedAnnotationChangedEvent += value; }
            remove { SelectedAnnotationChangedEvent -= value; }
        }

        public delegate void AnnotationsLoadedDelegate();
        /// <summary>
        /// Raised by LoadSchemaAnnotation after the global annotation type list has been reloaded.
        /// </summary>
        private AnnotationsLoadedDelegate AnnotationsLoadedEvent = null;
        public event AnnotationsLoadedDelegate AnnotationsLoaded {
            add { AnnotationsLoadedEvent += value; }
            remove { AnnotationsLoadedEvent -= value; }
        }


        /// <summary>
        /// When set, CreateTheGrid starts a new row after the last token of each sentence.
        /// </summary>
        public bool visualNewLineAfterEachSentence = false;

        public bool visualHoverAnnotationTokens = true;
        public bool visualHoverAllAnnotationOfTheSameType = false;

        public bool optionMultipleVariants = true;

        public Brush visualRowEvenColor = Brushes.WhiteSmoke;
        public Brush visualRowOddColor = Brushes.WhiteSmoke;
        public Brush visualRowBackground = Brushes.White;

        public Brush TokenNormalBrush = Brushes.White;
        public Pen TokenNormalPen = Pens.White;
        public Brush TokenHoverBrush = Brushes.Transparent;
        public Pen TokenHoverPen = Pens.SteelBlue;
        public Brush TokenSelectedBrush = Brushes.PeachPuff;
        public Pen TokenSelectedPen = Pens.LightGray;

        public Brush AnnotationHoverBrush = Brushes.Transparent;
        public Pen AnnotationHoverPen = Pens.SteelBlue;

        public Pen AnnotationNormalPen = Pens.White;
        public Brush AnnotationSelectedBrush = Brushes.PeachPuff;
        public Pen AnnotationSelectedPen = null;

        public Font AnnotationFont = null;
        public Brush AnnotationInactiveBrush = Brushes.LightGray;
        public Pen AnnotationInactivePen = Pens.Transparent;
        public Brush AnnotationInactiveFontBrush = Brushes.DarkGray;
        public Brush AnnotationActiveFontBrush = Brushes.Black;
        public Brush AnnotationInactiveBackground = null;

        public Brush VariantSelectedBrush = Brushes.Transparent;
        public Pen VariantSelectedPen = Pens.White;
        public Brush VariantUnselectedBrush = new SolidBrush(Color.FromArgb(70,Color.DarkGray));
        public Pen VariantUnselectedPen = Pens.Transparent;
        public Pen VariantSelectorPen = Pens.White;
        public Brush VariantActiveSelectorBrush = Brushes.White;
        public Brush VariantInactiveSelectoBrush = Brushes.White;

        /// <summary>
        /// Vertical gap that UpdateSizes adds below each row.
        /// </summary>
        public float visualRowMargin = 10f;
        /// <summary>
        /// Horizontal gap at the start of a row and after each sentence's last token, used by both
        /// CreateTheGrid and UpdateSizes.
        /// </summary>
        public float sentenceMargin = 10f;
        /// <summary>
        /// Added to every row's height in CreateTheGrid, on top of the text height and cell
        /// padding.
        /// </summary>
        public float TokenRowIdHeight = 10f;
        public float visualAnnotationHeight = 14f;
        public float BottomMarginTokensRow = 1f;

        /// <summary>
        /// Extra pixels that UpdateSizes adds to the panel height below the last row.
        /// </summary>
        public float spaceAfterLastRow = 0f;

        #region SELECTION
        /// <summary>
        /// Assigning this property drives the selection event, the redraws and the status
        /// indicator; writing _selected directly does none of these.
        /// </summary>
        public SGridBase Selected {
            get {
                return _selected;
            }
            set {
                // Only selections that resolve to a single annotation use are reported: an
                // SGridAnnUse directly, or an SGridAnnUseSeq whose sgAnnUseSeq holds exactly one
                // element, through its sgAnnUseFrom; any other selection reports null.
                if(SelectedAnnotationChangedEvent != null) {
                    AnnotationUse oldSelection = null;
                    AnnotationUse newSelection = null;
                    if(_selected != null) {
                        if(_selected is SGridAnnUse)
                            oldSelection = ((SGridAnnUse)_selected).agAnnUse.annuse;
                        else
                            if(_selected is SGridAnnUseSeq && ((SGridAnnUseSeq)_selected).sgAnnUseSeq.Count == 1)
                            oldSelection = ((SGridAnnUseSeq)_selected).sgAnnUseFrom.agAnnUse.annuse;
                    }
                    if(value != null) {
                        if(value is SGridAnnUse)
                            newSelection = ((SGridAnnUse)value).agAnnUse.annuse;
                        else
                            if(value is SGridAnnUseSeq && ((SGridAnnUseSeq)value).sgAnnUseSeq.Count == 1)
                            newSelection = ((SGridAnnUseSeq)value).sgAnnUseFrom.agAnnUse.annuse;
                    }

                    // The event is skipped when neither side maps to an annotation use, for
                    // example when one token selection replaces another.
                    if(oldSelection != null || newSelection != null)
                        SelectedAnnotationChangedEvent(oldSelection,newSelection);
                    // _selected is switched before each Render call, so each redraw runs with the
                    // field already holding the new selection.
                    SGridBase grid;
                    if(_selected != null && value != null) {
                        if(!_selected.Equals(value)) {
                            grid = (SGridBase)_selected;
                            _selected = value;
                            grid.Render();
                            _selected.Render();
                        }
                    }

                    else
                        if(value != null) {
                        _selected = value;
                        _selected.Render();
                    } else
                            if(_selected != null) {
                        grid = (SGridBase)_selected;
                        _selected = null;
                        grid.Render();
                    }


                }
                
                // The field is assigned here as well, so it changes even when nobody subscribes to
                // the event; redrawing happens only in the branch above.
                _selected = value;

                // Selection status is shown when nothing is selected, Manipulation status
                // otherwise.
                if(annotatorStatus != null) {
                    if(_selected == null)
                        annotatorStatus.SetStatus(global::AnnotatorTool.AnnotatorStatus.AnnotatorStatuses.Selection);
                    else
                        annotatorStatus.SetStatus(global::AnnotatorTool.AnnotatorStatus.AnnotatorStatuses.Manipulation);
                }

            }
        }
        private SGridBase _selected = null;

        /// <summary>
        /// Drawn after the selection by PaintSelections.
        /// </summary>
        public SGridBase Hover = null;
        public SGridTokens DraggedTokens = null;
        public SGridAnnUse DraggedAnnUse = null;

        public SGridTokens quickSelect = null;
        public SGridAnnUse quickAnnSelect = null;

        public SGridVariant lastSelectedVariant = null;
        public SGridAnnUse lastFrameHeadSelected = null;

        #endregion

        /// <summary>
        /// The initial annotation row height is the measured height of sample text in the 7-point
        /// annotation font plus 2 pixels; CreateTheGrid later replaces it with a rounded
        /// measurement in the panel font.
        /// </summary>
        public AGrid(Panel panel) {
            this.panel = panel;
            agTokens = new List<AGridToken>();
            agSentences = new List<AGridSentence>();
            agAnnotationUseLinks = new Dictionary<AGridAnnUse, List<AGridAnnUse>>();
            cellPadding = new Padding(1,1,1,1);
            dgRows = new List<DGridRow>();
            AnnotationFont = new Font("Microsoft Sans Serif",7f,FontStyle.Regular);
            visualAnnotationHeight = panel.CreateGraphics().MeasureString("pl",AnnotationFont).Height + 2f;
        }

        /// <summary>
        /// Reads the file as UTF-8 and pulls sentences from the sentencer until it returns null,
        /// then returns true; on any exception the reader is closed and agSentences is set to null
        /// before the exception is rethrown.
        /// </summary>
        public bool LoadTaggedFile(string taggedFileName) {
            StreamReader sr = null;
            try {
                sr = new StreamReader(taggedFileName,Encoding.UTF8);
                var reader = new TaggedTextReader(sr);
                var sentencer = new TaggerLib.Sentencer(reader);

                TaggerLib.Sentence sntTg = sentencer.GetSentence();

                while(sntTg != null) {
                    sntTg = sentencer.GetSentence();
                }
                
                
                sr.Close();
                
                
            }
            catch(Exception e) {
                if(sr != null) sr.Close();
                agSentences = null;
                throw e;
            }
            return true;
        }

        /// <summary>
        /// Appends to the existing lists rather than replacing them. Sentences and their tokens are
        /// added first because AddAnnotationUse finds a use's sentence through agTokens[From], and
        /// links come last because AddAnnotationUseLink resolves both ends among the uses already
        /// added.
        /// </summary>
        public void LoadDocument(Document document) {
            // adding sentences 
            AGridSentence sentence;
            foreach(LibManufakturzysta.Struct.Sentence snt in document.Sentences) {
                sentence = new AGridSentence(this,snt);
                agSentences.Add(sentence);
                agTokens.AddRange(sentence.agTokens);
            }
            AddAnotationUseList(document.AnnotationUses);
            foreach(KeyValuePair<AnnotationUse,AnnotationUse> pair in document.AnnotationUsesLinks)
                AddAnnotationUseLink(pair.Key,pair.Value);
        }

        /// <summary>
        /// Clears the static annotation type list, then loads each file in array order, so types
        /// from an earlier schema do not survive; it returns true regardless.
        /// </summary>
        public bool LoadSchemaAnnotation(string[] schemaAnnotationsFileNames) {
            Annotation.Annotations.Clear();
            foreach(string schemaAnnotationsFileName in schemaAnnotationsFileNames)
                Annotation.LoadAnnotationsFile(schemaAnnotationsFileName);

            if(AnnotationsLoadedEvent != null)
                AnnotationsLoadedEvent();

            return true;
        }

        /// <summary>
        /// Single-file variant; it passes false as the loader's second argument, unlike the array
        /// overload, which uses the one-argument call.
        /// </summary>
        public bool LoadSchemaAnnotation(string schemaAnnotationsFileName) {
            Annotation.Annotations.Clear();
            Annotation.LoadAnnotationsFile(schemaAnnotationsFileName,false);

            if(AnnotationsLoadedEvent != null)
                AnnotationsLoadedEvent();

            return true;
        }

        public void AddAnnotationType(Annotation annotation) {
            Annotation.Annotations.Add(annotation);
        }

        public void AddAnotationUseList(List<AnnotationUse> annotationUseList) {
            foreach(AnnotationUse annotationUse in annotationUseList)    
                AddAnnotationUse(annotationUse);
        }

        /// <summary>
        /// A use whose From lies outside agTokens is not added and null is returned; UpdateSizes
        /// runs either way to refresh positions.
        /// </summary>
        public AGridAnnUse AddAnnotationUse(AnnotationUse annotationUse) {
            AGridAnnUse agAnnotationUse = null;
            if(annotationUse.From >= 0 && annotationUse.From < agTokens.Count)
                agAnnotationUse = agTokens[annotationUse.From].agSentence.AddAnnotationUse(annotationUse);
            UpdateSizes();
            return agAnnotationUse;
        }
        /// <summary>
        /// Both ends are resolved by scanning every sentence and variant; if either end is not
        /// found nothing is stored and false is returned.
        /// </summary>
        public bool AddAnnotationUseLink(AnnotationUse annUseFrom, AnnotationUse annUseTo) {
            // find annotation uses by values on both ends
            AGridAnnUse agAnnUseFrom = GetGridAnnotationUse(annUseFrom);
            AGridAnnUse agAnnUseTo = GetGridAnnotationUse(annUseTo);
            if(agAnnUseFrom != null && agAnnUseTo != null) {
                if(!agAnnotationUseLinks.ContainsKey(agAnnUseFrom)) {
                    agAnnotationUseLinks.Add(agAnnUseFrom,new List<AGridAnnUse>());
                }
                agAnnotationUseLinks[agAnnUseFrom].Add(agAnnUseTo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The selection is cleared through the Selected setter before writing. Output nests
        /// sentence (with its token count), variant, then the uses of each row in row order, so the
        /// order of uses within a variant follows agVariantRows.
        /// </summary>
        public void SaveAnnotations(string fileName) {
            Selected = null;
            AnnotationFileWriter writer = new AnnotationFileWriter(fileName);
            for(int i = 0; i < agSentences.Count; i++) {
                writer.StartSentence(agSentences[i].agTokens.Count);
                for(int j = 0; j < agSentences[i].agVariants.Count; j++) {
                    writer.StartVariant();
                    for(int k = 0; k < agSentences[i].agVariants[j].agVariantRows.Count; k++) {
                        for(int l = 0; l < agSentences[i].agVariants[j].agVariantRows[k].agAnnUses.Count; l++)
                            writer.WriteAnnotationUse(agSentences[i].agVariants[j].agVariantRows[k].agAnnUses[l].annuse);
                    }
                    writer.EndVariant();
                }
                writer.EndSentence();
            }
            writer.Save();
        }

        public void ClearTheGrid() {
            dgRows.Clear();
        }

        /// <summary>
        /// Greedy line wrapping: cuser is the x cursor, starting at sentenceMargin and growing by
        /// each token's width plus sentenceMargin after a sentence's last token. Example with panel
        /// width 300, margin 10 and three 100-wide tokens in one sentence: cuser goes 10, 110, 210,
        /// and the third token would reach 310 &gt; 300, so it opens a new row.
        /// </summary>
        public void CreateTheGrid() {
            visualAnnotationHeight = (int)Math.Round(panel.CreateGraphics().MeasureString("pd",panel.Font).Height) + 2;
            float panelWidth = panel.Size.Width;
            // Row height is the text height plus top and bottom cell padding, plus
            // TokenRowIdHeight on the next line.
            float rowHeight = panel.CreateGraphics().MeasureString("dg",panel.Font).Height + cellPadding.Top + cellPadding.Bottom;
            rowHeight += this.TokenRowIdHeight;

            float cuser = sentenceMargin;
            ClearTheGrid();
            DGridRow row = new DGridRow(this,rowHeight);
            for(int i = 0; i < agTokens.Count; i++) {
                if((cuser + agTokens[i].width > panelWidth) || (this.visualNewLineAfterEachSentence && i > 0 && agTokens[i - 1].anTokenNextInSentence == null)) {
                    dgRows.Add(row);
                    row = new DGridRow(this,rowHeight);
                    // A wrapped row starts at x 0, or at sentenceMargin when the token at position
                    // Id - 1 in agTokens ends its sentence.
                    cuser = 0;
                    if(agTokens[i].token.Id - 1 > 0 && agTokens[agTokens[i].token.Id - 1].anTokenNextInSentence == null)
                        cuser = sentenceMargin;
                }
                if(!(i - 1 < 0)) {
                    // The row is empty only just after a wrap, so the previous token is the last in
                    // its row and its next-in-row link is cut.
                    if(row.agTokens.Count == 0) agTokens[i - 1].anTokenNextInRow = null;
                    else agTokens[i - 1].anTokenNextInRow = agTokens[i];
                }
                cuser += agTokens[i].width;
                if(agTokens[i].anTokenNextInSentence == null) cuser += sentenceMargin;

                // dgRows.Count is the index this row will receive, because a row is appended only
                // when it wraps or after the loop.
                agTokens[i].dgRowNo = dgRows.Count;
                row.AddToken(agTokens[i]);
            }
            // The last row is appended only if it received tokens, so an empty document yields no
            // rows.
            if(row.agTokens.Count > 0)
                dgRows.Add(row);

            // Sentence row parts are built only after every row exists and every token has its
            // dgRowNo.
            for(int i = 0; i < agSentences.Count; i++) {
                agSentences[i].CreateRowParts();
            }
        }

        /// <summary>
        /// Assigns coordinates from the current dgRows: each row's y is the sum of the earlier row
        /// heights and visualRowMargin, and tokens are placed left to right from sentenceMargin,
        /// with an extra sentenceMargin after each sentence end. Example: rows 30 and 40 high with
        /// margin 10 get y 0 and 40, rowY ends at 90 and the panel becomes 92 plus
        /// spaceAfterLastRow.
        /// </summary>
        public void UpdateSizes() {
            float rowY = 0f;

            for(int i = 0; i < dgRows.Count; i++) {
                float cl = sentenceMargin;

                dgRows[i].y = rowY;
                for(int j = 0; j < dgRows[i].agTokens.Count; j++) {
                    // Widths are recomputed before placing each token, so x positions follow the
                    // token's current contents.
                    dgRows[i].agTokens[j].ResetWidth();
                    dgRows[i].agTokens[j].y = rowY;
                    dgRows[i].agTokens[j].x = cl;
                    cl += dgRows[i].agTokens[j].width;
                    if(dgRows[i].agTokens[j].anTokenNextInSentence == null)
                        cl += sentenceMargin;
                }
                rowY += dgRows[i].Height + this.visualRowMargin;
            }
            panel.Height = (int)rowY + 2 + (int)spaceAfterLastRow;

            // Justification runs only after all positions and the panel height are set.
            for(int i = 0; i < dgRows.Count; i++) {
                dgRows[i].Justify();
            }
        }

        /// <summary>
        /// Renders into a fresh off-screen bitmap, disposing the previous one, then copies it to
        /// the panel and draws selection and hover directly on top. Only rows overlapping the
        /// visible window are rendered; the window runs from the parent's scroll offset over the
        /// parent's height, so the panel's parent must be a UserControl for the casts to succeed.
        /// </summary>
        internal void Paint() {
            if(bitmap != null) bitmap.Dispose();
            bitmap = new Bitmap(panel.Width,panel.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.FillRectangle(Brushes.White,0,0,panel.Width,panel.Height);
            int drawLine = 0;

            int vLimitTop = 0;
            int vLimitBottom = 0;

            vLimitTop = ((UserControl)panel.Parent).VerticalScroll.Value;
            vLimitBottom = vLimitTop + ((UserControl)panel.Parent).Height;
            while(drawLine < dgRows.Count && dgRows[drawLine].Bottom < vLimitTop) drawLine++;
            while(drawLine < dgRows.Count && dgRows[drawLine].Top < vLimitBottom) dgRows[drawLine++].Render(g);
            g.Dispose();

            using(Graphics pg = panel.CreateGraphics()) pg.DrawImage(bitmap,0,0);
            PaintSelections();
        }

        public void PaintSelections() {
            // Selection is drawn before hover, so hover is painted over it where they overlap.
            if(Selected != null)
                Selected.RenderAsSelected();
            if(Hover != null)
                Hover.RenderAsHover();
        }
        /// <summary>
        /// Rows are tried in order and the first non-null hit wins; null means nothing was hit.
        /// HitToken and HitVariant follow the same pattern.
        /// </summary>
        public SGridBase Hit(int x,int y) {
            int i = 0;
            SGridBase tk = null;
            while(i < dgRows.Count && tk == null) {
                tk = dgRows[i].Hit(x,y);
                i++;
            }
            return tk;
        }

        public SGridTokens HitToken(int x,int y) {
            int i = 0;
            SGridTokens tk = null;
            while(i < dgRows.Count && tk == null) {
                tk = dgRows[i].HitToken(x,y);
                i++;
            }
            return tk;
        }

        internal SGridVariant HitVariant(int x,int y) {
            int i = 0;
            SGridVariant vr = null;
            while(i < dgRows.Count && vr == null) {
                vr = dgRows[i].HitVariant(x,y);
                i++;
            }
            return vr;
        }

        /// <summary>
        /// Null when no use matches or when the sentence or variant index is out of range.
        /// </summary>
        public AnnotationUse GetAnnotationUse(int variant,String annotationName,int from,int to) {
            AGridAnnUse agAnnUse = GetGridAnnotationUse(variant,annotationName,from,to);
            if(agAnnUse == null) return null;
            return agAnnUse.annuse;
        }

        /// <summary>
        /// Finds the source key by value equality with a linear scan and returns a new list of its
        /// targets, which is empty when the use has no outgoing links.
        /// </summary>
        public List<AnnotationUse> GetAnnotationUsesLinks(AnnotationUse annUse) {
            AGridAnnUse agAnnUseFrom = null;
            var iterator = agAnnotationUseLinks.Keys.GetEnumerator();
            while(agAnnUseFrom == null && iterator.MoveNext())
                if(iterator.Current.annuse.Equals(annUse)) agAnnUseFrom = iterator.Current;
            List<AnnotationUse> au = new List<AnnotationUse>();
            if(agAnnUseFrom != null) {
                foreach(AGridAnnUse agAnnUseTo in agAnnotationUseLinks[agAnnUseFrom])
                    au.Add(agAnnUseTo.annuse);
            }
            return au;
        }

        /// <summary>
        /// Snapshot of all links keyed by the underlying annotation uses; the dictionary and its
        /// lists are new objects, so changing them leaves agAnnotationUseLinks untouched.
        /// </summary>
        public Dictionary<AnnotationUse,List<AnnotationUse>> GetAnnotationUsesLinks() {
            Dictionary<AnnotationUse,List<AnnotationUse>> dict = new Dictionary<AnnotationUse,List<AnnotationUse>>();
            foreach(KeyValuePair<AGridAnnUse,List<AGridAnnUse>> pair in agAnnotationUseLinks) {
                List<AnnotationUse> annUseList = new List<AnnotationUse>();
                foreach(AGridAnnUse aGridAnnUse in pair.Value)
                    annUseList.Add(aGridAnnUse.annuse);
                dict.Add(pair.Key.annuse,annUseList);
            }
            return dict;
        }

        /// <summary>
        /// Reverse lookup that returns each source linking to annUse, once per source even if that
        /// source lists the target several times.
        /// </summary>
        public List<AnnotationUse> GetAnnotationUsesLinksTo(AnnotationUse annUse) {
            List<AnnotationUse> au = new List<AnnotationUse>();

            foreach(KeyValuePair<AGridAnnUse,List<AGridAnnUse>> pair in agAnnotationUseLinks) {
                AGridAnnUse agAnnUseTo = null;
                var iterator = pair.Value.GetEnumerator();
                while(agAnnUseTo == null && iterator.MoveNext())
                    if(iterator.Current.annuse.Equals(annUse)) agAnnUseTo = iterator.Current;
                if(agAnnUseTo != null) au.Add(pair.Key.annuse);
            }
            return au;
        }

        /// <summary>
        /// The sentence is found from the From token, and variant is an index within that
        /// sentence's variants.
        /// </summary>
        public AGridAnnUse GetGridAnnotationUse(int variant,String annotationName,int from,int to) {
            
            int sentence = GetSentenceIndex(from);
            
            if(sentence > -1 && sentence < agSentences.Count)
                if(variant > -1 && variant < agSentences[sentence].agVariants.Count)
                    return agSentences[sentence].agVariants[variant].GetGridAnnotationUse(annotationName,from,to);

            return null;
        }

        /// <summary>
        /// Searches every variant of every sentence in order and returns the first match.
        /// </summary>
        public AGridAnnUse GetGridAnnotationUse(AnnotationUse anuse) {
            for(int i = 0; i < agSentences.Count; i++) {
                for(int j = 0; j < agSentences[i].agVariants.Count; j++) {
                    AGridAnnUse agAnnUse = agSentences[i].agVariants[j].GetGridAnnotationUse(anuse);
                    if(agAnnUse != null) return agAnnUse;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the sentences, summing token counts until tokenIndex falls inside the current
        /// sentence's span. Example: with sentences of 3 and 4 tokens, index 5 skips [0,3) and
        /// lands in [3,7), giving 1; index 7, or any negative index, gives -1.
        /// </summary>
        public int GetSentenceIndex(int tokenIndex) {
            var sentenceIndex = 0;
            var startOfCurrent = 0;
            while(sentenceIndex < agSentences.Count && !(tokenIndex >= startOfCurrent && tokenIndex < startOfCurrent + agSentences[sentenceIndex].agTokens.Count))
                startOfCurrent += agSentences[sentenceIndex++].agTokens.Count;

            if(sentenceIndex < agSentences.Count)
                return sentenceIndex;

            return -1;
        }

        /// <summary>
        /// Only the sentence holding the From token is searched; the result is false when From lies
        /// outside every sentence or that sentence reports no deletion.
        /// </summary>
        public bool DeleteAnnotationUse(AnnotationUse annuse) {
            var sentence = GetSentenceIndex(annuse.From);
            if(sentence > -1 && sentence < agSentences.Count) {

                var rt = agSentences[sentence].DeleteAnnotationUse(annuse);
                return rt;
            }
            return false;
        }

        /// <summary>
        /// Each use is removed from its own row directly, which can leave rows empty;
        /// RemoveEmptyRows handles that separately. Outgoing links are removed and their target
        /// uses are deleted too, while incoming links are removed but their source uses are kept.
        /// Always returns true.
        /// </summary>
        public bool DeleteAnnotationUseList(List<AGridAnnUse> agAnnUse_list) {
            foreach(AGridAnnUse ext in agAnnUse_list) {
                ext.agVariantRow.agAnnUses.Remove(ext);

                // The link lists are fresh copies, so deleting links inside the loops does not
                // change the collection being enumerated.
                var links = GetAnnotationUsesLinks(ext.annuse);
                foreach(var r in links) {
                    DeleteAnnotationLink(ext.annuse, r);
                    DeleteAnnotationUse(r);
                }

                var linksTo = GetAnnotationUsesLinksTo(ext.annuse);
                foreach(var r in linksTo) {
                    DeleteAnnotationLink(r, ext.annuse);
                }
            }

            return true;
        }
        
        /// <summary>
        /// Removes one occurrence of the target. When that empties the source's list, the key
        /// itself is removed, so keys never map to empty lists. Returns false when either end is
        /// not linked.
        /// </summary>
        public bool DeleteAnnotationLink(AnnotationUse annUseFrom,AnnotationUse annUseTo) {
            AGridAnnUse agAnnUseFrom = null;
            var iterator = agAnnotationUseLinks.Keys.GetEnumerator();
            while(agAnnUseFrom == null && iterator.MoveNext())
                if(iterator.Current.annuse.Equals(annUseFrom)) agAnnUseFrom = iterator.Current;
            if(agAnnUseFrom != null) {
                var iterator2 = agAnnotationUseLinks[agAnnUseFrom].GetEnumerator();
                AGridAnnUse agAnnUseTo = null;
                while(agAnnUseTo == null && iterator2.MoveNext())
                    if(iterator2.Current.annuse.Equals(annUseTo)) agAnnUseTo = iterator2.Current;
                if(agAnnUseTo != null) {
                    agAnnotationUseLinks[agAnnUseFrom].Remove(agAnnUseTo);
                    if(agAnnotationUseLinks[agAnnUseFrom].Count == 0)
                        agAnnotationUseLinks.Remove(agAnnUseFrom);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cleans up after a use has been removed: its row is dropped from the variant when the row
        /// holds no uses, then the variant is dropped from its sentence when it has no rows left.
        /// ause.agVariantRow still points at the removed row, which is how the variant is reached.
        /// </summary>
        public void RemoveEmptyRows(AGridAnnUse ause) {
            if(ause.agVariantRow.agAnnUses.Count == 0)
                ause.agVariantRow.agVariant.agVariantRows.Remove(ause.agVariantRow);
            if(ause.agVariantRow.agVariant.agVariantRows.Count == 0)
                ause.agVariantRow.agVariant.agSentence.agVariants.Remove(ause.agVariantRow.agVariant);
        }

        #region VISUAL MANIPULATION
        /// <summary>
        /// index is a position in agTokens. With newSentence set, the words form a new sentence
        /// placed before or after the whole sentence holding index, starting at its first token's
        /// Id or just past its last token; otherwise they go at index or index + 1 inside that
        /// sentence. Example: for a sentence with Ids 5 to 8 and before set to false, the position
        /// is 9.
        /// </summary>
        public void InsertWords(List<string> words,int index,bool before,bool newSentence) {
            AGridSentence oldAgSentence = agTokens[index].agSentence;
            AGridSentence newAgSentence = null;
            AGridToken oldAgToken = agTokens[index];
            int newLocalTokenId = index;
            if(newSentence) {
                newLocalTokenId = oldAgSentence.agTokens[0].token.Id;
                if(!before) {
                    newLocalTokenId += oldAgSentence.agTokens.Count;
                }
                newAgSentence = new AGridSentence(this,new Sentence());
            } else {
                if(!before) {
                    newLocalTokenId++;
                }
                newAgSentence = oldAgSentence;
            }

            List<AGridToken> newAgTokens = new List<AGridToken>();
            // New tokens are chained only through anTokenNextInRow; CreateTheGrid resets that link
            // for every token when it rebuilds the rows.
            for(int i = 0; i < words.Count; i++) {
                AGridToken newAgToken = new AGridToken(new Token(newLocalTokenId + i,words[i]),newAgSentence);
                newAgTokens.Add(newAgToken);
                if(i > 0) {
                    newAgTokens[i - 1].anTokenNextInRow = newAgToken;
                }
            }
            // Ids from the insertion point on are raised by the number of words before the insert;
            // inserting 2 words at 3 moves the token with Id 3 to Id 5.
            for(int i = newLocalTokenId; i < agTokens.Count; i++) {
                agTokens[i].token.Id += words.Count;
            }
            agTokens.InsertRange(newLocalTokenId,newAgTokens);
            if(newSentence) {
                int agSentenceIndex = agSentences.IndexOf(oldAgSentence) + (before ? 0 : 1);
                agSentences.Insert(agSentenceIndex,newAgSentence);
                newAgSentence.agTokens.AddRange(newAgTokens);
            } else {
                int agTokenIndex = oldAgSentence.agTokens.IndexOf(oldAgToken) + (before ? 0 : 1);
                oldAgSentence.agTokens.InsertRange(agTokenIndex,newAgTokens);
            }
            // Every annotation range in every sentence is adjusted, because From and To are
            // positions in the flat token list; rows and positions are not recomputed here.
            foreach(AGridSentence agSentence in agSentences) {
                foreach(AGridVariant agVariant in agSentence.agVariants) {
                    foreach(AGridVariantRow agVariantRow in agVariant.agVariantRows) {
                        foreach(AGridAnnUse agAnnUse in agVariantRow.agAnnUses) {
                            agAnnUse.annuse.UpdateRangeOnWordsInsertion(newLocalTokenId,newAgTokens.Count);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes tokens start_index to end_index inclusive. Each token is first taken out of its
        /// sentence, and a sentence left without tokens is removed as well.
        /// </summary>
        public void DeleteWords(int start_index,int end_index) {
            for(int i = start_index; i <= end_index; i++) {
                AGridSentence agSentence = agTokens[i].agSentence;
                agSentence.agTokens.Remove(agTokens[i]);
                if(agSentence.agTokens.Count == 0 && agSentences.Contains(agSentence))
                    agSentences.Remove(agSentence);
            }
            // Later Ids then drop by the number removed; deleting 2 to 4 subtracts 3.
            agTokens.RemoveRange(start_index,end_index - start_index + 1);

            for(int i = start_index; i < agTokens.Count; i++) {
                agTokens[i].token.Id -= end_index - start_index + 1;
            }

            // Uses lying wholly inside the deleted span are collected and deleted after the loops,
            // since removing them during enumeration would change the row lists being walked;
            // every other use has its range adjusted.
            List<AGridAnnUse> ause_to_delete = new List<AGridAnnUse>();
            foreach(AGridSentence agSentence in agSentences) {
                foreach(AGridVariant agVariant in agSentence.agVariants) {
                    foreach(AGridVariantRow agVariantRow in agVariant.agVariantRows) {
                        foreach(AGridAnnUse agAnnUse in agVariantRow.agAnnUses) {
                            if(agAnnUse.annuse.From >= start_index && agAnnUse.annuse.To <= end_index) {
                                ause_to_delete.Add(agAnnUse);
                            } else {
                                agAnnUse.annuse.UpdateRangeOnWordsDeletion(start_index,end_index);
                            }
                        }
                    }
                }
            }

            if(ause_to_delete.Count > 0) {
                DeleteAnnotationUseList(ause_to_delete);
            }

            // Clearing goes through the Selected setter, so subscribers and the status indicator
            // are updated.
            Selected = null;
        }

        /// <summary>
        /// Joins the texts of tokens start_index to end_index inclusive, with no separator, into
        /// the first token, which keeps its place; when more than one token is merged, it takes
        /// token.Object from the second token. Example: merging 3 to 5 removes two tokens and
        /// lowers every later Id by 2.
        /// </summary>
        public void MergeWords(int start_index,int end_index) {
            string merged_words = "";
            for(int i = start_index; i <= end_index; i++)
                merged_words += agTokens[i].token.Text;
            agTokens[start_index].Text = merged_words;
            
            if(end_index > start_index){
                agTokens[start_index].token.Object = agTokens[start_index + 1].token.Object;
            }

            for(int i = start_index + 1; i <= end_index; i++) {
                AGridSentence agSentence = agTokens[i].agSentence;
                agSentence.agTokens.Remove(agTokens[i]);
                if(agSentence.agTokens.Count == 0 && agSentences.Contains(agSentence))
                    agSentences.Remove(agSentence);
            }
            agTokens.RemoveRange(start_index + 1,end_index - start_index);
            for(int i = start_index + 1; i < agTokens.Count; i++) {
                agTokens[i].token.Id -= end_index - start_index;
            }
            // Annotation ranges are adjusted for the merge, then the surviving token's sentence
            // reorders its annotations.
            foreach(AGridSentence agSentence in agSentences) {
                foreach(AGridVariant agVariant in agSentence.agVariants) {
                    foreach(AGridVariantRow agVariantRow in agVariant.agVariantRows) {
                        foreach(AGridAnnUse agAnnUse in agVariantRow.agAnnUses) {
                            agAnnUse.annuse.UpdateRangeOnWordsMerge(start_index,end_index);
                        }
                    }
                }
            }
            agTokens[start_index].agSentence.ReorderAnnotations();
        }
        #endregion

        #region EXPORT
        /// <summary>
        /// Builds export sentences from each sentence's current token list and its Object, in
        /// agSentences order.
        /// </summary>
        public List<LibManufakturzysta.Struct.Sentence> GetSentences() {
            List<LibManufakturzysta.Struct.Sentence> lst = new List<LibManufakturzysta.Struct.Sentence>();
            foreach(AGridSentence agSentence in agSentences) {
                List<LibManufakturzysta.Struct.Token> agTokens = new List<LibManufakturzysta.Struct.Token>();
                foreach(AGridToken agToken in agSentence.agTokens) {
                    agTokens.Add(agToken.token);
                }
                lst.Add(new LibManufakturzysta.Struct.Sentence(agTokens,agSentence.Object));
            }
            return lst;
        }
        #endregion
    }
}
