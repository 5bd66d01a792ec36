/*
 * Puts an AnnotatorTool filling the view above an attributes editor and a status label, and the
 * editor and the status share the tool's grid. A selection change hands the annotation use to the
 * editor. Edits there set the changed flag and copy the values back into the use's Attributes.
 * Changed also compares a text snapshot of words, uses and links taken at LoadDocument with a
 * fresh snapshot. Frame and frame-element annotation types live in the global Annotation list
 * under LunaProject.LUNA_SCHEMA_FRAMES; they are built from LunaFileFramesSchema, and new ones
 * asked for in a dialog are saved to it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AnnotatorTool.AnnotationAttributesEditor;
using LibLuna.Files;
using Manufakturzysta;

namespace LibLuna.Project
{
    /// <summary>
    /// Shows a Luna document in the annotator, with the attributes editor of the selected
    /// annotation and the annotator's status below it. Changed tells whether anything was edited
    /// since the document was loaded.
    /// </summary>
    public class LunaPerspective : UserControl
    {
        private AnnotatorTool.AnnotatorTool annotatorTool;
        private AnnotationAttributesEditor annotationAttributesEditor;
        private AnnotatorTool.AnnotatorStatus.AnnotatorStatus annotatorStatus;
        private bool changed = false;
        /// <summary>
        /// Stays null until LoadDocument runs, so until then Changed rests on the flag alone.
        /// </summary>
        private string loadedState = null;

        public AnnotatorTool.AnnotatorTool AnnotatorTool
        {
            get { return annotatorTool; }
        }

        public bool Changed
        {
            // Rebuilds the whole snapshot on every read, so its cost grows with the document.
            get { return changed || (loadedState != null && loadedState != State()); }
        }

        public LunaPerspective()
        {
            annotatorTool = new AnnotatorTool.AnnotatorTool();
            annotationAttributesEditor = new AnnotationAttributesEditor();
            annotatorStatus = new AnnotatorTool.AnnotatorStatus.AnnotatorStatus();

            // Mono's scroll bars fail when a scrolling child is laid out smaller than themselves.
            MinimumSize = new Size(200, 200);
            annotatorTool.Dock = DockStyle.Fill;
            annotationAttributesEditor.Dock = DockStyle.Bottom;
            annotationAttributesEditor.SingleRow = true;
            annotationAttributesEditor.AutoEdit = true;
            annotationAttributesEditor.Grid = annotatorTool.Grid;
            annotatorStatus.Dock = DockStyle.Bottom;
            annotatorStatus.BackColor = SystemColors.Info;
            // Lets the grid update the status label itself.
            annotatorTool.Grid.annotatorStatus = annotatorStatus;
            // Docked controls are laid out from the last added to the first, so the status sits at
            // the very bottom, the editor above it, and the tool fills the rest.
            Controls.Add(annotatorTool);
            Controls.Add(annotationAttributesEditor);
            Controls.Add(annotatorStatus);

            annotatorTool.AfterSelectedAnnotationChanged += annotatorTool_SelectedAnnotationChanged;
            annotationAttributesEditor.AfterAttributesValuesChanged += annotationAttributesEditor_AttributesValuesChanged;
            // A type change is not part of State's snapshot, so it has to be recorded in the flag.
            annotationAttributesEditor.AfterAnnotationTypeChanged += delegate { changed = true; };
            annotatorTool.OnAddNewFrameEvent += AddNewFrame;
            annotatorTool.OnAddNewFrameElementEvent += AddNewFrameElement;
        }

        /// <summary>
        /// A frame keeps its head and subset in Attributes; they are shown to the attributes editor
        /// as a row of values and copied back when the row is changed.
        /// </summary>
        private void annotatorTool_SelectedAnnotationChanged(AnnotationUse oldSelection, AnnotationUse newSelection)
        {
            // Builds a value set only when the use has attributes and none yet, so selecting the
            // use again adds no second set. For example, Attributes {head: x, subset: y} becomes
            // one set {head: x, subset: y}, with each attribute typed "string".
            if (newSelection != null && newSelection.Attributes.Count > 0 && newSelection.AttributesValueSetsCount == 0)
            {
                Dictionary<Manufakturzysta.Annotations.Attribute, string> values = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
                foreach (KeyValuePair<string, string> attribute in newSelection.Attributes)
                    values.Add(new Manufakturzysta.Annotations.Attribute(attribute.Key, "string"), attribute.Value);
                newSelection.AttributeValueSets.Add(values);
            }
            // A null selection is passed on as well.
            annotationAttributesEditor.AnnotationUse = newSelection;
        }

        private void annotationAttributesEditor_AttributesValuesChanged(AnnotatorTool.AnnotationChangeHistory.ChangeAttributesValues change)
        {
            changed = true;
            AnnotationUse use = annotationAttributesEditor.AnnotationUse;
            // Writes set 0 back into Attributes by name, adding or overwriting keys; this relies
            // on set 0 being the one built on selection.
            if (use.Attributes.Count > 0)
                foreach (KeyValuePair<Manufakturzysta.Annotations.Attribute, string> value in use.AttributeValueSets[0])
                    use.Attributes[value.Key.Name] = value.Value;
        }

        /// <summary>
        /// The words, annotation uses and links of the grid, to compare with those loaded.
        /// </summary>
        private string State()
        {
            StringBuilder sb = new StringBuilder();
            // Builds one line per sentence of token texts, then "Name:From:To;" for each use, then
            // "From:Name>From:Name;" for each link. Attribute values are left out, which is why
            // attribute edits set the changed flag.
            foreach (LibManufakturzysta.Struct.Sentence sentence in annotatorTool.Grid.GetSentences())
            {
                foreach (LibManufakturzysta.Struct.Token token in sentence.Tokens) sb.Append(token.Text).Append(' ');
                sb.Append('\n');
            }
            foreach (List<List<AnnotationUse>> sentenceUses in annotatorTool.GetAnnotationUses())
                foreach (List<AnnotationUse> uses in sentenceUses)
                    foreach (AnnotationUse use in uses)
                        sb.AppendFormat("{0}:{1}:{2};", use.Annotation.Name, use.From, use.To);
            foreach (KeyValuePair<AnnotationUse, List<AnnotationUse>> link in annotatorTool.Grid.GetAnnotationUsesLinks())
                foreach (AnnotationUse to in link.Value)
                    sb.AppendFormat("{0}:{1}>{2}:{3};", link.Key.From, link.Key.Annotation.Name, to.From, to.Annotation.Name);
            return sb.ToString();
        }

        public void LoadAnnotationSchema(string fileName)
        {
            annotatorTool.LoadSchemaFile(fileName, false);
        }

        public void LoadFramesSchema(string fileName)
        {
            // Fills the static LunaFileFramesSchema.Frames that LoadLunaFrames reads, so this has
            // to run before it.
            LunaFileFramesSchema.Load(fileName);
        }

        /// <summary>
        /// Adds an annotation type under [Ramy] for every frame of the frames schema and, in the
        /// frame's group, for every element of it.
        /// </summary>
        public void LoadLunaFrames()
        {
            // The add helpers skip types that already exist, so repeated calls add no duplicates.
            foreach (KeyValuePair<string, List<string>> frame in LunaFileFramesSchema.Frames)
            {
                AddFrameType(frame.Key);
                foreach (string element in frame.Value)
                    AddFrameElementType(frame.Key, element);
            }
        }

        public void LoadDocument(LunaDocument document)
        {
            annotatorTool.LoadDocument(document);
            // Resets the flag and takes the snapshot after loading, so Changed is false right
            // after a load.
            changed = false;
            loadedState = State();
        }

        private void AddFrameType(string frame)
        {
            // A frame type has an empty group; an element type uses its frame's name as its group.
            if (!Annotation.Exists(frame, "", LunaProject.LUNA_SCHEMA_FRAMES))
                Annotation.Annotations.Add(new Annotation(frame, 100, Color.Blue, Color.Blue, LunaProject.LUNA_SCHEMA_FRAMES, "", 10));
        }

        private void AddFrameElementType(string frame, string element)
        {
            if (!Annotation.Exists(element, frame, LunaProject.LUNA_SCHEMA_FRAMES))
                Annotation.Annotations.Add(new Annotation(element, 100, Color.Green, Color.Green, LunaProject.LUNA_SCHEMA_FRAMES, frame, 10, true));
        }

        private string AskName(string title)
        {
            LibAnnotatorTool.Forms.WordsSequence form = new LibAnnotatorTool.Forms.WordsSequence();
            form.Text = title;
            // A cancelled dialog and blank text both give "", which the callers treat as no name.
            if (form.ShowDialog() != DialogResult.OK)
                return "";
            // Words are joined with single spaces, so "  new   frame " becomes "new frame".
            return string.Join(" ", form.Words.ToArray());
        }

        private bool AddNewFrame()
        {
            string frame = AskName("Dodaj nową ramę");
            // An empty name or a frame already in the schema is rejected. The schema is saved
            // before the type is added.
            if (frame.Length == 0 || LunaFileFramesSchema.Frames.ContainsKey(frame))
                return false;
            LunaFileFramesSchema.Frames.Add(frame, new List<string>());
            LunaFileFramesSchema.Save();
            AddFrameType(frame);
            return true;
        }

        private bool AddNewFrameElement(string frame)
        {
            string element = AskName("Dodaj nowy element ramy " + frame);
            if (element.Length == 0)
                return false;
            // A frame missing from the schema is created, so an element can still be added to it;
            // an element already present is rejected next.
            if (!LunaFileFramesSchema.Frames.ContainsKey(frame))
                LunaFileFramesSchema.Frames.Add(frame, new List<string>());
            if (LunaFileFramesSchema.Frames[frame].Contains(element))
                return false;
            LunaFileFramesSchema.Frames[frame].Add(element);
            LunaFileFramesSchema.Save();
            AddFrameElementType(frame, element);
            return true;
        }
    }
}
