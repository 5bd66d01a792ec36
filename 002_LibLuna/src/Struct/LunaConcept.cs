using System.Collections.Generic;

namespace LibLuna.Struct
{
    /// <summary>
    /// A concept of the Luna attvalue file: an attribute with its value over words From..To, plus
    /// the concept's other XML attributes.
    /// </summary>
    public class LunaConcept
    {
        private int id;
        private string attribute;
        private string value;
        private Dictionary<string, string> attributes;

        public int Id { get { return id; } }
        public int From { get; set; }
        public int To { get; set; }
        public string Attribute { get { return attribute; } }
        public string Value { get { return value; } }
        public Dictionary<string, string> Attributes { get { return attributes; } }

        public LunaConcept(int id, int from, int to, string attribute, string value, Dictionary<string, string> attributes)
        {
            this.id = id;
            From = from;
            To = to;
            this.attribute = attribute;
            this.value = value;
            this.attributes = attributes;
        }
    }
}
