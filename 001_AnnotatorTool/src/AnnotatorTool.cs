/*
 * Hosts an annotation grid (AGrid) on a panel and turns mouse and keyboard input into edits on it.
 * Those edits select token spans, drag, resize and move annotation uses, delete them, link them
 * and change the words themselves. Each annotation edit is built as an AnnotationChangeHistory
 * change, applied through its Redo and handed to host-subscribed events, so the host can keep an
 * undo history. Modifier-key state is cached from key events and read by the mouse handlers. A
 * gesture runs through MouseDown, which arms quickSelect, quickAnnSelect or a drag, then
 * MouseMove, which extends it, then MouseClick and MouseUp, which commit and reset it. Input
 * handlers are attached only by LoadDocument, and the token menu is built by
 * CreateAnnotationsContextMenu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LibAnnotatorTool.Forms;
using LibManufakturzysta.Struct;
using Manufakturzysta;
using Manufakturzysta.Annotations;

namespace AnnotatorTool
{
    /// <summary>
    /// Token ids are used directly as indexes into agrid.agTokens throughout this class, so every
    /// branch relies on the token with id i sitting at agTokens[i]; the many range checks against 0
    /// and agTokens.Count exist to keep those indexes valid.
    /// </summary>
    public class AnnotatorTool : UserControl
    {
        #region Events:

        /// <summary>
        /// Raised through the grid's own SelectedAnnotationChanged, which the constructor and Clear
        /// forward to subscribers of AfterSelectedAnnotationChanged.
        /// </summary>
        public delegate void SelectedAnnotationChanged(AnnotationUse oldSelection, AnnotationUse newSelection);
        public delegate void AnnotationMove(AnnotationChangeHistory.ChangeAnnotationPosition change);
        public delegate void AnnotationResize(AnnotationChangeHistory.ChangeAnnotationSize change);
        public delegate void AnnotationDeleted(AnnotationChangeHistory.ChangeAnnotationDeleted change);
        public delegate void AnnotationAdd(AnnotationChangeHistory.ChangeAnnotationAdded change);
        /// <summary>
        /// Carries reference (link) additions and removals, which have no dedicated event of their
        /// own.
        /// </summary>
        public delegate void DelegateOtherUndoAction(AnnotationChangeHistory.Change change);
        /// <summary>
        /// A true return tells the control that a new frame was created, and it then rebuilds the
        /// annotation menu.
        /// </summary>
        public delegate bool OnAddNewFrame();
        /// <summary>
        /// Receives the frame name; a true return makes the control rebuild the annotation menu so
        /// the new element appears.
        /// </summary>
        public delegate bool OnAddNewFrameElement(string name);

        #region AnnotationMove
        /// <summary>
        /// Each event in this region keeps its subscribers in a private delegate field and guards
        /// add and remove with a lock on the control; code that raises an event reads the field and
        /// tests it for null first, so an event with no subscribers is skipped silently.
        /// </summary>
        private AnnotationMove annotationMoveHandler = null;
        public event AnnotationMove AfterAnnotationMove
        {
            add
            {
                lock (this)
                {
                    annotationMoveHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    annotationMoveHandler -= value;
                }
            }
        }
        #endregion
        #region AnnotationResize
        private AnnotationResize annotationResizeHandler = null;
        public event AnnotationResize AfterAnnotationResize
        {
            add
            {
                lock (this)
                {
                    annotationResizeHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    annotationResizeHandler -= value;
                }
            }
        }
        #endregion
        #region AnnotationDeleted
        private AnnotationDeleted annotationDeletedHandler = null;
        public event AnnotationDeleted AfterAnnotationDelete
        {
            add
            {
                lock (this)
                {
                    annotationDeletedHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    annotationDeletedHandler -= value;
                }
            }
        }
        #endregion
        #region AnnotationAdd
        private AnnotationAdd annotationAddHandler = null;
        public event AnnotationAdd AfterAnnotationAdd
        {
            add
            {
                lock (this)
                {
                    annotationAddHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    annotationAddHandler -= value;
                }
            }
        }
        #endregion
        #region OtherUndoAction
        private DelegateOtherUndoAction otherUndoActionHandler = null;
        public event DelegateOtherUndoAction OnOtherUndoAction
        {
            add
            {
                lock (this)
                {
                    otherUndoActionHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    otherUndoActionHandler -= value;
                }
            }
        }
        #endregion

        private SelectedAnnotationChanged selectedAnnotationChangedHandler = null;
        public event SelectedAnnotationChanged AfterSelectedAnnotationChanged
        {
            add
            {
                lock (this)
                {
                    selectedAnnotationChangedHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    selectedAnnotationChangedHandler -= value;
                }
            }
        }
        /// <summary>
        /// Asked for a new element of an existing frame from the frame-head context menu.
        /// </summary>
        private OnAddNewFrameElement addNewFrameElementHandler = null;
        public event OnAddNewFrameElement OnAddNewFrameElementEvent
        {
            add
            {
                lock (this)
                {
                    addNewFrameElementHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    addNewFrameElementHandler -= value;
                }
            }
        }

        /// <summary>
        /// Asked for a new frame from the "Dodaj nową ramę ..." item that
        /// CreateAnnotationsContextMenu appends to the "[Ramy]" schema menu.
        /// </summary>
        private OnAddNewFrame addNewFrameHandler = null;
        public event OnAddNewFrame OnAddNewFrameEvent
        {
            add
            {
                lock (this)
                {
                    addNewFrameHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    addNewFrameHandler -= value;
                }
            }
        }

        #endregion

        private IContainer components = null;

        /// <summary>
        /// Replaced wholesale by Clear; handlers always read this field, so after Clear they act on
        /// the new grid.
        /// </summary>
        private AGrid agrid = null;

        private Panel panelGrid;
        
        //MAIN MENUS:
        private ContextMenuStrip menuAnnotations;
        /// <summary>
        /// Rebuilt from scratch on every right click over an annotation or variant, so its items
        /// always match the element under the cursor.
        /// </summary>
        private ContextMenuStrip menuVariant;

        private ToolTip tooltip = new ToolTip();
        /// <summary>
        /// Modifier state cached by the key handlers; mouse handlers read these instead of querying
        /// the keyboard, so they reflect the last KeyDown or KeyUp the control received.
        /// </summary>
        private bool Shift = false;
        private bool Ctrl = false;
        private bool Alt = false;

        /// <summary>
        /// Armed by the frame-element drop-down and consumed by the next left click on an
        /// annotation, which creates a use of it linked to lastFrameHeadSelected.
        /// </summary>
        private Annotation quickAddAnnotation = null;

        private AnnotatorToolMode _mode = AnnotatorToolMode.Normal;

        /// <summary>
        /// When false, hovering still highlights elements but no tooltip is shown or cleared.
        /// </summary>
        public bool UseToolTips = true;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting the mode also switches the grid's status display between reference creation and
        /// manipulation, but only when the grid has a status object.
        /// </summary>
        public AnnotatorToolMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;

                if (Grid.annotatorStatus != null)
                {
                    if (_mode == AnnotatorToolMode.ConceptRelationCreation)
                        Grid.annotatorStatus.SetStatus(AnnotatorStatus.AnnotatorStatuses.ReferenceCreation);
                    else
                        Grid.annotatorStatus.SetStatus(AnnotatorStatus.AnnotatorStatuses.Manipulation);
                }
            }
        }

        public AGrid Grid
        {
            get { return agrid; }
        }

        /// <summary>
        /// Flattens the grid into sentence, then variant, then every use of every row of that
        /// variant, in grid order. For two sentences where the first has two variants with three
        /// and one uses and the second has one variant with no uses, the result is [[3 uses, 1
        /// use], [empty]].
        /// </summary>
        public List<List<List<AnnotationUse>>> GetAnnotationUses()
        {
            List<List<List<AnnotationUse>>> annotationUses = new List<List<List<AnnotationUse>>>();
            foreach (AGridSentence sentence in Grid.agSentences)
            {
                List<List<AnnotationUse>> sentenceUses = new List<List<AnnotationUse>>();
                foreach (AGridVariant variant in sentence.agVariants)
                {
                    List<AnnotationUse> variantUses = new List<AnnotationUse>();
                    foreach (AGridVariantRow variantRow in variant.agVariantRows)
                    {
                        foreach (AGridAnnUse agAnnUse in variantRow.agAnnUses)
                            variantUses.Add(agAnnUse.annuse);
                    }
                    sentenceUses.Add(variantUses);
                }
                annotationUses.Add(sentenceUses);
            }
            return annotationUses;
        }

        public Annotation QuickAddAnnotation = null;
        private bool inputHandlersAttached = false;
        /// <summary>
        /// The grid is created on the designer panel right after InitializeComponent, because it
        /// needs panelGrid to exist.
        /// </summary>
        public AnnotatorTool()
        {
            InitializeComponent();
            agrid = new AGrid(panelGrid);
            agrid.SelectedAnnotationChanged += new AGrid.SelectedAnnotationChangedDelegate(action_agrid_SelectedAnnotationChanged);

            // User painting with double buffering keeps the frequent partial re-renders from mouse
            // moves from flickering.
            this.SetStyle(ControlStyles.UserPaint | 
                ControlStyles.SupportsTransparentBackColor | 
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }

        /// <summary>
        /// Builds the grid panel and the two empty context menus and hooks MouseEnter and Resize;
        /// the mouse, key and paint handlers that do real work are attached later by LoadDocument.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.menuAnnotations = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuVariant = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // panelGrid
            // 
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.panelGrid.Location = new System.Drawing.Point(0, 0);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(600, 381);
            this.panelGrid.TabIndex = 0;
            this.panelGrid.MouseEnter += new System.EventHandler(this.action_annotatorTool_MouseEnter);
            // 
            // menuAnnotations
            // 
            this.menuAnnotations.Name = "menuAnnotations";
            this.menuAnnotations.Size = new System.Drawing.Size(61, 4);
            // 
            // menuVariant
            // 
            this.menuVariant.Name = "menuVariant";
            this.menuVariant.Size = new System.Drawing.Size(61, 4);
            // 
            // AnnotatorTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelGrid);
            this.DoubleBuffered = true;
            this.Name = "AnnotatorTool";
            this.Size = new System.Drawing.Size(600, 400);
            this.Resize += new System.EventHandler(this.action_annotatorTool_Resize);
            this.MouseEnter += new System.EventHandler(this.action_annotatorTool_MouseEnter);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Extends the gesture started in MouseDown. A Shift-drag of an annotation reshapes
        /// agrid.DraggedTokens: Ctrl moves its first token, Alt moves its last token, and Shift
        /// alone shifts the whole span. A left-button quick selection stretches the token
        /// selection, a quick annotation selection grows a sequence of uses, and with no gesture
        /// active the method only updates hover highlighting and tooltips.
        /// </summary>
        private void action_panelGrid_MouseMove(object sender, MouseEventArgs e)
        {

            if (agrid.DraggedAnnUse != null && Shift)
            {
                // Refreshed on every move because modifier keys can be pressed or released
                // mid-drag without a key event reaching this control.
                SetMouseCursor();

                SGridTokens hitSGridTokens = agrid.HitToken(e.X, e.Y);
                if (hitSGridTokens != null && hitSGridTokens.Type.Equals("tokens"))
                {
                    // Works on a copy so the current span stays intact for the comparison and the
                    // differential repaint below.
                    SGridTokens afterDragTokens = new SGridTokens(agrid.DraggedTokens.agTokenFirst, agrid.DraggedTokens.agTokenLast, agrid.DraggedTokens.agTokenAnchor);
                    if (Ctrl)
                    {
                        // Ctrl moves only the start; it is accepted when it stays at or before the
                        // last token, actually changes, and lies in the same sentence as the last
                        // token.
                        int afterChangeFirstTokenIndex = hitSGridTokens.agTokenAnchor.token.Id;
                        if (afterChangeFirstTokenIndex <= agrid.DraggedTokens.agTokenLast.token.Id
                            && afterChangeFirstTokenIndex >= 0
                            && afterChangeFirstTokenIndex != agrid.DraggedTokens.agTokenFirst.token.Id
                            && agrid.DraggedTokens.agTokenLast.agSentence == agrid.agTokens[afterChangeFirstTokenIndex].agSentence)
                        {
                            afterDragTokens.agTokenFirst = agrid.agTokens[afterChangeFirstTokenIndex];
                        }
                    }
                    else if (Alt)
                    {
                        // Alt moves only the end, mirroring the Ctrl case: the end may not pass
                        // before the first token and must stay in the first token's sentence.
                        int afterChangeLastTokenIndex = hitSGridTokens.agTokenAnchor.token.Id;
                        if (afterChangeLastTokenIndex >= agrid.DraggedTokens.agTokenFirst.token.Id
                            && afterChangeLastTokenIndex <= agrid.agTokens.Count
                            && afterChangeLastTokenIndex != agrid.DraggedTokens.agTokenLast.token.Id
                            && agrid.DraggedTokens.agTokenFirst.agSentence == agrid.agTokens[afterChangeLastTokenIndex].agSentence)
                        {
                            afterDragTokens.agTokenLast = agrid.agTokens[afterChangeLastTokenIndex];
                        }
                    }
                    else
                    {
                        // The whole span shifts by the distance between the hovered token and the
                        // anchor. For a span 5..7 with anchor 6 and the pointer over token 8, the
                        // difference is 2, giving 7..9 with anchor 8, accepted only if token 9
                        // exists and tokens 7 and 9 share a sentence.
                        int difference = hitSGridTokens.agTokenAnchor.token.Id - agrid.DraggedTokens.agTokenAnchor.token.Id;
                        int afterChangeFirstTokenIndex = agrid.DraggedTokens.agTokenFirst.token.Id + difference;
                        int afterChangeLastTokenIndex = agrid.DraggedTokens.agTokenLast.token.Id + difference;
                        int afterChangeAnchorTokenIndex = agrid.DraggedTokens.agTokenAnchor.token.Id + difference;
                        if (difference != 0
                            && afterChangeLastTokenIndex < agrid.agTokens.Count
                            && afterChangeFirstTokenIndex >= 0
                            && agrid.agTokens[afterChangeFirstTokenIndex].agSentence == agrid.agTokens[afterChangeLastTokenIndex].agSentence)
                        {
                            agrid.DraggedTokens.RenderAsUnselected();
                            if (afterChangeFirstTokenIndex >= 0 && afterChangeLastTokenIndex < agrid.agTokens.Count)
                            {
                                afterDragTokens.agTokenFirst = agrid.agTokens[afterChangeFirstTokenIndex];
                                afterDragTokens.agTokenLast = agrid.agTokens[afterChangeLastTokenIndex];
                                afterDragTokens.agTokenAnchor = agrid.agTokens[afterChangeAnchorTokenIndex];
                            }
                            agrid.DraggedTokens.RenderAsSelected();
                        }
                    }

                    SGridTokens selectedBase = agrid.DraggedTokens;
                    // Nothing is repainted unless the span actually changed.
                    if (!selectedBase.Equals(afterDragTokens))
                    {
                        agrid.DraggedTokens = null;

                        if (selectedBase == null || afterDragTokens == null)
                        {
                            if (selectedBase != null)
                                selectedBase.RenderAsUnselected();
                            afterDragTokens.RenderAsSelected();
                        }
                        else
                        {
                            // Only tokens whose state changes are repainted. Going from 5..7 to
                            // 7..9, the loop walks 5 to 9, selects 8 and 9, unselects 5 and 6, and
                            // leaves 7 untouched.
                            int minDr = Math.Min(afterDragTokens.agTokenFirst.token.Id, selectedBase.agTokenFirst.token.Id);
                            int maxDr = Math.Max(afterDragTokens.agTokenLast.token.Id, selectedBase.agTokenLast.token.Id);
                            for (int i = minDr; i <= maxDr; i++)
                            {
                                if (i >= afterDragTokens.agTokenFirst.token.Id && i <= afterDragTokens.agTokenLast.token.Id &&
                                        (i < selectedBase.agTokenFirst.token.Id || i > selectedBase.agTokenLast.token.Id))
                                {
                                    agrid.agTokens[i].RenderAsSelected(); //toggle
                                }
                                else if ((i < afterDragTokens.agTokenFirst.token.Id || i > afterDragTokens.agTokenLast.token.Id) && (i >= selectedBase.agTokenFirst.token.Id && i <= selectedBase.agTokenLast.token.Id))
                                {
                                    agrid.agTokens[i].RenderAsUnselected(); //toggle
                                }
                            }
                        }

                        // The new span becomes the basis for the next move event and for the
                        // commit in MouseUp.
                        agrid.DraggedTokens = afterDragTokens;

                    }
                }
            }
            else
            {
                // Quick token selection runs from the anchor of the current selection to the token
                // under the pointer, within one sentence only.
                if (agrid.quickSelect != null && e.Button == MouseButtons.Left)
                {
                    SGridBase hitSGrid = agrid.Hit(e.X, e.Y);
                    if (hitSGrid != null && hitSGrid.Type.Equals("tokens")
                        && agrid.Selected != null && agrid.Selected is SGridTokens
                        && ((SGridTokens)hitSGrid).agTokenAnchor.agSentence == ((SGridTokens)agrid.Selected).agTokenAnchor.agSentence)
                    {
                        SGridTokens selectedSGridTokens = (SGridTokens)agrid.Selected;
                        SGridTokens hitSGridTokens = (SGridTokens)hitSGrid;
                        AGridToken first = null;
                        AGridToken last = null;
                        // Orders the two anchors by id so first is never after last; with a
                        // selected anchor of 4 and the pointer on token 2, the span becomes 2..4
                        // with anchor 4.
                        if (selectedSGridTokens.agTokenAnchor.token.Id < hitSGridTokens.agTokenAnchor.token.Id)
                        {
                            first = selectedSGridTokens.agTokenAnchor;
                            last = hitSGridTokens.agTokenAnchor;
                        }
                        else
                        {
                            first = hitSGridTokens.agTokenAnchor;
                            last = selectedSGridTokens.agTokenAnchor;
                        }
                        // A new span is built only when first or last differ from the current
                        // selection, so repeated moves over the same token do no work.
                        if (first != ((SGridTokens)agrid.Selected).agTokenFirst || last != ((SGridTokens)agrid.Selected).agTokenLast)
                        {
                            SGridTokens afterDragTokens = new SGridTokens(first, last, selectedSGridTokens.agTokenAnchor);

                            SGridTokens selectedBase = (SGridTokens)agrid.Selected;
                            agrid.Selected = null;
                            // Same differential repaint as in the drag branch, applied to
                            // agrid.Selected instead of the dragged span.
                            if (selectedBase == null || afterDragTokens == null)
                            {
                                if (selectedBase != null)
                                    selectedBase.RenderAsUnselected();
                                afterDragTokens.RenderAsSelected();
                            }
                            else
                            {
                                int minDr = Math.Min(afterDragTokens.agTokenFirst.token.Id, selectedBase.agTokenFirst.token.Id);
                                int maxDr = Math.Max(afterDragTokens.agTokenLast.token.Id, selectedBase.agTokenLast.token.Id);
                                for (int i = minDr; i <= maxDr; i++)
                                {
                                    if (i >= afterDragTokens.agTokenFirst.token.Id && i <= afterDragTokens.agTokenLast.token.Id &&
                                            (i < selectedBase.agTokenFirst.token.Id || i > selectedBase.agTokenLast.token.Id))
                                    {
                                        agrid.agTokens[i].RenderAsSelected(); //toggle
                                    }
                                    else if ((i < afterDragTokens.agTokenFirst.token.Id || i > afterDragTokens.agTokenLast.token.Id) && (i >= selectedBase.agTokenFirst.token.Id && i <= selectedBase.agTokenLast.token.Id))
                                    {
                                        agrid.agTokens[i].RenderAsUnselected(); //toggle
                                    }
                                }
                            }

                            agrid.Selected = afterDragTokens;
                        }
                    }
                }
                else if (agrid.quickAnnSelect != null && e.Button == MouseButtons.Left)
                {
                    // Extends a sequence from the annotation pressed in MouseDown to the one under
                    // the pointer.
                    SGridBase hitSGrid = agrid.Hit(e.X, e.Y);
                    if (hitSGrid != null && hitSGrid is SGridAnnUse)
                    {
                        SGridAnnUseSeq sgAnnUseSeq = new SGridAnnUseSeq(agrid.quickAnnSelect, (SGridAnnUse)hitSGrid);
                        agrid.Selected = sgAnnUseSeq;
                    }
                }
                else
                {
                    SGridBase hitSGrid = agrid.Hit(e.X, e.Y);
                    // Hover is updated only when the element under the pointer differs from the
                    // current hover.
                    if (hitSGrid == null || agrid.Hover == null || !agrid.Hover.Equals(hitSGrid))
                    {
                        if (agrid.Hover != hitSGrid && UseToolTips)
                        {
                            tooltip.RemoveAll();
                            tooltip.UseFading = false;

                        }
                        if (agrid.Hover != null)
                        {
                            // The old hover element is detached from the grid before it is redrawn
                            // unselected, so its render sees it as neither selected nor hovered.
                            SGridBase deselect = agrid.Hover;
                            agrid.Hover = null;
                            deselect.RenderAsUnselected();
                            deselect.Render();
                        }
                        if (hitSGrid != null)
                        {
                            hitSGrid.RenderAsHover();
                            agrid.Hover = hitSGrid;
                            if(UseToolTips && hitSGrid.GetTooltipText() != null)
                            {
                                // Toggling Active off and on restarts the tooltip so the text for
                                // the newly hovered element shows at once.
                                tooltip.Active = false;
                                tooltip.Active = true;
                                tooltip.InitialDelay = 1;
                                tooltip.Show(hitSGrid.GetTooltipText(), panelGrid, 0);
                            }
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// Dispatches clicks by mode and button. In concept-relation mode a click links an
        /// annotation; selector and add-variant clicks select; right clicks over annotations or
        /// variants open the variant menu. Otherwise the click completes a pending frame-element
        /// add, opens the token menu, extends a token selection with Shift, or replaces the
        /// selection.
        /// </summary>
        private void action_panelGrid_MouseClick(object sender, MouseEventArgs e)
        {
            Graphics gfx = panelGrid.CreateGraphics();

            SGridBase hitSGrid = agrid.Hit(e.X, e.Y);

            SGridVariant hitSGridVariant = agrid.HitVariant(e.X, e.Y);

            // Only attribute-value annotations of the "[Anotacje]" schema can be link targets;
            // clicks elsewhere keep the mode active.
            if (Mode == AnnotatorToolMode.ConceptRelationCreation)
            {
                if (hitSGrid is SGridAnnUse)
                {
                    if (((SGridAnnUse)hitSGrid).agAnnUse.annuse.Annotation.Schema.Equals("[Anotacje]")
                        && ((SGridAnnUse)hitSGrid).agAnnUse.annuse.Annotation.Group.Equals("attvalue"))
                    {
                        // The link runs from the first use of the selected sequence to the clicked
                        // use; the mode returns to Normal even when no sequence was selected.
                        if (agrid.Selected != null && agrid.Selected is SGridAnnUseSeq)
                        {
                            AddAnnotationUseLink(((SGridAnnUseSeq)agrid.Selected).sgAnnUseFrom.agAnnUse.annuse, ((SGridAnnUse)hitSGrid).agAnnUse.annuse);
                            agrid.Selected.Render();
                        }
                        Mode = AnnotatorToolMode.Normal;
                        if (otherUndoActionHandler != null && agrid.Selected is SGridAnnUseSeq)
                        {
                            this.otherUndoActionHandler(new AnnotationChangeHistory.ChangeReferenceAdded(agrid, ((SGridAnnUseSeq)agrid.Selected).sgAnnUseFrom.agAnnUse.annuse, ((SGridAnnUse)hitSGrid).agAnnUse.annuse));
                        }
                    }
                }
            }
            else if (Grid.optionMultipleVariants && (hitSGrid is SGridSelector || hitSGrid is SGridAddVariant) && e.Button == MouseButtons.Left)
            {
                if (agrid.Selected != null)
                    agrid.Selected.RenderAsUnselected();
                agrid.Selected = hitSGrid;

                if (hitSGrid != null)
                    agrid.Selected.RenderAsSelected();
            }
            else if (e.Button == MouseButtons.Right && (hitSGrid != null && !hitSGrid.Type.Equals("tokens") || hitSGridVariant != null))
            {
                menuVariant.Items.Clear();
                // Right-clicking an annotation makes it the selection as a one-element sequence,
                // which the delete and link-removal handlers expect.
                if (hitSGrid is SGridAnnUse)
                    agrid.Selected = new SGridAnnUseSeq((SGridAnnUse)hitSGrid, (SGridAnnUse)hitSGrid);
                if (hitSGrid != null && hitSGrid.Type.Equals("annotation"))
                {
                    AGridAnnUse aGridAnnUse = ((SGridAnnUse)hitSGrid).agAnnUse;
                    // A frame head is a "[Ramy]" annotation with an empty group; its menu lists
                    // that frame's element annotations and ends with a "new element" item tagged
                    // with the head's own annotation, which the drop-down handler tells apart by
                    // its empty group.
                    if (aGridAnnUse.annuse.Annotation.Schema.Equals("[Ramy]") && aGridAnnUse.annuse.Annotation.Group.Equals(""))
                    {
                        ToolStripMenuItem addItem = new ToolStripMenuItem("Dodaj element");
                        addItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(action_addElement_DropDownItemClicked);
                        foreach (Annotation annotation in Annotation.GetAnnotations("[Ramy]", aGridAnnUse.annuse.Annotation.Name))
                        {
                            ToolStripMenuItem item = new ToolStripMenuItem(annotation.Name);
                            item.Tag = annotation;
                            addItem.DropDownItems.Add(item);
                        }
                        addItem.DropDownItems.Add(new ToolStripSeparator());
                        ToolStripMenuItem item1 = new ToolStripMenuItem("Dodaj nowy element...");
                        item1.Tag = aGridAnnUse.annuse.Annotation;
                        addItem.DropDownItems.Add(item1);
                        menuVariant.Items.Add(addItem);
                        menuVariant.Items.Add(new ToolStripSeparator());
                    }
                    else if (aGridAnnUse.annuse.Annotation.Schema.Equals("[Anotacje]") && aGridAnnUse.annuse.Annotation.Group.Equals("attvalue"))
                    {
                        ToolStripMenuItem addReferenceItem = new ToolStripMenuItem("Dodaj powiązanie...");
                        addReferenceItem.Click += new EventHandler(addElement_Click);
                        menuVariant.Items.Add(addReferenceItem);
                        ToolStripMenuItem removeReferenceItems = new ToolStripMenuItem("Usuń powiązanie");
                        foreach (AnnotationUse annUse in Grid.GetAnnotationUsesLinks(aGridAnnUse.annuse))
                        {
                            // Each removal item is labelled with the target's token span and
                            // annotation name and carries the target use in its Tag for
                            // item_Click.
                            ToolStripMenuItem removeReferenceItem = new ToolStripMenuItem("[" + annUse.From + "," + annUse.To + "] " + annUse.Annotation.Name);
                            removeReferenceItem.Tag = annUse;
                            removeReferenceItem.Click += new EventHandler(item_Click);
                            removeReferenceItems.DropDownItems.Add(removeReferenceItem);
                        }
                        removeReferenceItems.Enabled = removeReferenceItems.DropDownItems.Count > 0;
                        menuVariant.Items.Add(removeReferenceItems);
                        menuVariant.Items.Add(new ToolStripSeparator());
                    }
                    ToolStripMenuItem removeannotation = new ToolStripMenuItem("Usuń anotację");
                    removeannotation.Click += new EventHandler(action_removeAnnotation_Click);
                    menuVariant.Items.Add(removeannotation);

                }

                // The hit variant is remembered even when null, so the remove-variant handler only
                // acts on the variant under this last right click.
                if (agrid.optionMultipleVariants)
                {
                    agrid.lastSelectedVariant = hitSGridVariant;
                    if (hitSGridVariant != null)
                    {
                        ToolStripMenuItem removevariant = new ToolStripMenuItem("Usuń wariant");
                        removevariant.Click += new EventHandler(action_removeVariant_Click);
                        menuVariant.Items.Add(removevariant);
                    }
                }

                menuVariant.Show((Control)sender, e.X, e.Y);
            }
            else
            {
                // Windows Forms raises MouseClick before MouseUp, so a quick token selection armed
                // in MouseDown is still set here and is left for MouseMove and MouseUp to finish.
                if (agrid.quickSelect != null && e.Button == MouseButtons.Left)
                {
                    return;
                }
                if (agrid.quickAnnSelect != null && e.Button == MouseButtons.Left)
                {
                    // Completes an add armed from the frame-element drop-down: both the frame head
                    // and the element annotation must have been chosen there.
                    if (agrid.lastFrameHeadSelected != null && quickAddAnnotation != null)
                    {
                        int from = -1;
                        int to = -1;
                        // The new use covers the span of the clicked annotation, or from the start
                        // of the first use to the end of the last use of a sequence; with neither
                        // selected, both stay -1 and nothing is added.
                        if (agrid.Selected is SGridAnnUse)
                        {
                            from = ((SGridAnnUse)agrid.Selected).agAnnUse.annuse.From;
                            to = ((SGridAnnUse)agrid.Selected).agAnnUse.annuse.To;
                        }
                        else if (agrid.Selected is SGridAnnUseSeq)
                        {
                            from = ((SGridAnnUseSeq)agrid.Selected).sgAnnUseFrom.agAnnUse.annuse.From;
                            to = ((SGridAnnUseSeq)agrid.Selected).sgAnnUseTo.agAnnUse.annuse.To;
                        }
                        if (from > -1 && to > -1)
                        {
                            AnnotationUse au = new AnnotationUse(quickAddAnnotation, from, to);

                            AGridAnnUse aGridAnnUse = agrid.AddAnnotationUse(au);

                            aGridAnnUse.Render();
                            // The new element is linked from the frame head, and the add event
                            // carries that head so the history can restore the link too.
                            agrid.AddAnnotationUseLink(agrid.lastFrameHeadSelected.agAnnUse.annuse, au);
                            if (annotationAddHandler != null)
                            {
                                annotationAddHandler(new AnnotationChangeHistory.ChangeAnnotationAdded(Grid, aGridAnnUse.agVariantRow.agVariant.Index, au, agrid.lastFrameHeadSelected.agAnnUse.annuse));
                            }

                            // The pending add is consumed and the selection returns to the frame
                            // head, so a new element needs a fresh pick from the menu.
                            agrid.quickAnnSelect = null;
                            agrid.Selected = agrid.lastFrameHeadSelected;
                            agrid.lastFrameHeadSelected = null;

                        }
                    }
                }
                else if (e.Button == MouseButtons.Right && agrid.Selected != null && agrid.Selected.Contains(hitSGrid))
                {
                    ShowTokenContextMenu(sender, e.X, e.Y);
                }
                else if (Shift && agrid.Selected != null && hitSGrid != null
                    && agrid.Selected.Type.Equals("tokens")
                    && hitSGrid.Type.Equals("tokens"))
                {
                    agrid.Selected.RenderAsUnselected();
                    // Shift-click re-spans the token selection between its anchor and the clicked
                    // token. With the anchor at 5, clicking token 2 gives 2..5 and clicking token
                    // 9 gives 5..9.
                    if (((SGridTokens)hitSGrid).agTokenAnchor.token.Id < ((SGridTokens)agrid.Selected).agTokenFirst.token.Id)
                    {
                        ((SGridTokens)agrid.Selected).agTokenFirst = ((SGridTokens)hitSGrid).agTokenFirst;
                        ((SGridTokens)agrid.Selected).agTokenLast = ((SGridTokens)agrid.Selected).agTokenAnchor;
                    }
                    else
                    {
                        ((SGridTokens)agrid.Selected).agTokenLast = ((SGridTokens)hitSGrid).agTokenFirst;
                        ((SGridTokens)agrid.Selected).agTokenFirst = ((SGridTokens)agrid.Selected).agTokenAnchor;
                    }
                    agrid.Selected.RenderAsSelected();
                }
                else
                {
                    // The previous selection is detached before it is redrawn, so its render does
                    // not treat it as still selected.
                    if (agrid.Selected != null)
                    {
                        SGridBase deselect = agrid.Selected;
                        agrid.Selected = null;
                        deselect.RenderAsUnselected();
                    }

                    agrid.Selected = hitSGrid;
                    if (hitSGrid != null)
                        agrid.Selected.RenderAsSelected();

                    if (e.Button == MouseButtons.Right && agrid.Selected != null && agrid.Selected.Type.Equals("tokens"))
                    {
                        ShowTokenContextMenu(sender, e.X, e.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the link from the first use of the selected sequence to the use stored in the
        /// clicked item's Tag, reports it as a reference deletion, and redraws both ends of the
        /// link.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            if (Grid.Selected != null && Grid.Selected is SGridAnnUseSeq && sender is ToolStripDropDownItem)
            {
                AnnotationUse toDeleted = (AnnotationUse)((ToolStripDropDownItem)sender).Tag;
                AGridAnnUse aGridAnnUseToDeleted = Grid.GetGridAnnotationUse(toDeleted);
                Grid.DeleteAnnotationLink(((SGridAnnUseSeq)Grid.Selected).sgAnnUseFrom.agAnnUse.annuse, toDeleted);
                if (otherUndoActionHandler != null)
                {
                    otherUndoActionHandler(new AnnotationChangeHistory.ChangeReferenceDeleted(agrid, ((SGridAnnUseSeq)Grid.Selected).sgAnnUseFrom.agAnnUse.annuse, toDeleted));
                }
                Grid.Selected.Render();
                if (aGridAnnUseToDeleted != null)
                    aGridAnnUseToDeleted.Render();
            }
        }

        /// <summary>
        /// Only switches the mode; the link itself is made by the next qualifying click in
        /// action_panelGrid_MouseClick.
        /// </summary>
        private void addElement_Click(object sender, EventArgs e)
        {
            Mode = AnnotatorToolMode.ConceptRelationCreation;
        }

        /// <summary>
        /// Indexes 0 to 2 are the insert, merge and delete entries added first by
        /// CreateAnnotationsContextMenu, so that method must have run before this menu is shown.
        /// All three are disabled unless tokens are selected; merge also needs the span to cover
        /// more than one token.
        /// </summary>
        private void ShowTokenContextMenu(object sender, int x, int y)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                menuAnnotations.Items[0].Enabled = true;
                menuAnnotations.Items[1].Enabled = (SGridTokens)agrid.Selected != null && ((SGridTokens)agrid.Selected).agTokenFirst.token != ((SGridTokens)agrid.Selected).agTokenLast.token;
                menuAnnotations.Items[2].Enabled = true;
            }
            else
            {
                menuAnnotations.Items[0].Enabled = false;
                menuAnnotations.Items[1].Enabled = false;
                menuAnnotations.Items[2].Enabled = false;
            }
            menuAnnotations.Show((Control)sender, x, y);
        }

        /// <summary>
        /// A frame-head tag asks the host for a new element of that frame and rebuilds the menu
        /// when the host reports success. Any other tag arms a quick add: the frame head comes from
        /// the selected use or the first use of the selected sequence, and the next left click on
        /// an annotation creates the element over that annotation's span.
        /// </summary>
        private void action_addElement_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Annotation selectedAnnotation = (Annotation)e.ClickedItem.Tag;
            if (agrid.Selected != null && selectedAnnotation != null)
            {
                if (selectedAnnotation.Schema.Equals("[Ramy]") && selectedAnnotation.Group.Equals(""))
                {
                    if (addNewFrameElementHandler != null)
                    {
                        if (addNewFrameElementHandler(selectedAnnotation.Name))
                        {
                            CreateAnnotationsContextMenu();
                        }
                    }
                }
                else
                {
                    if (agrid.Selected is SGridAnnUse)
                        agrid.lastFrameHeadSelected = (SGridAnnUse)agrid.Selected;
                    else if (agrid.Selected is SGridAnnUseSeq)
                    {
                        SGridAnnUseSeq selectedAnnotationSequence = (SGridAnnUseSeq)agrid.Selected;
                        agrid.lastFrameHeadSelected = selectedAnnotationSequence.sgAnnUseFrom;
                    }
                    quickAddAnnotation = selectedAnnotation;
                }
            }
        }

        /// <summary>
        /// Attached to every schema and group menu. A group header click arrives here too but has
        /// children, so only leaf items with no drop-down children create annotations.
        /// </summary>
        private void action_menuAnnotations_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text.Equals("Dodaj nową ramę ..."))
            {
                if (addNewFrameHandler != null && addNewFrameHandler())
                {
                    CreateAnnotationsContextMenu();
                }
            }
            else if ((e.ClickedItem as ToolStripMenuItem).DropDownItems.Count == 0)
            {
                Annotation selectedAnnotation = (Annotation)e.ClickedItem.Tag;
                if (selectedAnnotation != null && agrid.Selected.Type.Equals("tokens"))
                {
                    int first = ((SGridTokens)agrid.Selected).agTokenFirst.token.Id;
                    int last = ((SGridTokens)agrid.Selected).agTokenLast.token.Id;
                    // The new use spans the selected tokens by id, from the first token to the
                    // last inclusive.
                    AnnotationUse annUse = new AnnotationUse(selectedAnnotation, first, last);
                    if (annUse.Annotation.Schema.Equals("[Ramy]") && annUse.Annotation.Group.Equals(""))
                    {
                        // Frames record the lemma of the first selected token as their "head"
                        // attribute, overwriting any existing value, and show it in their tooltip.
                        String head = ((SGridTokens)agrid.Selected).agTokenFirst.token.GetAttribute("lemma");
                        if (!annUse.Attributes.ContainsKey("head"))
                            annUse.Attributes.Add("head", head);
                        else
                            annUse.Attributes["head"] = head;

                        annUse.tooltip = String.Format("Frame:\t{0}\nhead:\t{1}", selectedAnnotation.Name, head);

                    }
                    else if (annUse.Annotation.Group != null && annUse.Annotation.Group.Equals("chunks"))
                    {
                        // NP and VP chunks get a "main" attribute naming a word one-based: a chunk
                        // starting at token id 3 gets "word_4".
                        if (annUse.Annotation.Name.Equals("NP") || annUse.Annotation.Name.Equals("VP"))
                        {
                            Dictionary<Manufakturzysta.Annotations.Attribute, string> attributeValueSelect = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
                            attributeValueSelect.Add(new Manufakturzysta.Annotations.Attribute("main", "string"), "word_" + (first + 1));
                            annUse.AttributeValueSets.Add(attributeValueSelect);
                        }
                    }

                    // The use is added to the sentence of the first token, then selected, laid out
                    // and painted before the host is told which variant received it.
                    AGridAnnUse agridAnnotationUse = agrid.agTokens[first].agSentence.AddAnnotationUse(annUse);
                    agrid.Selected = new SGridAnnUse(agridAnnotationUse);
                    agrid.UpdateSizes();
                    agrid.Paint();
                    if (annotationAddHandler != null)
                    {
                        int annotationVariantIndex = agridAnnotationUse.agVariantRow.agVariant.Index;
                        annotationAddHandler(new AnnotationChangeHistory.ChangeAnnotationAdded(Grid, annotationVariantIndex, annUse));
                    }

                }
            }

        }

        /// <summary>
        /// Caches modifiers first so the Delete and move logic below see the current keys. Delete
        /// removes the selected sequence unless its first use is the "Snt" annotation; every other
        /// key goes to ProcessAnnotationMove, which ignores keys it does not handle.
        /// </summary>
        private void action_annotatorTool_KeyDown(object sender, KeyEventArgs e)
        {
            Shift = e.Shift;
            Ctrl = e.Control;
            Alt = e.Alt;
            SetMouseCursor();

            if (e.KeyCode == Keys.Delete && agrid.Selected != null && agrid.Selected is SGridAnnUseSeq && ((SGridAnnUseSeq)agrid.Selected).sgAnnUseFrom.agAnnUse.annuse.Annotation.Name != "Snt")
            {
                DeleteAnnotationUse((SGridAnnUseSeq)agrid.Selected);
            }
            else
                ProcessAnnotationMove(e.KeyCode);
            SetMouseCursor();
        }

        private void action_annotatorTool_KeyUp(object sender, KeyEventArgs e)
        {
            Shift = e.Shift;
            Ctrl = e.Control;
            Alt = e.Alt;
            SetMouseCursor();
        }

        /// <summary>
        /// Takes focus so the following keys reach this control, then arms a gesture for MouseMove
        /// and MouseUp, but only in Normal mode.
        /// </summary>
        private void action_panelGrid_MouseDown(object sender, MouseEventArgs e)
        {
            this.Focus();
            Graphics gfx = panelGrid.CreateGraphics();

            SGridBase hitSGrid = agrid.Hit(e.X, e.Y);
            if (hitSGrid != null && Mode == AnnotatorToolMode.Normal)
            {
                if (hitSGrid.Type.Equals("annotation") &&
                    ((SGridAnnUse)hitSGrid).agAnnUse.annuse.Annotation.Name != "Snt" && e.Button == MouseButtons.Left)
                {
                    AnnotationUse annuse = ((SGridAnnUse)hitSGrid).agAnnUse.annuse;
                    // The anchor is the pressed token inside the annotation, so a later whole-span
                    // drag moves relative to where the press landed.
                    int currentlyHitTokenIndex = agrid.HitToken(e.X, e.Y).agTokenFirst.token.Id;
                    agrid.DraggedTokens = new SGridTokens(agrid.agTokens[annuse.From], agrid.agTokens[annuse.To], agrid.agTokens[currentlyHitTokenIndex]);
                    agrid.DraggedTokens.RenderAsSelected();

                    // Shift starts a drag or resize of this annotation; without Shift the press
                    // starts a quick annotation sequence selection instead.
                    if (Shift)
                        agrid.DraggedAnnUse = (SGridAnnUse)hitSGrid;
                    else
                        agrid.quickAnnSelect = (SGridAnnUse)hitSGrid;

                    // Either way the pressed annotation becomes a one-element sequence selection,
                    // which Delete and the arrow keys act on.
                    agrid.Selected = new SGridAnnUseSeq((SGridAnnUse)hitSGrid, (SGridAnnUse)hitSGrid);
                }
                else if (hitSGrid.Type.Equals("tokens") && !Shift && e.Button == MouseButtons.Left)
                {
                    // A plain left press on tokens starts a quick selection anchored at the
                    // pressed token.
                    agrid.quickSelect = (SGridTokens)hitSGrid;
                    agrid.Selected = hitSGrid;
                }
            }
            SetMouseCursor();
        }

        /// <summary>
        /// Selection and hover are cleared first so neither keeps pointing into the variant being
        /// removed from its sentence.
        /// </summary>
        private void action_removeVariant_Click(object sender, EventArgs e)
        {
            if (agrid.lastSelectedVariant != null)
            {
                agrid.Selected = null;
                agrid.Hover = null;
                agrid.lastSelectedVariant.agVariant.agSentence.agVariants.Remove(agrid.lastSelectedVariant.agVariant);
                agrid.UpdateSizes();
                agrid.Paint();
            }

        }

        private void action_removeAnnotation_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridAnnUseSeq)
            {
                DeleteAnnotationUse((SGridAnnUseSeq)agrid.Selected);
            }
        }

        private void action_agrid_SelectedAnnotationChanged(AnnotationUse oldSelection, AnnotationUse newSelection)
        {
            if (selectedAnnotationChangedHandler != null)
                selectedAnnotationChangedHandler(oldSelection, newSelection);
        }


        /// <summary>
        /// In the designer the grid is not painted; a placeholder frame and caption are drawn
        /// instead.
        /// </summary>
        private void action_panelGrid_Paint(object sender, PaintEventArgs e)
        {
            if (this.DesignMode)
            {
                e.Graphics.FillRectangle(Brushes.White, 0, 0, panelGrid.Width, panelGrid.Height);
                e.Graphics.DrawRectangle(Pens.Red, 0, 0, panelGrid.Width, panelGrid.Height);
                e.Graphics.DrawString("AnnotatorTool (design mode)", this.Font, Brushes.Red, 5, 5);
            }
            else
            {
                agrid.Paint();
            }
        }

        #region Methods:
        /// <summary>
        /// Rebuilds the token context menu from scratch: the fixed insert, merge and delete entries
        /// first, whose positions ShowTokenContextMenu relies on, then a separator and one submenu
        /// per schema. Schemas are sorted by name through the SortedList; within a schema, group
        /// submenus and ungrouped items keep the order of Annotation.Annotations. Hidden
        /// annotations are left out.
        /// </summary>
        public void CreateAnnotationsContextMenu()
        {
            menuAnnotations.Items.Clear();

            ToolStripMenuItem insert = new ToolStripMenuItem("Wstaw");
            menuAnnotations.Items.Add(insert);

            ToolStripMenuItem insertwordsbefore = new ToolStripMenuItem("słowa przed ...");
            insertwordsbefore.Click += new EventHandler(action_insertWords_Click);
            insert.DropDownItems.Add(insertwordsbefore);

            ToolStripMenuItem insertwordsafter = new ToolStripMenuItem("słowa po ...");
            insertwordsafter.Click += new EventHandler(action_insertWordsAfter_Click);
            insert.DropDownItems.Add(insertwordsafter);

            ToolStripMenuItem insertsentencebefore = new ToolStripMenuItem("zdanie przed ...");
            insertsentencebefore.Click += new EventHandler(action_insertWordsBeforeSentence_Click);
            insert.DropDownItems.Add(insertsentencebefore);

            ToolStripMenuItem insertsentenceafter = new ToolStripMenuItem("zdanie po ...");
            insertsentenceafter.Click += new EventHandler(action_insertWordsAfterSentence_Click);
            insert.DropDownItems.Add(insertsentenceafter);


            ToolStripMenuItem mergewords = new ToolStripMenuItem("Połącz");
            mergewords.Click += new EventHandler(action_mergeWords_Click);
            menuAnnotations.Items.Add(mergewords);


            ToolStripMenuItem delete = new ToolStripMenuItem("Usuń");
            menuAnnotations.Items.Add(delete);

            ToolStripMenuItem deletewordssequence = new ToolStripMenuItem("słowo/a");
            deletewordssequence.Click += new EventHandler(action_deleteWordsSequence_Click);
            delete.DropDownItems.Add(deletewordssequence);

            ToolStripMenuItem deletesentence = new ToolStripMenuItem("zdanie/a");
            deletesentence.Click += new EventHandler(action_deleteSentence_Click);
            delete.DropDownItems.Add(deletesentence);

            menuAnnotations.Items.Add(new ToolStripSeparator());

            SortedList<string, ToolStripMenuItem> schemaMenus = new SortedList<string, ToolStripMenuItem>();
            SortedList<string, ToolStripMenuItem> groupsMenu = new SortedList<string, ToolStripMenuItem>(); ;
            // Group menus are keyed by schema and group together, so the same group name under two
            // schemas yields two separate submenus.
            foreach (Annotation ann in Annotation.Annotations)
            {
                if (ann.Hidden)
                    continue;
                ToolStripMenuItem schemaMenu = null;

                if (schemaMenus.ContainsKey(ann.Schema))
                    schemaMenu = schemaMenus[ann.Schema];
                else
                {
                    schemaMenu = new ToolStripMenuItem(ann.Schema);
                    schemaMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(action_menuAnnotations_ItemClicked);
                    schemaMenus.Add(ann.Schema, schemaMenu);
                }

                if (ann.Group != null && !ann.Group.Equals(""))
                {
                    string groupKey = ann.Schema + "::" + ann.Group;
                    ToolStripMenuItem groupMenu = null;
                    if (groupsMenu.ContainsKey(groupKey))
                        groupMenu = groupsMenu[groupKey];
                    else
                    {
                        groupMenu = new ToolStripMenuItem(ann.Group);
                        // Hovering a group header opens its submenu through category_MouseEnter.
                        groupMenu.MouseEnter += new EventHandler(category_MouseEnter);
                        groupMenu.MouseLeave += new EventHandler(category_MouseLeave);
                        groupMenu.DropDownItemClicked += new ToolStripItemClickedEventHandler(action_menuAnnotations_ItemClicked);
                        groupsMenu.Add(groupKey, groupMenu);
                        schemaMenu.DropDownItems.Add(groupMenu);
                    }
                    ToolStripMenuItem item = new ToolStripMenuItem(ann.Name);
                    item.Tag = ann;
                    groupMenu.DropDownItems.Add(item);
                }
                else
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(ann.Name);
                    item.Tag = ann;
                    schemaMenu.DropDownItems.Add(item);

                }
            }

            foreach (KeyValuePair<string, ToolStripMenuItem> sc in schemaMenus)
            {
                menuAnnotations.Items.Add(sc.Value);
                // Only the "[Ramy]" schema gets the new-frame entry, whose text
                // action_menuAnnotations_ItemClicked matches exactly.
                if (sc.Value.Text.Equals("[Ramy]"))
                {
                    sc.Value.DropDownItems.Add(new ToolStripSeparator());
                    ToolStripMenuItem newframe = new ToolStripMenuItem("Dodaj nową ramę ...");
                    sc.Value.DropDownItems.Add(newframe);
                }

            }
        }

        private void category_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes every sibling submenu under the same parent and then opens the hovered one, so
        /// only one group list is open at a time.
        /// </summary>
        private void category_MouseEnter(object sender, EventArgs e)
        {
            foreach (ToolStripItem item in ((ToolStripMenuItem)((ToolStripMenuItem)sender).OwnerItem).DropDownItems)
                if (item is ToolStripMenuItem) ((ToolStripMenuItem)item).HideDropDown();

            ((ToolStripMenuItem)sender).ShowDropDown();
        }

        /// <summary>
        /// Merging is refused across sentences. After the merge the selection shrinks to the single
        /// token that was first, and the grid is rebuilt because token positions have changed.
        /// </summary>
        private void action_mergeWords_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                if (((SGridTokens)agrid.Selected).agTokenFirst.agSentence != ((SGridTokens)agrid.Selected).agTokenLast.agSentence)
                    MessageBox.Show("Łączone słowa muszą znajdować się w jednym zdaniu", "Łączenie słów", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    int first = ((SGridTokens)agrid.Selected).agTokenFirst.token.Id;
                    int last = ((SGridTokens)agrid.Selected).agTokenLast.token.Id;
                    agrid.MergeWords(first, last);
                    agrid.Selected = new SGridTokens(((SGridTokens)agrid.Selected).agTokenFirst);
                    ResizeGrid();
                }
            }
        }

        /// <summary>
        /// Deletes whole sentences: from the first token of the sentence holding the selection's
        /// first token to the last token of the sentence holding its last token. A selection from
        /// the middle of sentence 2 into sentence 3 deletes both sentences entirely.
        /// </summary>
        private void action_deleteSentence_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                int first = ((SGridTokens)agrid.Selected).agTokenFirst.agSentence.agTokens[0].token.Id; ;
                int Count = ((SGridTokens)agrid.Selected).agTokenLast.agSentence.agTokens.Count;
                int last = ((SGridTokens)agrid.Selected).agTokenLast.agSentence.agTokens[Count - 1].token.Id;
                agrid.DeleteWords(first, last);
                ResizeGrid();
            }
        }

        private void action_deleteWordsSequence_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                int first = ((SGridTokens)agrid.Selected).agTokenFirst.token.Id;
                int last = ((SGridTokens)agrid.Selected).agTokenLast.token.Id;
                agrid.DeleteWords(first, last);
                ResizeGrid();
            }
        }

        /// <summary>
        /// Each insert handler asks for words in a dialog and inserts them relative to the first
        /// selected token; an empty word list or a cancelled dialog changes nothing. The third
        /// argument to InsertWords is true for the "przed" items and the fourth is true for the
        /// "zdanie" items, so this one passes false, true.
        /// </summary>
        private void action_insertWordsAfterSentence_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                LibAnnotatorTool.Forms.WordsSequence form = new LibAnnotatorTool.Forms.WordsSequence();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    List<string> Words = form.Words;
                    if (Words.Count > 0)
                    {
                        agrid.InsertWords(Words, ((SGridTokens)agrid.Selected).agTokenFirst.token.Id, false, true);
                        ResizeGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the other insert handlers with true, true, for the sentence-before item.
        /// </summary>
        private void action_insertWordsBeforeSentence_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                LibAnnotatorTool.Forms.WordsSequence form = new LibAnnotatorTool.Forms.WordsSequence();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    List<string> Words = form.Words;
                    if (Words.Count > 0)
                    {
                        agrid.InsertWords(Words, ((SGridTokens)agrid.Selected).agTokenFirst.token.Id, true, true);
                        ResizeGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow with false, false, for the words-after item.
        /// </summary>
        private void action_insertWordsAfter_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                LibAnnotatorTool.Forms.WordsSequence form = new LibAnnotatorTool.Forms.WordsSequence();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    List<string> Words = form.Words;
                    if (Words.Count > 0)
                    {
                        agrid.InsertWords(Words, ((SGridTokens)agrid.Selected).agTokenFirst.token.Id, false, false);
                        ResizeGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow with true, false, for the words-before item.
        /// </summary>
        private void action_insertWords_Click(object sender, EventArgs e)
        {
            if (agrid.Selected != null && agrid.Selected is SGridTokens)
            {
                LibAnnotatorTool.Forms.WordsSequence form = new LibAnnotatorTool.Forms.WordsSequence();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    List<string> Words = form.Words;
                    if (Words.Count > 0)
                    {
                        agrid.InsertWords(Words, ((SGridTokens)agrid.Selected).agTokenFirst.token.Id, true, false);
                        ResizeGrid();
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Cursor feedback applies only during a Shift-drag, and its order matches MouseMove: Ctrl
        /// moves the start, Alt moves the end, Shift alone moves the whole span. This method never
        /// restores the arrow; MouseUp does.
        /// </summary>
        private void SetMouseCursor()
        {
            if (agrid.DraggedAnnUse != null)
            {
                if (Ctrl)
                    this.Cursor = Cursors.PanWest;
                else if (Alt)
                    this.Cursor = Cursors.PanEast;
                else if (Shift)
                    this.Cursor = Cursors.SizeWE;
            }
        }

        /// <summary>
        /// Deletes and then tidies the layout: rows left empty by each deleted use are removed
        /// before selection and hover are cleared and the grid is resized and repainted.
        /// </summary>
        private void DeleteAnnotationUse(SGridAnnUseSeq sgAnnUseSeq)
        {
            DeleteAnnotationUseWithoutUpdate(sgAnnUseSeq);

            foreach (SGridAnnUse sgAnnUse in sgAnnUseSeq.sgAnnUseSeq)
                agrid.RemoveEmptyRows(sgAnnUse.agAnnUse);
            agrid.Selected = null;
            agrid.Hover = null;
            agrid.UpdateSizes();
            agrid.Paint();
        }
        /// <summary>
        /// Gathers every use in the sequence with its outgoing links and with the incoming links
        /// grouped by their source use. All of it goes into one ChangeAnnotationDeleted so that
        /// undo can restore the uses and their links together. Each use may appear only once in the
        /// sequence, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private void DeleteAnnotationUseWithoutUpdate(SGridAnnUseSeq sgAnnUseSeq)
        {
            List<AnnotationUse> deleting = new List<AnnotationUse>();
            Dictionary<AnnotationUse, List<AnnotationUse>> deletingLinksFrom = new Dictionary<AnnotationUse, List<AnnotationUse>>();
            Dictionary<AnnotationUse, List<AnnotationUse>> deletingLinksTo = new Dictionary<AnnotationUse, List<AnnotationUse>>();
            foreach (SGridAnnUse sgAnnUse in sgAnnUseSeq.sgAnnUseSeq)
            {
                deleting.Add(sgAnnUse.agAnnUse.annuse);

                deletingLinksFrom.Add(sgAnnUse.agAnnUse.annuse, Grid.GetAnnotationUsesLinks(sgAnnUse.agAnnUse.annuse));

                List<AnnotationUse> toRefs = Grid.GetAnnotationUsesLinksTo(sgAnnUse.agAnnUse.annuse);


                foreach (AnnotationUse annUse in toRefs)
                {
                    AnnotationUse toAnnUse = annUse;
                    if (!deletingLinksTo.ContainsKey(toAnnUse))
                        deletingLinksTo.Add(toAnnUse, new List<AnnotationUse>());
                    deletingLinksTo[toAnnUse].Add(sgAnnUse.agAnnUse.annuse);
                }
            }

            // A link between two deleted uses would be recorded both as outgoing and as incoming.
            // Deleting A and B with a link from A to B gives from[A] = [B] and to[A] = [B]; this
            // loop strips B from to[A] so the link is restored once.
            foreach (KeyValuePair<AnnotationUse, List<AnnotationUse>> kvp in deletingLinksFrom)
                if (deletingLinksTo.ContainsKey(kvp.Key))
                {
                    foreach (AnnotationUse annUse in kvp.Value)
                    {
                        AnnotationUse toAnnUse = annUse;
                        deletingLinksTo[kvp.Key].Remove(toAnnUse);
                    }
                }
            // The variant index comes from the first use of the sequence only.
            AnnotationChangeHistory.ChangeAnnotationDeleted change = new AnnotationChangeHistory.ChangeAnnotationDeleted(Grid, sgAnnUseSeq.sgAnnUseFrom.agAnnUse.agVariantRow.agVariant.Index, deleting, deletingLinksFrom, deletingLinksTo);

            // Redo performs the actual deletion, and the same change object goes to the host for
            // its history.
            change.Redo();

            if (annotationDeletedHandler != null)
            {
                this.annotationDeletedHandler(change);
            }
        }
        /// <summary>
        /// Keyboard editing of the selected sequence. Left and Z step by -1, Right, X and V by +1,
        /// and C falls to the default -1. Ctrl, Z or X move the start of a single-use selection;
        /// Alt, C or V move its end; otherwise every use in the sequence shifts together.
        /// </summary>
        private void ProcessAnnotationMove(Keys KeyCode)
        {
            if ((KeyCode == Keys.Left || KeyCode == Keys.Right || KeyCode == Keys.Z || KeyCode == Keys.X || KeyCode == Keys.C || KeyCode == Keys.V)
                && agrid.Selected != null && agrid.Selected is SGridAnnUseSeq)
            {
                SGridAnnUseSeq selectedAnnotationSequence = (SGridAnnUseSeq)agrid.Selected;
                int currentAnnotationFromIndex = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From;
                int currentAnnotationToIndex = selectedAnnotationSequence.sgAnnUseTo.agAnnUse.annuse.To;
                int selectedAnnotationSequenceCount = selectedAnnotationSequence.sgAnnUseSeq.Count;
                int way;
                switch (KeyCode)
                {
                    case Keys.Left:
                    case Keys.Z:
                        way = -1;
                        break;
                    case Keys.Right:
                    case Keys.X:
                    case Keys.V:
                        way = 1;
                        break;
                    default:
                        way = -1;
                        break;
                }

                // For a use spanning 4..6, Z gives 3..6 when token 3 shares a sentence with token
                // 6, and X gives 5..6; the start may not pass the end. Sequences of more than one
                // use are not resized.
                if (Ctrl || KeyCode == Keys.Z || KeyCode == Keys.X)
                {
                    if (selectedAnnotationSequenceCount == 1)
                    {
                        int afterChangeFirstTokenIndex = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From + way;
                        if (afterChangeFirstTokenIndex < agrid.agTokens.Count && afterChangeFirstTokenIndex >= 0 && afterChangeFirstTokenIndex <= selectedAnnotationSequence.sgAnnUseTo.agAnnUse.annuse.To
                            && agrid.agTokens[afterChangeFirstTokenIndex].agSentence == agrid.agTokens[selectedAnnotationSequence.sgAnnUseTo.agAnnUse.annuse.To].agSentence)
                        {
                            // The old highlight is cleared before From changes, so the redraw does
                            // not leave the previous extent on screen.
                            SGridBase b = agrid.Selected;
                            if (b != null)
			                    b.Vanish();
			                selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From = afterChangeFirstTokenIndex;
                            selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.agVariantRow.Render();
                            selectedAnnotationSequence.Render();
                            if (annotationResizeHandler != null)
                            {
                                AnnotationUse annus = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse;
                                // The size change records both the old span and the new one, so
                                // undo can restore the old extent.
                                AnnotationChangeHistory.ChangeAnnotationSize annTemp = new AnnotationChangeHistory.ChangeAnnotationSize(Grid, annus.Annotation.Name, 0, currentAnnotationFromIndex, currentAnnotationToIndex, afterChangeFirstTokenIndex, currentAnnotationToIndex);                        
                                this.annotationResizeHandler(annTemp);
                            }
                        }
                    }
                }
                else if (Alt || KeyCode == Keys.C || KeyCode == Keys.V)
                {
                    if (selectedAnnotationSequenceCount == 1)
                    {
                        // The end moves within the sentence of the start and may not pass before
                        // it: on 4..6, C gives 4..5 and V gives 4..7.
                        int afterChangeLastTokenIndex = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.To + way;
                        if (afterChangeLastTokenIndex < agrid.agTokens.Count && afterChangeLastTokenIndex >= 0 && afterChangeLastTokenIndex >= selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From
                            && agrid.agTokens[afterChangeLastTokenIndex].agSentence == agrid.agTokens[selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From].agSentence)
                        {
                            SGridBase b = agrid.Selected;
                            if (b != null)
			                    b.Vanish();
			                selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.To = afterChangeLastTokenIndex;
                            selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.agVariantRow.Render();
                            selectedAnnotationSequence.Render();
                            if (annotationResizeHandler != null)
                            {
                                AnnotationUse annus = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse;
                                AnnotationChangeHistory.ChangeAnnotationSize annTemp = new AnnotationChangeHistory.ChangeAnnotationSize(Grid, annus.Annotation.Name, 0, currentAnnotationFromIndex, currentAnnotationToIndex, currentAnnotationFromIndex, afterChangeLastTokenIndex);                        
                                this.annotationResizeHandler(annTemp);
                            }
                        }
                    }
                }
                else
                {
                    // The move is allowed only if both ends stay within the sentences they started
                    // in and within a single sentence, so a sequence never crosses a sentence
                    // boundary. Right on 4..6 gives 5..7.
                    int afterChangeFirstTokenIndex = selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From + way;
                    int afterChangeLastTokenIndex = selectedAnnotationSequence.sgAnnUseTo.agAnnUse.annuse.To + way;
                    if (afterChangeFirstTokenIndex >= 0 && afterChangeLastTokenIndex < agrid.agTokens.Count
                        && agrid.agTokens[selectedAnnotationSequence.sgAnnUseFrom.agAnnUse.annuse.From].agSentence == agrid.agTokens[afterChangeFirstTokenIndex].agSentence
                        && agrid.agTokens[selectedAnnotationSequence.sgAnnUseTo.agAnnUse.annuse.To].agSentence == agrid.agTokens[afterChangeLastTokenIndex].agSentence
                        && agrid.agTokens[afterChangeLastTokenIndex].agSentence == agrid.agTokens[afterChangeFirstTokenIndex].agSentence)
                    {
                        // Each use is moved by its own position change and reported as a separate
                        // event, so undo steps through them one at a time.
                        for (int i = 0; i < selectedAnnotationSequenceCount; i++)
                        {
                            SGridAnnUse sgAnnUse = selectedAnnotationSequence.sgAnnUseSeq[i];
                            int oldFirst = sgAnnUse.agAnnUse.annuse.From;
                            int oldLast = sgAnnUse.agAnnUse.annuse.To;
                            AnnotationChangeHistory.ChangeAnnotationPosition change = new AnnotationChangeHistory.ChangeAnnotationPosition(Grid, sgAnnUse.agAnnUse.annuse, oldFirst, oldLast, oldFirst+way, oldLast+way);
                            change.Redo();
                            if (annotationMoveHandler != null)
                            {
                                this.annotationMoveHandler(change);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reports every dialog key as unhandled without the base processing, so keys such as the
        /// arrows are not consumed for focus navigation and can reach the KeyDown handler.
        /// </summary>
        protected override bool ProcessDialogKey(Keys KeyCode)
        {
            return false;
        }

        #region Shortcuts:
        /// <summary>
        /// Needed after any word insert, merge or delete: the grid structure is rebuilt before
        /// sizes and painting, because token positions have changed.
        /// </summary>
        public void ResizeGrid()
        {
            agrid.CreateTheGrid();
            agrid.UpdateSizes();
            agrid.Paint();
        }

        /// <summary>
        /// The new grid starts empty and needs the forwarding of selection changes again. Input
        /// handlers attached by an earlier LoadDocument stay attached and act on this new grid.
        /// </summary>
        public void Clear()
        {
            agrid = new AGrid(panelGrid);
            agrid.SelectedAnnotationChanged += new AGrid.SelectedAnnotationChangedDelegate(action_agrid_SelectedAnnotationChanged);
        }

        /// <summary>
        /// Input handlers are attached here, once, so the panel reacts to mouse and keys only after
        /// a document has been loaded.
        /// </summary>
        public void LoadDocument(Document document)
        {
            agrid.LoadDocument(document);
            agrid.CreateTheGrid();
            agrid.UpdateSizes();
            // On later loads the handlers are already attached, so only a repaint is needed;
            // attaching them again would run each gesture twice.
            if (inputHandlersAttached) { agrid.Paint(); return; }
            inputHandlersAttached = true;
            this.KeyUp += new KeyEventHandler(action_annotatorTool_KeyUp);
            this.KeyDown += new KeyEventHandler(action_annotatorTool_KeyDown);
            panelGrid.MouseDown += new MouseEventHandler(action_panelGrid_MouseDown);
            panelGrid.MouseMove += new MouseEventHandler(action_panelGrid_MouseMove);
            panelGrid.MouseClick += new MouseEventHandler(action_panelGrid_MouseClick);
            panelGrid.Paint += new PaintEventHandler(action_panelGrid_Paint);
            panelGrid.MouseUp += new MouseEventHandler(action_panelGrid_MouseUp);
            agrid.Paint();
        }

        /// <summary>
        /// The annotation menu is rebuilt so the new type can be chosen at once.
        /// </summary>
        public void AddAnnotationType(Annotation annotation)
        {
            agrid.AddAnnotationType(annotation);
            CreateAnnotationsContextMenu();
        }

        public void AddAnnotationUseList(List<AnnotationUse> anotationUseList)
        {
            Grid.AddAnotationUseList(anotationUseList);
            Grid.UpdateSizes();
            Grid.Paint();
        }

        /// <summary>
        /// Adds only the link in the grid; nothing is repainted and no history event is raised.
        /// </summary>
        public void AddAnnotationUseLink(AnnotationUse annUseFrom, AnnotationUse annUseTo)
        {
            Grid.AddAnnotationUseLink(annUseFrom, annUseTo);
        }

        /// <summary>
        /// The annotation registry is cleared before loading, so types from an earlier schema file
        /// do not stay in the rebuilt menu.
        /// </summary>
        public void LoadSchemaFile(string annotationSchema, bool usePrefix)
        {
            Annotation.Clear();
            Annotation.LoadAnnotationsFile(annotationSchema, usePrefix);
            CreateAnnotationsContextMenu();
        }

        /// <summary>
        /// Commits the gesture. A Shift-drag whose span changed becomes a position change applied
        /// through Redo and reported to the host; an unchanged drag simply selects the pressed
        /// annotation. With QuickAddAnnotation set and tokens selected, the selected tokens are
        /// annotated at once. All transient gesture fields are reset at the end whichever path ran.
        /// </summary>
        private void action_panelGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (agrid.DraggedAnnUse != null)
            {
                this.Cursor = Cursors.Arrow;
                AGridAnnUse draggedAnnotationUse = agrid.DraggedAnnUse.agAnnUse;
                AnnotationUse annUse = draggedAnnotationUse.annuse;
                int firstDraggedToken = agrid.DraggedTokens.agTokenFirst.token.Id;
                int lastDraggedToken = agrid.DraggedTokens.agTokenLast.token.Id;

                // Selection, hover and drag state are cleared before Redo so no rendered element
                // refers to the annotation while its span changes.
                if (firstDraggedToken != annUse.From || lastDraggedToken != annUse.To)
                {
                    agrid.DraggedTokens = null;
                    agrid.DraggedAnnUse = null;
                    agrid.Hover = null;
                    agrid.Selected = null;

                    int annuseFrom = annUse.From;
                    int annuseTo = annUse.To;
                    AnnotationChangeHistory.ChangeAnnotationPosition change = new AnnotationChangeHistory.ChangeAnnotationPosition(Grid, annUse, annuseFrom, annuseTo, firstDraggedToken, lastDraggedToken);
                    change.Redo();
                    if (annotationMoveHandler != null)
                    {
                        this.annotationMoveHandler(change);
                    }
                }
                else
                {
                    // A drag that ended where it started acts as a click: the one-use sequence set
                    // in MouseDown is replaced by the plain annotation selection.
                    if (agrid.Selected != null)
                    {
                        SGridBase deselect = agrid.Selected;
                        agrid.Selected = null;
                        deselect.RenderAsUnselected();
                    }

                    if (agrid.Selected == null || !agrid.Selected.Equals(agrid.DraggedAnnUse))
                    {
                        agrid.Selected = agrid.DraggedAnnUse;
                        agrid.Selected.RenderAsSelected();
                    }


                    agrid.DraggedAnnUse = null;
                    // Redraws the dragged span to remove its drag highlight before it is
                    // forgotten.
                    if (agrid.DraggedTokens !=  null)
                        agrid.DraggedTokens.Render();
                    agrid.DraggedTokens = null;
                }
            }
            else if (QuickAddAnnotation != null && agrid.Selected != null && agrid.Selected.Type.Equals("tokens"))
            {
                // QuickAddAnnotation is set from outside the control; while it is non-null, every
                // token selection finished with the mouse is annotated with it immediately.
                AnnotationUse annUse = new AnnotationUse(QuickAddAnnotation, ((SGridTokens)agrid.Selected).agTokenFirst.token.Id, ((SGridTokens)agrid.Selected).agTokenLast.token.Id);

                AGridAnnUse agridAnnotationUse = ((SGridTokens)agrid.Selected).agTokenLast.agSentence.AddAnnotationUse(annUse);
                agrid.Selected = new SGridAnnUse(agridAnnotationUse);
                agrid.UpdateSizes();
                agrid.Paint();
                if (annotationAddHandler != null)
                {
                    int annotationVariantIndex = agridAnnotationUse.agVariantRow.agVariant.Index;
                    annotationAddHandler(new AnnotationChangeHistory.ChangeAnnotationAdded(Grid, annotationVariantIndex, annUse));
                }
            }

            // Reset for every release so no gesture outlives the button press, including
            // quickSelect and quickAnnSelect, which MouseClick checked before this ran.
            agrid.quickAnnSelect = null;
            agrid.quickSelect = null;
            agrid.DraggedAnnUse = null;
            agrid.DraggedTokens = null;
        }

        #endregion

        /// <summary>
        /// Focus follows the pointer so key presses reach the control without a click first.
        /// </summary>
        private void action_annotatorTool_MouseEnter(object sender, EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Resizing only recomputes layout; the grid may not exist yet during designer setup, hence
        /// the check.
        /// </summary>
        private void action_annotatorTool_Resize(object sender, EventArgs e)
        {
            if (agrid != null)
                agrid.UpdateSizes();
        }


    }
}
