/*
 * Loads a tagged text into one cell per token, wraps the cells into rows that fit the control's
 * width, and stacks each annotation use in lanes under the rows it spans. The user can select
 * tokens, add, move, resize and delete annotation uses with the mouse and keys, and save the
 * result. StartAnnotation sets the order of loading and layout, and Resize repeats the two layout
 * passes. The token cells and the current selection and hover live on AnnotationGrid, not on this
 * control. Each annotation use is stored on the cell of its From token, and
 * ConstructAnnotationGrid must run again after any use is added, removed or moved. MouseDown
 * starts a drag or a quick add, MouseMove redraws the preview, and MouseUp commits it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TaggerLib;
using TaggerLib.Readers;
using System.IO;
using System.Text;
using Manufakturzysta;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Xml;

namespace Testas
{
    public partial class AnnotatorsTool : UserControl
    {
        /// <summary>
        /// Raised from the Selected setter with the chosen AnnotationUse, or with null when the
        /// selection is cleared; choosing a token range does not raise it.
        /// </summary>
        public delegate void AnnotationUseChangeDelegate(AnnotationUse annotationUse);
        public event AnnotationUseChangeDelegate AnnotationUseChange;

        /// <summary>
        /// Two pixels on every side by default. BuildCellsArray adds the left and right padding to
        /// each word's measured width and copies the padding into each cell, so changing it later
        /// only reaches cells built afterwards.
        /// </summary>
        Padding _cellPadding = new Padding(2);
        public Padding CellPadding
        {
            get { return _cellPadding; }
            set { _cellPadding = value; }
        }

        /// <summary>
        /// Rebuilt by ConstructTheGrid in top-to-bottom order; hit testing and painting walk it
        /// from the start and stop at the first row that matches.
        /// </summary>
        List<AnnotationGridRow> rows = new List<AnnotationGridRow>();
        /// <summary>
        /// SelectionStart and SelectionEnd read these: with last null both report -1, and with
        /// lastEnd null the end equals the start.
        /// </summary>
        AnnotationGridCell last = null;
        AnnotationGridCell lastEnd = null;

        /// <summary>
        /// Index token-a od ktorej ma zaczac sie zaznaczanie
        /// </summary>
        public int SelectionStart { get { return last == null ? -1 : last.index; } }
    
        /// <summary>
        /// Index token-a na ktorym ma zakonczyc sie zaznaczanie
        /// </summary>
        public int SelectionEnd { get { return last == null ? -1 : lastEnd == null ? last.index : lastEnd.index; } }
    
        int lastTop = -1;
    
        /// <summary>
        /// Mirrored from KeyDown and KeyUp. Ctrl and Alt pick the drag mode and let annotation
        /// lanes be hovered, and Shift lets a click extend a token selection.
        /// </summary>
        bool Shift = false;
        bool Ctrl = false;
        bool Alt = false;
    
        int gridTotalHight = 0;

        /// <summary>
        /// Sentences in file order, filled by LoadTaggedFile and walked by AddSentenceAnnotations
        /// and SaveAnnotations.
        /// </summary>
        List<Sentence> sentences = new List<Sentence>();


        /// <summary>
        /// Both the getter and the setter go through AnnotationGrid.selected. The event only fires
        /// for null or for a selection whose Type is "annotation", and for the latter the value is
        /// cast to AnnotationGridSelectionAnnUse.
        /// </summary>
        private AnnotationGridSelection Selected
        {
            set
            {
                AnnotationGrid.selected = value;
                if (value == null || value.Type == "annotation")
                {
                    if (AnnotationUseChange != null)
                        AnnotationUseChange(value == null ? null : ((AnnotationGridSelectionAnnUse)value).cell.annUse.annotationUse);

                }
            }
            get { return AnnotationGrid.selected; }
        }

        /// <summary>
        /// Unlike Selected, changing the hover raises no event.
        /// </summary>
        private AnnotationGridSelection Hover
        {
            set { AnnotationGrid.hover = value; }
            get { return AnnotationGrid.hover; }
        }


        /// <summary>
        /// Set together by MouseDown on an annotation part and cleared together by MouseUp.
        /// dragSelection is the token range being previewed, and dragAnnotation is the part that
        /// was grabbed.
        /// </summary>
        AnnotationGridSelectionTokens dragSelection = null;
        AnnotationGridSelectionAnnUse dragAnnotation = null;

        /// <summary>
        /// A left press on a token starts quicAddSelection, and the release adds a use of
        /// quicAddAnnotation over it. StartAnnotation sets quicAddAnnotation to the first loaded
        /// annotation; with none loaded, quick add stays off.
        /// </summary>
        AnnotationGridSelectionTokens quicAddSelection = null;
        Manufakturzysta.Annotation quicAddAnnotation = null;

        public AnnotatorsTool()
        {
            InitializeComponent();
            
            // Reduce flickering
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // The font is stored on AnnotationGrid rather than on this instance, so the control
            // constructed last sets it for every control.
            AnnotationGrid.AnnotationFont = panelGrid.Font;
        }

        /// <summary>
        /// The background is not erased here; panelGrid_Paint fills each visible row with white
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e){}

        /// <summary>
        /// Inicjalizuje jak zaczac rozmietscic tekst i co konkretnie sie ma pokazac po czym otwiera plik z anotacjami. 
        /// </summary>
        /// <param name="taggedFileName"></param>
        /// <param name="schemaAnnotationsFileNames"></param>
        public void StartAnnotation(string taggedFileName, string annotationFileName, string[] schemaAnnotationsFileNames)
        {
            // The order matters. Token cells must exist before sentence and file annotations are
            // stored on them, and schemas must be loaded before names in the file are looked up.
            // The menu is built from the schemas, and rows must be laid out before annotation
            // lanes are placed under them.
            this.LoadTaggedFile(taggedFileName);
            this.LoadSchemaAnnotation(schemaAnnotationsFileNames);
            
            this.AddSentenceAnnotations();
            // A missing annotation file is not an error; only the sentence spans are shown then.
            if (File.Exists(annotationFileName)) this.LoadAnnotations(annotationFileName);
            
            this.CreateAnnotationsContextMenu();
            this.ConstructTheGrid();
            this.ConstructAnnotationGrid();

            if(Annotation.Annotations.Count > 0) quicAddAnnotation = Annotation.Annotations[0];
        }

        /// <summary>
        /// Reads every sentence, keeps all tokens in reading order and builds one cell per token.
        /// It returns true or rethrows after closing the stream.
        /// </summary>
        bool LoadTaggedFile(string taggedFileName)
        {
            StreamReader st = null;
            try
            {
                TaggerLib.Readers.Reader.nr = 0;
                st = new StreamReader(taggedFileName, Encoding.UTF8);
                TaggedTextReader ttr = new TaggedTextReader(st);
                Sentencer s = new Sentencer(ttr);

                List<Token> tokList = new List<Token>();
                List<Sentence> senList = new List<Sentence>();
                //Przegladanie wszystkich tokenów
                Sentence sen = s.GetSentence();
                while (sen != null)
                {
                    // Cell indexes are positions in this combined list. AddSentenceAnnotations and
                    // SaveAnnotations index cells by Token.Nr, so each Nr must equal its token's
                    // position here.
                    tokList.AddRange(sen.ToArray());
                    senList.Add(sen);
                    sen = s.GetSentence();
                }

                st.Close();

                AnnotationGrid.tokens = BuildCellsArray(tokList.ToArray());
                sentences = senList;
            }
            catch (Exception e)
            {
                // The stream is closed before the exception goes on to the caller.
                if (st != null) st.Close();
                throw e;
            }

            return true;
        }

        bool LoadSchemaAnnotation(string[] schemaAnnotationsFileNames)
        {
            // Earlier schemas are dropped first, then each file is loaded in the order given, so
            // the annotations build up across all files.
            Annotation.Clear();
            foreach (string name in schemaAnnotationsFileNames)
                Annotation.LoadAnnotationsFile(name);

            return true;
        }

        /// <summary>
        /// Builds one top-level item per schema, ordered by the SortedList on its name. Each holds
        /// group submenus in the order the groups first appear, and leaf items named after the
        /// annotations.
        /// </summary>
        public void CreateAnnotationsContextMenu()
        {
            menuAnnotations.Items.Clear();

            SortedList<string, ToolStripMenuItem>  sl = new SortedList<string, ToolStripMenuItem>();
            SortedList<string, ToolStripMenuItem> sl2 = new SortedList<string, ToolStripMenuItem>();

            foreach (Annotation an in Annotation.Annotations)
            {
                ToolStripMenuItem tsmi = null;

                if (sl.ContainsKey(an.Schema)) tsmi = sl[an.Schema];
                else
                {
                    tsmi = new ToolStripMenuItem(an.Schema);
                    // Leaves sit on schema and group items, not on menuAnnotations itself, so the
                    // click handler is attached to every schema and group item; the handler
                    // ignores clicks on items that have their own drop-downs.
                    tsmi.DropDownItemClicked += menuAnnotations_ItemClicked;
                    sl.Add(an.Schema, tsmi);
                }

                if(an.Group != null && an.Group != ""){
                    // The key joins schema and group, so a group name used in two schemas gets two
                    // separate submenus.
                    string key = an.Schema + "::" + an.Group;
                    ToolStripMenuItem tsmi2 = null;
                    if (sl2.ContainsKey(key)) tsmi2 = sl2[key];
                    else
                    {
                        tsmi2 = new ToolStripMenuItem(an.Group);
                        tsmi2.DropDownItemClicked += menuAnnotations_ItemClicked;
                        sl2.Add(key, tsmi2);
                        tsmi.DropDownItems.Add(tsmi2);
                    }

                    tsmi2.DropDownItems.Add(an.Name);
                }
                else tsmi.DropDownItems.Add(an.Name);
            }

            foreach (KeyValuePair<string, ToolStripMenuItem> kvp in sl) menuAnnotations.Items.Add( kvp.Value );
            
        }

        /// <summary>
        /// Adds one sentence-wide use per non-empty sentence, from its first token's Nr to its
        /// last, stored on the first token's cell like every other use.
        /// </summary>
        public void AddSentenceAnnotations()
        {
            for (int i = 0; i < sentences.Count; i++ )
            {
                Token[] tokArray = sentences[i].ToArray();
                if (tokArray.Length > 0)
                {
                    int from = tokArray[0].Nr;
                    int to = tokArray[tokArray.Length - 1].Nr;

                    AnnotationUse au = new AnnotationUse(Annotation.SentenceAnnotation, from, to);
                    AnnotationGrid.tokens[from].AddAnnotationUse( au );
                }
            }
        }

        /// <summary>
        /// Uses are stored only on their From cell, so walking each sentence's cells writes each
        /// use once, inside the sentence that holds its From token.
        /// </summary>
        public void SaveAnnotations(string fileName)
        {
            AnnotationFileWriter aout = new AnnotationFileWriter(fileName);

            for (int i = 0; i < sentences.Count; i++)
            {
                aout.StartSentence(sentences[i].Rozmiar);
                
                Token[] tokArray = sentences[i].ToArray();
                for (int j = 0; j < tokArray.Length; j++)
                {
                    AnnotationGridAnnUse[] annUseArray = AnnotationGrid.tokens[tokArray[j].Nr].annUses.ToArray();
                    for (int k = 0; k < annUseArray.Length; k++) aout.WriteAnnotationUse(annUseArray[k].annotationUse);
                }
                aout.EndSentence();
            }

            aout.Save();
        }

        public void LoadAnnotations(string fileName)
        {
            // Reads each Sentence element and its AnnotationUse children. A missing from or to
            // attribute makes int.Parse throw.
            XmlReader reader = XmlReader.Create(fileName);
            if(reader.ReadToDescendant("Sentence")){
                do{
                    if(reader.ReadToDescendant("AnnotationUse")){
                        do{
                            int from = int.Parse(reader.GetAttribute("from"));
                            int to = int.Parse(reader.GetAttribute("to"));
                            string name = reader.GetAttribute("name");

                            // Uses named Snt are skipped because AddSentenceAnnotations has
                            // already created sentence spans; the drag and delete handlers also
                            // leave Snt uses alone.
                            if (name != "Snt")
                            {
                                Annotation annotaton = Annotation.GetAnnotationByName(name);
                                AnnotationUse annuse = new AnnotationUse(annotaton, from, to);
                                AnnotationGrid.tokens[from].AddAnnotationUse(annuse);
                            }
                        
                        }while(reader.ReadToNextSibling("AnnotationUse"));
                    }
                }while(reader.ReadToNextSibling("Sentence"));
            }
            
            reader.Close();
        }

        /// <summary>
        /// Finds the row by y, then either a token cell by x if the point is in the row's token
        /// strip, or an annotation lane by y and then a part by x. All tests are strict, so a point
        /// exactly on a border yields null.
        /// </summary>
        AnnotationGridSelection getCellFromCoordinates(int x, int y)
        {
            int i = 0;
            while (i < rows.Count && !(rows[i].y < y && y < rows[i].Bottom)) i++;
            if (i < rows.Count)
            {
                if (rows[i].TokensRowTop < y && y < rows[i].TokensRowBottom)
                {
                    AnnotationGridCell cell = rows[i].firstCell;
                    while (cell != null && !(cell.x < x && x < cell.x + cell.width)) cell = cell.nextInRow;
                    if (cell != null)
                    {
                        return new AnnotationGridSelectionTokens( cell ); 
                    }
                }
                else
                {
                    int j = 0;
                    while (j < rows[i].annotationRows.Count && !(rows[i].annotationRows[j].Top < y && y < rows[i].annotationRows[j].Bottom)) j++;
                    if (j < rows[i].annotationRows.Count)
                    {
                        int k = 0;
                        while (k < rows[i].annotationRows[j].annotationsParts.Count && !(rows[i].annotationRows[j].annotationsParts[k].x < x && x < rows[i].annotationRows[j].annotationsParts[k].Right)) k++;
                        if (k < rows[i].annotationRows[j].annotationsParts.Count) return new AnnotationGridSelectionAnnUse(rows[i].annotationRows[j].annotationsParts[k]);
                    }
                }
            }
            
            return null;
        }
        /// <summary>
        /// Unlike getCellFromCoordinates, the token test reaches from TokensRowTop down to the
        /// row's Bottom. A pointer over the lanes under a token therefore still resolves to that
        /// token, which keeps drags working while the pointer crosses annotations.
        /// </summary>
        AnnotationGridSelectionTokens getTokenCellFromCoordinates(int x, int y)
        {
            int i = 0;
            while (i < rows.Count && !(rows[i].y < y && y < rows[i].Bottom)) i++;
            if (i < rows.Count)
            {
                if (rows[i].TokensRowTop < y && y < rows[i].Bottom)
                {
                    AnnotationGridCell cell = rows[i].firstCell;
                    while (cell != null && !(cell.x < x && x < cell.x + cell.width)) cell = cell.nextInRow;
                    if (cell != null)
                    {
                        return new AnnotationGridSelectionTokens(cell); 
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Konstruuje cala sekwencje dlugosci kazdego tokenu i okreslenie do ktorej linii nalezy.
        /// </summary>
        void ConstructTheGrid()
        {
            Graphics g = panelGrid.CreateGraphics();
            // One height for all rows: the measured height of a sample string plus the top and
            // bottom padding.
            float rowHeight = g.MeasureString("dg", this.Font).Height + CellPadding.Top + CellPadding.Bottom;

            float yInterline = 5;

            float locationX = 0;
            float locationY = 0;
            // Wrap width is 20 pixels less than the control's width.
            float maxX = this.Width - 20 ;
            int nrRow = 0;

            AnnotationGridCell previousCell = null;

            rows.Clear();
            AnnotationGridCell[] cells = AnnotationGrid.tokens;
            if (cells != null)
            {
                //Liczy wszystkie x-y dla kazdej komorki i przyporzadkowuje je do wierszy
                AnnotationGridRow newRow = new AnnotationGridRow(0);
                newRow.tokensRowHeight = rowHeight;
                newRow.panel = this.panelGrid;

                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].ResetSize();
                    float wordWidth = cells[i].width;
                    // Wraps when the word would pass maxX. With maxX 280 and three words 100 wide,
                    // the third starts at 200, 200 + 100 > 280, so it opens a new row at y =
                    // rowHeight + 5.
                    if (locationX + wordWidth > maxX)
                    {
                        locationX = 0;
                        locationY += rowHeight + yInterline;
                        
                        // Ends the finished row's nextInRow chain so that row walks stop at its
                        // last cell.
                        if(previousCell != null) previousCell.nextInRow = null;
                        
                        //Przyporzadkowanie poprzedniej linii do listy list wiersza
                        rows.Add(newRow);
                        newRow = new AnnotationGridRow(locationY);
                        newRow.tokensRowHeight = rowHeight;
                        newRow.panel = this.panelGrid;

                        nrRow++;
                    }
                    // An x of 0 marks the first cell of a row; later cells are linked through
                    // nextInRow from the previous one.
                    if (locationX == 0)
                    {
                        newRow.firstCell = cells[i];
                        previousCell = cells[i];
                    }
                    else
                    {
                        previousCell.nextInRow = cells[i];
                        previousCell = cells[i];
                    }

                    cells[i].x = locationX;
                    // This y is provisional: ConstructAnnotationGrid recomputes each row's y from
                    // the row above once the lanes are placed, so this method must be followed by
                    // it.
                    cells[i].row = newRow;
                    locationX += wordWidth;
                }

                // With rowHeight 17 and the last row at y 44 this gives 44 + 17 + 2 = 63.
                gridTotalHight = (int)locationY + (int)rowHeight + 2;
                // The last row is only added if it holds at least one cell.
                if(newRow != null && newRow.firstCell != null) rows.Add(newRow);
                for (int i = 0; i < rows.Count; i++) rows[i].Justify();
            }
        }
        
        /// <summary>
        /// Gives each token a cell whose width is the word's measured width plus the left and right
        /// padding, with index i equal to its position. The cells are chained through nextInArray
        /// in order.
        /// </summary>
        AnnotationGridCell[] BuildCellsArray(Token[] tokens)
        {
            Graphics g = panelGrid.CreateGraphics();
            float rowHeight = g.MeasureString("dg", this.Font).Height + CellPadding.Top + CellPadding.Bottom;

            List<AnnotationGridCell> CellsList = new List<AnnotationGridCell>();
            for( int i = 0; i < tokens.Length; i++ )
            {
                String word = tokens[i].Orth;
                float wordWidth = g.MeasureString(word, this.Font).Width + CellPadding.Left + CellPadding.Right;

                AnnotationGridCell cell = new AnnotationGridCell(i, 0, wordWidth, rowHeight);
                cell.nextInArray = null; //set next from next
                cell.token = tokens[i];
                cell.padding = this.CellPadding;
                CellsList.Add(cell);
            }
            for (int i = 1; i < CellsList.Count; i++) CellsList[i-1].nextInArray = CellsList[i];

            return CellsList.ToArray();
        }
    
        /// <summary>
        /// Rozmieszcza annotacje na panelu przechowując litery w tablicy addytnów
        /// </summary>
        void ConstructAnnotationGrid()
        {
            // Runs in three steps: clear the lanes, cut every use into per-row parts grouped by
            // annotation priority, then place each row's parts into lanes and shift the rows down.
            int i = 0;

            for (i = 0; i < rows.Count; i++) rows[i].annotationRows.Clear();
            List<SortedDictionary<int, List<AnnotationGridAnnUsePart>>> prioritesByRows = new List<SortedDictionary<int, List<AnnotationGridAnnUsePart>>>();

            for (i = 0; i < rows.Count; i++)                                                                                //Utworzenie indexáw przechowujących anotacje dla ka¿dego wiersza - rozrzucenie anotacji na ich wiersze
            {
                SortedDictionary<int, List<AnnotationGridAnnUsePart>> sdlist = new SortedDictionary<int, List<AnnotationGridAnnUsePart>>();
                prioritesByRows.Add(sdlist);
            }
            i = 0;

            for (i = 0; i < rows.Count; i++)
            {
                AnnotationGridRow row = rows[i];
                
                for (AnnotationGridCell cell = row.firstCell; cell != null; cell = cell.nextInRow)                    
                {
                    for (int a = 0; a < cell.annUses.Count; a++)                                                           
                    {
                        // Parts from the last layout are dropped so that the use ends up holding
                        // only the parts built here.
                        cell.annUses[a].AnnUsePartClear();
                        float height = panelGrid.CreateGraphics().MeasureString(cell.annUses[a].annotationUse.Annotation.Name, this.Font).Height + CellPadding.Top + CellPadding.Bottom;

                        AnnotationGridCell lookCell = cell;
                        int currentFrom = lookCell.index;
                        int layerFrom = lookCell.index;
                        int currentRow = i;
                        float curWidth = cell.x;

                        // Splits one use into one part per row it crosses. The inner loop sums
                        // cell widths along the row until To or the row's end, then the walk jumps
                        // to the next row's first token. Example: a use on tokens 3 to 7 with row
                        // i ending at token 5 gives a part for 3 to 5 starting at token 3's x, and
                        // a part for 6 to 7 at x 0 in row i + 1.
                        while (lookCell != null && lookCell.index <= cell.annUses[a].annotationUse.To && lookCell.index < AnnotationGrid.tokens.Length)
                        {      
                            float length = 0;
                            while(lookCell != null && lookCell.index <= cell.annUses[a].annotationUse.To)
                            {
                                length += lookCell.width;
                                lookCell = lookCell.nextInRow;
                                currentFrom++; 
                            }
                            AnnotationGridAnnUsePart apart = new AnnotationGridAnnUsePart(curWidth, length, height);
                            apart.leftTokenIndex = layerFrom;
                            apart.rightTokenIndex = currentFrom - 1;
                            cell.annUses[a].AddAnnUsePart(apart);
                            apart.annUse = cell.annUses[a];

                            // Parts are grouped by row and then by Annotation.Priority. The
                            // SortedDictionary returns the smallest priority first, so those parts
                            // get the highest lanes.
                            SortedDictionary<int, List<AnnotationGridAnnUsePart>> sdlist = prioritesByRows[currentRow];
                            if(!sdlist.ContainsKey(cell.annUses[a].annotationUse.Annotation.Priority)) sdlist.Add(cell.annUses[a].annotationUse.Annotation.Priority, new List<AnnotationGridAnnUsePart>());
                            sdlist[cell.annUses[a].annotationUse.Annotation.Priority].Add(apart);
                            currentRow++;

                            //Liczenie odległości annotacji
                            curWidth = 0;
                            if (currentFrom <= cell.annUses[a].annotationUse.To)
                            {
                            lookCell = AnnotationGrid.tokens[currentFrom];
                            layerFrom = currentFrom;
                            }
                        }
                    }
                }
            }

            //Ustalanie miejsca na celli o indexach pod wszystkimi annotacjami wychodzącymi za nie
            //Ustalanie indexów kolejnego wiersza (od 2 iteracji)
            for (i = 0; i < rows.Count; i++)
            {
                // Row i - 1 has all its lanes by now, so its Height, which this new top depends
                // on, already includes them.
                if (i > 0) rows[i].y = rows[i - 1].y + rows[i - 1].Height;
                
                foreach (KeyValuePair<int, List<AnnotationGridAnnUsePart>> kvp in prioritesByRows[i])
                {
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        AnnotationGridAnnUsePart apart = kvp.Value[j];
                        int k = 0;
                        //Dla wszych annotacji szukamy wierszy w obecnej lini z wolnymi miejscami
                        while (k < rows[i].annotationRows.Count && !rows[i].annotationRows[k].Fit(apart)) k++;
                        
                        if (k < rows[i].annotationRows.Count)   //Jesli taki sie znajdzie to dodajemy annotacje
                        {
                            rows[i].annotationRows[k].annotationsParts.Add(apart);
                            apart.row = rows[i].annotationRows[k];
                        }
                        else                                    //Jesli nie tworzymy go i dodajemy annotacje                                                             
                        {                                   
                            int z = rows[i].annotationRows.Count-1;
                            // A new lane goes under the lowest lane, or directly under the row
                            // when it has none, and takes the height of its first part.
                            float top = z == -1 ? rows[i].Bottom : rows[i].annotationRows[z].Bottom;   
                            AnnotationGridAnnRow aRow = new AnnotationGridAnnRow(top, apart.height);
                            apart.row = aRow;

                            aRow.row = rows[i];
                            aRow.annotationsParts.Add(apart);

                            rows[i].annotationRows.Add(aRow);
                        }
                    }
                }
            }

            // The panel grows to the bottom of the last row, and the control's AutoScroll scrolls
            // over it; with no rows it shrinks to 0.
            panelGrid.Height = (int)(rows.Count == 0 ? 0 : rows[rows.Count - 1].Bottom);
        }

        /// <summary>
        /// Sums the widths of the cells from `from` to `to` inclusive, with negative bounds raised
        /// to 0. Tokens 2 to 4 add three widths, and an empty token array gives 0.
        /// </summary>
        float MeasureTokensSequenceWidth(int from, int to)
        {
            float width = 0;

            from = from < 0 ? 0 : from > AnnotationGrid.tokens.Length ? AnnotationGrid.tokens.Length - 1 : from;
            to = to < 0 ? 0 : to > AnnotationGrid.tokens.Length ? AnnotationGrid.tokens.Length - 1 : to;

            if (AnnotationGrid.tokens.Length == 0) return width;

            for (int i = from; i <= to; i++) width += AnnotationGrid.tokens[i].width;

            return width;
        }

        /// <summary>
        /// Only changes the cursor during a drag. Ctrl shows the mode that moves the start, Alt the
        /// mode that moves the end, and neither the mode that shifts the whole range, matching the
        /// branches in panelGrid_MouseMove.
        /// </summary>
        private void SetMouseCursor()
        {
            if(dragAnnotation != null)
            {
                if (Ctrl) this.Cursor = Cursors.PanWest;
                else if (Alt) this.Cursor = Cursors.PanEast;
                else this.Cursor = Cursors.SizeWE;
            }
        }

        /// <summary>
        /// Relies on each use being stored on its From cell. The use object itself stays alive, so
        /// MouseUp can give it new bounds and store it again.
        /// </summary>
        private void DeleteAnnotationUse(AnnotationGridAnnUse annuse)
        {
            AnnotationGrid.tokens[annuse.annotationUse.From].annUses.Remove(annuse);
            annuse.AnnUsePartClear();
        }

        private void panelGrid_MouseMove(object sender, MouseEventArgs e)
        {
            AnnotationGridSelectionTokens agsT;

            if (dragAnnotation != null)
            {
                SetMouseCursor();

                agsT = getTokenCellFromCoordinates(e.X, e.Y);
                if(agsT != null && agsT.Type == "tokens")
                {
                    // Ctrl moves only the start token, and never past the current end.
                    if(Ctrl)
                    {
                        int newFromTokenIndex = agsT.anchorToken.index;
                        if (newFromTokenIndex <= dragSelection.lastToken.index && newFromTokenIndex != dragSelection.firstToken.index)
                        {
                            dragSelection.RenderAsUnselected(panelGrid.CreateGraphics());
                            dragSelection.firstToken = AnnotationGrid.tokens[newFromTokenIndex];
                            dragSelection.RenderAsSelected(panelGrid.CreateGraphics());
                        }
                    }else if(Alt)
                    {
                        int newFromTokenIndex = agsT.anchorToken.index;
                        if (newFromTokenIndex >= dragSelection.firstToken.index && newFromTokenIndex != dragSelection.lastToken.index)
                        {
                            dragSelection.RenderAsUnselected(panelGrid.CreateGraphics());
                            dragSelection.lastToken = AnnotationGrid.tokens[newFromTokenIndex];
                            dragSelection.RenderAsSelected(panelGrid.CreateGraphics());
                        }
                    }else
                    {
                        // Moves the whole range by the pointer's step from the anchor. For range 4
                        // to 6 with anchor 5 and the pointer on 7, shift is 2 and the range
                        // becomes 6 to 8 with anchor 7. A move that would leave the token array
                        // changes nothing, and the same shift is tried again on the next move.
                        int shift = agsT.anchorToken.index - dragSelection.anchorToken.index;
                        if (shift != 0)
                        {
                            dragSelection.RenderAsUnselected(panelGrid.CreateGraphics());
                            int newFromTokenIndex = dragSelection.firstToken.index + shift;
                            int newToTokenIndex = dragSelection.lastToken.index + shift;
                            if (newFromTokenIndex >= 0 && newToTokenIndex < AnnotationGrid.tokens.Length)
                            {
                                dragSelection.firstToken = AnnotationGrid.tokens[newFromTokenIndex];
                                dragSelection.lastToken = AnnotationGrid.tokens[newToTokenIndex];
                                dragSelection.anchorToken = AnnotationGrid.tokens[dragSelection.anchorToken.index + shift];
                            }
                            dragSelection.RenderAsSelected(panelGrid.CreateGraphics());
                        }
                    }
                }
            }
            else if (quicAddAnnotation != null && quicAddSelection != null)
            {
                agsT = getTokenCellFromCoordinates(e.X, e.Y);
                if (agsT != null)
                {
                    // Quick add spans from the token where the press started to the token under
                    // the pointer, in either direction, and is drawn as a hover.
                    if (agsT.anchorToken.index < quicAddSelection.anchorToken.index)
                    {
                        if(agsT.anchorToken.index != quicAddSelection.firstToken.index)
                        {
                            quicAddSelection.RenderAsUnselected(panelGrid.CreateGraphics());
                            quicAddSelection.firstToken = AnnotationGrid.tokens[agsT.anchorToken.index];
                            quicAddSelection.lastToken = quicAddSelection.anchorToken;
                            quicAddSelection.RenderAsHover(panelGrid.CreateGraphics());
                        }
                    }
                    else
                    {
                        if (agsT.anchorToken.index != quicAddSelection.lastToken.index)
                        {
                            quicAddSelection.RenderAsUnselected(panelGrid.CreateGraphics());
                            quicAddSelection.firstToken = quicAddSelection.anchorToken;
                            quicAddSelection.lastToken = AnnotationGrid.tokens[agsT.anchorToken.index];
                            quicAddSelection.RenderAsHover(panelGrid.CreateGraphics());
                        }
                    }
                }
            }
            else
            {
                AnnotationGridSelection ags = getCellFromCoordinates(e.X, e.Y);
                // Redraws the item that loses the hover as selected if it lies inside the current
                // selection, so the selection highlight survives. Annotation parts take the hover
                // only while Ctrl is held, tokens always.
                if (ags == null || !ags.Equals(Hover))
                {
                    if (Hover != null)
                    {
                        if (Selected != null && Selected.Contains(Hover)) Hover.RenderAsSelected(panelGrid.CreateGraphics());
                        else Hover.RenderAsUnselected(panelGrid.CreateGraphics());
                        Hover = null;
                    }
                    if (ags != null && ( Ctrl || ags.Type == "tokens" ))
                    {
                        Hover = ags;
                        Hover.RenderAsHover(panelGrid.CreateGraphics());
                    }           
                }
            }
        }

        private void AnnotatorsTool_KeyDown(object sender, KeyEventArgs e)
        {
            Shift = e.Shift;
            Ctrl = e.Control;
            Alt = e.Alt;

            // Delete removes the selected annotation use unless it is a Snt use. Clearing Selected
            // raises AnnotationUseChange with null, and then the lanes are rebuilt and the control
            // repainted.
            if (e.KeyCode == Keys.Delete && Selected != null && Selected.Type == "annotation" && ((AnnotationGridSelectionAnnUse)Selected).cell.annUse.annotationUse.Annotation.Name != "Snt")
            {
                DeleteAnnotationUse(((AnnotationGridSelectionAnnUse)Selected).cell.annUse);
                Selected = null;
                ConstructAnnotationGrid();
                this.Refresh();                
            }

            SetMouseCursor();
        }

        /// <summary>
        /// Keeps the modifier flags and the drag cursor current when a key is released.
        /// </summary>
        private void AnnotatorsTool_KeyUp(object sender, KeyEventArgs e)
        {
            Shift = e.Shift;
            Ctrl = e.Control;
            Alt = e.Alt;
            SetMouseCursor();
        }

        //Ważna metoda zawiera wycinek obrazu który pojawia się na ekranie (podajemy taką ilość wyrysowań jaka przypada na ekran)
        //Pozostałe niewidoczne skomponowanie unikamy
        private void panelGrid_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            if (rows != null)
            {
                int row = 0;
                //Szukanie scrolla powyżej
                int paintTop = 0;
                int paintBottom = 0;
                paintTop = this.VerticalScroll.Value;
                // The visible band runs from the scroll offset down one control height. The first
                // loop skips rows that end above it, and the second stops at the first row that
                // starts below it.
                paintBottom = paintTop + this.Height;
                while (row < rows.Count && rows[row].y + rows[row].Height < paintTop) row++;
                while (row < rows.Count && rows[row].y < paintBottom)
                {
                    g.FillRectangle(Brushes.White, rows[row].RectangleF);    
                    
                    for (int j = 0; j < rows[row].annotationRows.Count; j++) rows[row].annotationRows[j].Render(g);
                    
                    for (AnnotationGridCell cell = rows[row].firstCell; cell != null; cell = cell.nextInRow)
                    {
                        cell.RenderCell(g);
                        // Every use on a cell is drawn as unselected, and the selection is drawn
                        // last on top of it.
                        for (int j = 0; j < cell.annUses.Count; j++) cell.annUses[j].RenderAsUnselected(g);
                    }

                    row++;
                }


                lastTop = this.VerticalScroll.Value;
            }

            if (Selected != null) Selected.RenderAsSelected(g);
        }

        //Metoda sortuje tokeny wzgledem nowych rozmiarów okna
        private void AnnotatorsTool_Resize(object sender, EventArgs e)
        {
            // The wrap width follows the control's width, so both layout passes run again, in this
            // order.
            ConstructTheGrid();
            ConstructAnnotationGrid();
            
            panelGrid.Refresh();
        }
        
        private void panelGrid_MouseClick(object sender, MouseEventArgs e)
        {
             AnnotationGridSelection ags = getCellFromCoordinates(e.X, e.Y);
             // A right click inside the current selection opens the menu and keeps the selection,
             // so the chosen annotation applies to that whole range.
             if (e.Button == MouseButtons.Right && Selected != null && Selected.Contains(ags))
             {
                 menuAnnotations.Show((Control)sender, e.X, e.Y);
             }
             else if( Shift && Selected != null && ags != null && Selected.Type == "tokens" && ags.Type == "tokens" )
             {
                 Selected.RenderAsUnselected(panelGrid.CreateGraphics());
    
                 // Shift-click extends the selection from its anchor to the clicked token. With
                 // anchor 5, a click on 2 gives 2 to 5 and a click on 8 gives 5 to 8.
                 if (((AnnotationGridSelectionTokens)ags).anchorToken.index < ((AnnotationGridSelectionTokens)Selected).firstToken.index)
                 {
                     ((AnnotationGridSelectionTokens)Selected).firstToken = ((AnnotationGridSelectionTokens)ags).firstToken;
                     ((AnnotationGridSelectionTokens)Selected).lastToken = ((AnnotationGridSelectionTokens)Selected).anchorToken;
                 }
                 else
                 {
                     ((AnnotationGridSelectionTokens)Selected).lastToken = ((AnnotationGridSelectionTokens)ags).firstToken;
                     ((AnnotationGridSelectionTokens)Selected).firstToken = ((AnnotationGridSelectionTokens)Selected).anchorToken;
                 }
    
                 Selected.RenderAsSelected(panelGrid.CreateGraphics());
             }        
             else{
                 // Otherwise the old selection is cleared and replaced by whatever is under the
                 // pointer, possibly nothing; a right click then opens the menu for the new
                 // selection.
                 if (Selected != null)
                 {
                     Selected.RenderAsUnselected(panelGrid.CreateGraphics());
                     Selected = null;
                 }
                 if(ags != null)
                 {
                     Selected = ags;
                     Selected.RenderAsSelected(panelGrid.CreateGraphics());
                 }
                 if (e.Button == MouseButtons.Right) menuAnnotations.Show((Control)sender, e.X, e.Y);
             }        
        }

        private void menuAnnotations_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The handler also fires when a group item is clicked inside a schema, so only items
            // without their own drop-downs count as annotations.
            if((e.ClickedItem as ToolStripMenuItem).DropDownItems.Count == 0){  //Czyli jest to annotacja a nie grupa

                // The annotation is looked up by the item's text alone, and the new use covers the
                // selected token range and is stored on its first cell.
                Annotation ann = Annotation.GetAnnotationByName(e.ClickedItem.Text);
            
                if (ann != null && Selected != null && Selected.Type == "tokens")
                {
                    int from = ((AnnotationGridSelectionTokens)Selected).firstToken.index;
                    int to = ((AnnotationGridSelectionTokens)Selected).lastToken.index;
                    AnnotationUse annUse = new AnnotationUse(ann, from, to);
                    AnnotationGrid.tokens[from].AddAnnotationUse(annUse);
            
                    ConstructAnnotationGrid();
                    this.Refresh();
                }
            }
        }
        
        private void panelGrid_MouseDown(object sender, MouseEventArgs e)
        {
            AnnotationGridSelection ags = getCellFromCoordinates(e.X, e.Y);
            if (ags != null)
            {
                if (ags.Type == "annotation" && ((AnnotationGridSelectionAnnUse)ags).cell.annUse.annotationUse.Annotation.Name != "Snt")
                {
                    AnnotationUse annUse = ((AnnotationGridSelectionAnnUse)ags).cell.annUse.annotationUse;
                    // The anchor is the token under the pointer, so the range moves by the pointer's
                    // own steps.
                    AnnotationGridAnnUsePart part = ((AnnotationGridSelectionAnnUse)ags).cell;
                    // Example: for a part on tokens 4 to 6 with cells at x 0, 50 and 100, each 50
                    // wide, a press at x 70 passes token 4, whose right edge 50 is below 70, and
                    // stops at token 5. The grab never goes past the part's right token.
                    int grab = part.leftTokenIndex;
                    while (grab < part.rightTokenIndex && AnnotationGrid.tokens[grab].x + AnnotationGrid.tokens[grab].width < e.X) grab++;
                    // The preview covers the whole use, not just the grabbed part, so a use that
                    // spans rows moves as one.
                    dragSelection = new AnnotationGridSelectionTokens(AnnotationGrid.tokens[annUse.From], AnnotationGrid.tokens[annUse.To], AnnotationGrid.tokens[grab]);
                    dragSelection.RenderAsSelected(panelGrid.CreateGraphics());
                    dragAnnotation = (AnnotationGridSelectionAnnUse)ags;
                    this.Cursor = Cursors.SizeWE;
                }
                else if (ags.Type == "tokens" && quicAddAnnotation != null && e.Button == MouseButtons.Left)
                {
                    quicAddSelection = (AnnotationGridSelectionTokens)ags;
                    quicAddSelection.RenderAsHover(panelGrid.CreateGraphics());
                }
            }
        }
        
        private void panelGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (dragAnnotation != null)
            {
                this.Cursor = Cursors.Arrow;

                AnnotationGridAnnUse annUse = dragAnnotation.cell.annUse;

                int from = dragSelection.firstToken.index;
                int to = dragSelection.lastToken.index;

                // If the bounds changed, the use is taken off its old From cell, given the new
                // bounds and stored on the new From cell. After the lanes are rebuilt, the first
                // new part is selected.
                if (from != annUse.annotationUse.From || to != annUse.annotationUse.To)
                {
                    dragAnnotation = null;
                    dragSelection = null;
                    Hover = null;
            
                    //Delete annotation
                    DeleteAnnotationUse(annUse);
                    annUse.annotationUse.From = from;
                    annUse.annotationUse.To = to;
                    AnnotationGrid.tokens[annUse.annotationUse.From].annUses.Add(annUse);
                    ConstructAnnotationGrid();
                    if (annUse.parts.Count > 0) Selected = new AnnotationGridSelectionAnnUse(annUse.parts[0]);

                    this.Refresh();
                }else
                {
                    // An unchanged range turns the press into a selection of the grabbed part.
                    Selected = dragAnnotation;
                    Selected.RenderAsSelected(panelGrid.CreateGraphics());
                    dragAnnotation = null;
                    dragSelection = null;
                }

            }
            else if(quicAddAnnotation != null && quicAddSelection != null)
            {
                // Adds a use of the quick-add annotation over the range dragged since MouseDown; a
                // press and release without moving adds it over the range the selection started
                // with.
                AnnotationUse annUse = new AnnotationUse(quicAddAnnotation, quicAddSelection.firstToken.index, quicAddSelection.lastToken.index);
                AnnotationGrid.tokens[annUse.From].AddAnnotationUse(annUse);
                quicAddSelection = null;
            
                ConstructAnnotationGrid();
                this.Refresh();
            }

        }
    }
}
