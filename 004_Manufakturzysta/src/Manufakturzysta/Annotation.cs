/*
 * Keeps a process-wide registry of annotation types read from XML schema files, each with a
 * display color, background, priority, schema, group, level and attribute list.
 * LoadAnnotationsFiles clears the shared static collections and then calls LoadAnnotationsFile
 * once per file. Each call appends to the static annotation list, the per-group common attribute
 * table and the name-to-attributes table. The GetAnnotationByName overloads search that list and,
 * on a miss, create and register a new entry, so lookups can grow the registry. All instances
 * share one Random and one lazily built palette of known colors, used when no color is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using Manufakturzysta.Annotations;
using Attribute = Manufakturzysta.Annotations.Attribute;

namespace Manufakturzysta
{
    [Serializable]
    public class Annotation : IComparable
    {
        /// <summary>
        /// Seeded with only the millisecond part of the clock, so at most 1000 distinct seeds
        /// exist.
        /// </summary>
        private static Random r = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Palette of every KnownColor value, built by LoadColors on the first call of the
        /// two-argument constructor; until then it stays null and NextRandColor returns White.
        /// </summary>
        private static List<Color> colors = null;
        private string name = null;
        private int priority = 0;
        private Color color = System.Drawing.Color.White, bgcolor = System.Drawing.Color.White;
        private string schema = null;
        private string category;
        private int level;                
        private bool hidden = false;

        /// <summary>
        /// Maps an annotation name to the common attribute list of its group; HasAttribute reads
        /// only this table.
        /// </summary>
        private static Dictionary<string, List<Attribute>> attributesDictionary = new Dictionary<string, List<Attribute>>();
        /// <summary>
        /// The instance's own attributes: copies of its group's common attributes plus any declared
        /// on the annotation itself.
        /// </summary>
        private List<Attribute> attributes = new List<Attribute>();

        /// <summary>
        /// Group name to common attribute list; the first file that defines a group fixes its
        /// entry.
        /// </summary>
        private static Dictionary<string, List<Attribute>> groupCommonAttributes = new Dictionary<string, List<Attribute>>();

        /// <summary>
        /// Shared registry filled by the loader and by the lookup methods on a miss; Clear empties
        /// it.
        /// </summary>
        private static List<Annotation> annotations = new List<Annotation>();
        /// <summary>
        /// Each GetAnnotationByName overload returns this for the name "Snt" without searching; it
        /// is never added to the annotations list.
        /// </summary>
        private static Annotation sentenceAnnotation = new Annotation("Snt", 100, System.Drawing.Color.Khaki);

        private List<string> posHeads = new List<string>();
        private List<string> annoHeads = new List<string>();
        private bool isSentence = false;

        public string Schema
        {
            get { return schema; }
            set { schema = value; }
        }

        public string Group
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }

        public bool Hidden
        {
            get
            {
                return hidden;
            }
            set
            {
                hidden = value;
            }
        }
		
        public List<String> PosHeads
        {
            get
            {
                return posHeads;
            }
        }

        public List<String> AnnoHeads
        {
            get
            {
                return annoHeads;
            }
        }

        public List<Attribute> Attributes
        {
            get
            {
                return attributes;
            }
        }

        public bool IsSentence
        {
            get
            {
                return isSentence;
            }
        }

        public System.Drawing.Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public System.Drawing.Color BgColor
        {
            get
            {
                return bgcolor;
            }
            set
            {
                bgcolor = value;
            }
        }

        public string Name
        {
            get { return name; }
        }

        public int Priority
        {
            get { return priority; }
        }

        [DefaultValue(null)]
        public static List<Annotation> Annotations
        {
            get
            {
                return annotations;
            }
        }

        public static Annotation SentenceAnnotation
        {
            get { return sentenceAnnotation; }
        }

        public static Dictionary<string, List<Attribute>> AttributesDictionary
        {
            get
            {
                return attributesDictionary;
            }
        }

        public static Dictionary<string, List<Manufakturzysta.Annotations.Attribute>> GroupCommonAttributes
        {
            get
            {
                return groupCommonAttributes;
            }
        }

        /// <summary>
        /// Reuses the color of the first registered annotation with the same name, so entries of
        /// one name share a color; otherwise a random palette color is picked. Background starts
        /// equal to the foreground, and the schema defaults to "inne".
        /// </summary>
        public Annotation(string name, int priority)
        {
            this.name = name;
            this.priority = priority;

            if (colors == null)
                LoadColors();

            Annotation a = null;
            int i = 0;

            // The post-increment moves past the checked entry, so --i steps back to read the
            // match, and the loop then stops because a is set.
            while (a == null && i < annotations.Count)
                if (annotations[i++].Name == name)
                    a = annotations[--i];

            if (a != null)
                color = a.color;
            else
                color = colors[r.Next() % colors.Count];
            bgcolor = color;
            schema = "inne";
        }

        /// <summary>
        /// Unlike the two-argument form, this does not build the palette, and the background stays
        /// White.
        /// </summary>
        public Annotation(string name, int priority, Color color)
        {
            this.name = name;
            this.priority = priority;

            Color = color;
            schema = "inne";
        }

        public Annotation(string name, int priority, Color color, string schema)
        {
            this.name = name;
            this.priority = priority;

            Color = color;
            this.schema = schema;
        }

        public Annotation(string name, int priority, Color color, Color background, string schema, string category, int level)
        {
            this.name = name;
            this.priority = priority;

            Color = color;
            bgcolor = background;

            this.schema = schema;
            this.category = category;
            this.level = level;
        }

        public Annotation(string name, int priority, Color color, Color background, string schema, string category, int level, bool hidden)
        {
            this.name = name;
            this.priority = priority;

            Color = color;
            bgcolor = background;

            this.schema = schema;
            this.category = category;
            this.level = level;
            this.hidden = hidden;
        }

        /// <summary>
        /// Orders by Name with culture-sensitive string comparison; an argument that is not an
        /// Annotation throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.Name.CompareTo(((Annotation)obj).Name);
        }

        static string annotationSchemaFile;
        public static string AnnotationSchemaFile
        {
            get { return annotationSchemaFile; }
            set { annotationSchemaFile = value; }
        }

        /// <summary>
        /// Returns White until the palette has been built by the two-argument constructor.
        /// </summary>
        public static System.Drawing.Color NextRandColor()
        {
            if (colors == null)
                return Color.White;

            return colors[r.Next() % colors.Count];
        }

        /// <summary>
        /// Copying into a typed array lets the foreach read each enum value as KnownColor.
        /// </summary>
        private static void LoadColors()
        {
            Array arrayOfColors = Enum.GetValues(typeof(KnownColor));
            KnownColor[] list = new KnownColor[arrayOfColors.Length];
            Array.Copy(arrayOfColors, list, arrayOfColors.Length);
            colors = new List<Color>();
            foreach (KnownColor c in list)
                colors.Add(Color.FromKnownColor(c));
        }

        /// <summary>
        /// Clears the list, AttributesDictionary and GroupCommonAttributes, so the same files can be
        /// loaded again.
        /// </summary>
        public static void LoadAnnotationsFiles(List<string> fileNames)
        {
            // Each file is read with the file-name prefix, so the same annotation name in two
            // files yields two distinct entries.
            Clear();
            for (int i = 0; i < fileNames.Count; i++)
                LoadAnnotationsFile(fileNames[i]);
        }

        /// <summary> Loads annotations from annotations' schema xml file </summary>
        public static List<Annotation> LoadAnnotationsFile(string fileName)
        {
            return LoadAnnotationsFile(fileName, true);
        }

        /// <summary>
        /// Also called by LoadAnnotationsFiles before a reload; the color palette and
        /// AnnotationSchemaFile are left unchanged.
        /// </summary>
        public static void Clear()
        {
            Annotations.Clear();
            AttributesDictionary.Clear();
            GroupCommonAttributes.Clear();
        }

        /// <summary>
        /// With usePrefix, names get the file name without extension plus "::". For example,
        /// "pos.xml" turns "noun" into "pos::noun" with schema "pos". Without the prefix, names are
        /// kept as written and the schema is "[Anotacje]". Entries are appended to the shared
        /// collections, so calling this twice without Clear adds the same entries again.
        /// </summary>
        public static List<Annotation> LoadAnnotationsFile(string fileName, bool usePrefix)
        {
            String prefix = "";
            if (usePrefix)
                prefix = System.IO.Path.GetFileNameWithoutExtension(fileName) + "::";
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlElement root = doc["annotations"];

            // Comments and other non-element nodes are skipped. The file needs an <annotations>
            // root, or root is null.
            foreach (XmlNode nod in root.ChildNodes)
            {
                if (nod.NodeType != XmlNodeType.Element) continue;
                // Each element child of the root is a group. A missing level defaults to 0, and a
                // non-numeric one makes Int32.Parse throw.
                string groupName = null;
                if (nod.Attributes["name"] != null)
                    groupName = nod.Attributes["name"].Value;
                int groupLevel = 0;
                if (nod.Attributes["level"] != null)
                    groupLevel = Int32.Parse(nod.Attributes["level"].Value);

                List<Attribute> commonAttributesForGroup = new List<Attribute>();

                // Each common attribute element needs name and type attributes, or reading Value
                // throws NullReferenceException.
                if (nod["common-attributes"] != null)
                {
                    foreach (XmlNode auod in nod["common-attributes"].ChildNodes)
                    {
                        if (auod.NodeType != XmlNodeType.Element) continue;
                        string name = auod.Attributes["name"].Value;
                        string type = auod.Attributes["type"].Value;
                        Attribute attr = new Attribute(name, type);
                        commonAttributesForGroup.Add(attr);
                    }
                }

                // The group needs a name, since a null key makes ContainsKey throw
                // ArgumentNullException. If the group is already known, its stored list is kept,
                // while the annotations below still copy this file's common attributes.
                if (!groupCommonAttributes.ContainsKey(groupName))
                    groupCommonAttributes.Add(groupName, commonAttributesForGroup);

                if (nod["annotations"] != null)
                {
                    foreach (XmlNode auod in nod["annotations"].ChildNodes)
                    {
                        if (auod.NodeType != XmlNodeType.Element) continue;
                        // name and priority are required, and priority must parse as an integer.
                        // The two-argument constructor picks the initial color, which the color
                        // attributes below may override.
                        Annotation att = new Annotation(prefix + auod.Attributes["name"].Value, Int32.Parse(auod.Attributes["priority"].Value));

                        foreach (Attribute a in commonAttributesForGroup)
                        {
                            // Close gives each annotation its own copy, so defaults added below
                            // for one annotation reach neither the group list nor other
                            // annotations.
                            att.Attributes.Add(a.Close());
                        }

                        if (auod.Attributes["poshead"] != null)
                        {
                            String posHeadsSave = auod.Attributes["poshead"].Value;
                            // The value is split only on commas, so spaces around them stay part
                            // of the entries.
                            att.PosHeads.AddRange(posHeadsSave.Split(','));
                        }

                        if (auod.Attributes["annohead"] != null)
                        {
                            String annoHeadsSave = auod.Attributes["annohead"].Value;
                            att.AnnoHeads.AddRange(annoHeadsSave.Split(','));
                        }

                        // An unknown color name does not throw; FromName still returns a color
                        // carrying that name.
                        if (auod.Attributes["color"] != null)
                        {
                            string colorName = auod.Attributes["color"].Value;
                            System.Drawing.Color.FromName(colorName);
                            bool b = System.Drawing.Color.FromName(colorName).IsKnownColor;
                            att.Color = System.Drawing.Color.FromName(colorName);
                        }

                        if (auod.Attributes["bgcolor"] != null)
                        {
                            string colorName = auod.Attributes["bgcolor"].Value;
                            System.Drawing.Color.FromName(colorName);
                            bool b = System.Drawing.Color.FromName(colorName).IsKnownColor;
                            att.BgColor = System.Drawing.Color.FromName(colorName);
                        }

                        foreach (XmlNode aaod in auod.ChildNodes)
                        {
                            // Only children named "attribute" count; text and comment nodes have
                            // other names and are passed over.
                            if (aaod.Name.Equals("attribute"))
                            {
                                String attName = aaod.Attributes["name"].Value;
                                String attType = aaod.Attributes["type"].Value;

                                // An attribute already copied from the group's common list is
                                // extended in place: it gains the listed defaults, and its type
                                // stays the group's.
                                Attribute attr = Attribute.findByName(attName, att.Attributes);
                                if(attr == null)
                                    attr = new Attribute(attName, attType);                                

                                // Each element child contributes its inner text as one default
                                // value, in document order.
                                foreach (XmlNode defNode in aaod.ChildNodes)
                                {
                                    if (defNode.NodeType != XmlNodeType.Element) continue;
                                    String defaultValue = defNode.InnerText;
                                    attr.Defaults.Add(defaultValue);
                                }
                                // Adds only new attributes; an extended common attribute is
                                // already in the list.
                                if (Attribute.findByName(attName, att.Attributes) == null)
                                    att.Attributes.Add(attr);
                            }
                        }
                        // Schema, group and level are set here and replace what the constructor
                        // set.
                        att.Schema = usePrefix ? System.IO.Path.GetFileNameWithoutExtension(fileName) : "[Anotacje]";
                        att.Group = groupName;
                        att.Level = groupLevel;
                        // The name maps to the group's shared common list, not to this
                        // annotation's own attributes; Dictionary.Add throws ArgumentException if
                        // the name is already present, for example after loading the same file
                        // twice without Clear.
                        attributesDictionary.Add(att.name, commonAttributesForGroup);
                        annotations.Add(att);
                    }
                }
            }

            // Holds only the most recently loaded file.
            AnnotationSchemaFile = fileName;

            // Returns the whole shared registry, including entries from earlier files, not just
            // those read here.
            return annotations;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name, group and schema must all match; the first hit ends the search.
        /// </summary>
        public static bool Exists(string annotationName, string groupName, string schemaName)
        {
            Annotation match = null;
            int i = 0;

            while (i < Annotations.Count && match == null)
            {
                // Schema is dereferenced on every entry checked before a match; a null Group
                // simply does not match.
                if (Annotations[i].Name == annotationName && string.Equals(Annotations[i].Group, groupName) && Annotations[i].Schema.Equals(schemaName))
                    match = Annotations[i];
                ++i;
            }

            return (match != null);
        }

        /// <summary>
        /// Matches on name alone; groupName is not compared.
        /// </summary>
        public static bool Exists(string annotationName, string groupName)
        {
            Annotation match = null;
            int i = 0;

            while (i < Annotations.Count && match == null)
            {
                if (Annotations[i].Name == annotationName)
                    match = Annotations[i];
                ++i;
            }

            return (match != null);
        }

        /// <summary>
        /// A miss creates an annotation with priority 1 and registers it, so a later call with the
        /// same arguments finds it. Level comes from the first existing member of the group, read
        /// before the new entry joins the list.
        /// </summary>
        public static Annotation GetAnnotationByName(string annotationName, string groupName, string schemaName)
        {
            if (annotationName == "Snt")
                return Annotation.SentenceAnnotation;

            Annotation match = null;
            int i = 0;

            while (i < Annotations.Count && match == null)
            {
                if (Annotations[i].Name == annotationName && string.Equals(Annotations[i].Group, groupName) && Annotations[i].Schema.Equals(schemaName))
                    match = Annotations[i];
                ++i;
            }

            if (match == null)
            {
                match = new Annotation(annotationName, 1);
                match.Level = GetAnnotationGroupLevel(groupName);
                match.Group = groupName;
                match.Schema = schemaName;
                if (groupCommonAttributes.ContainsKey(groupName))
                {
                    match.Attributes.AddRange(groupCommonAttributes[groupName]);
                    // A name already known under another group or schema is mapped to this group.
                    attributesDictionary[annotationName] = groupCommonAttributes[groupName];
                }
                Annotations.Add(match);
            }
            return match;
        }

        /// <summary>
        /// Same as the three-argument overload but without the schema check; a newly created entry
        /// keeps the constructor's schema "inne".
        /// </summary>
        public static Annotation GetAnnotationByName(string annotationName, string groupName)
        {
            if (annotationName == "Snt")
                return Annotation.SentenceAnnotation;

            Annotation match = null;
            int i = 0;

            while (i < Annotations.Count && match == null)
            {
                if (Annotations[i].Name == annotationName && string.Equals(Annotations[i].Group, groupName))
                    match = Annotations[i];
                ++i;
            }

            if (match == null)
            {
                match = new Annotation(annotationName, 1);
                match.Level = GetAnnotationGroupLevel(groupName);
                match.Group = groupName;
                if (groupCommonAttributes.ContainsKey(groupName))
                {
                    match.Attributes.AddRange(groupCommonAttributes[groupName]);
                    attributesDictionary[annotationName] = groupCommonAttributes[groupName];
                }
                Annotations.Add(match);
            }
            return match;
        }

        /// <summary>
        /// Matches on name alone and returns the first hit; a new entry gets level 0, no group and
        /// no common attributes.
        /// </summary>
        public static Annotation GetAnnotationByName(string annotationName)
        {
            if (annotationName == "Snt")
                return Annotation.SentenceAnnotation;

            Annotation match = null;
            int i = 0;

            while (i < Annotations.Count && match == null)
            {
                if (Annotations[i].Name == annotationName)
                    match = Annotations[i];
                ++i;
            }

            if (match == null)
            {
                match = new Annotation(annotationName, 1);
                match.Level = 0;
                Annotations.Add(match);
            }
            return match;
        }

        /// <summary>
        /// Returns 0 when no annotation belongs to the group, as for a group first seen through
        /// GetAnnotationByName.
        /// </summary>
        public static int GetAnnotationGroupLevel(string groupName)
        {
            int i = 0;
            // The first annotation in the group decides the level.
            while (i < annotations.Count && !string.Equals(annotations[i].Group, groupName))
                ++i;
            if (i < annotations.Count)
                return annotations[i].Level;
            else
                return 0;
        }

        #region Annotation-Attribute handling methods

        /// <summary>
        /// Checks only the group common attributes recorded for the name, so an attribute declared
        /// only on an annotation's own attribute elements is not found here.
        /// </summary>
        public static bool HasAttribute(string annotationName, string attributeName)
        {
            if (AttributesDictionary.ContainsKey(annotationName))
                if (Attribute.findByName(attributeName, AttributesDictionary[annotationName]) != null)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns a new list in registry order; string.Equals lets a null group match annotations
        /// whose group is null.
        /// </summary>
        public static List<Annotation> GetAnnotations(string schema, string group)
        {
            List<Annotation> ret = new List<Annotation>();
            foreach (Annotation a in Annotations)
                if (a.Schema.Equals(schema) && string.Equals(a.Group, group))
                    ret.Add(a);
            return ret;
        }
        
        #endregion
    }
}
