/*
 * Holds one frame whose id, frame, head and subset are fixed when it is built, while From and To
 * can still be changed. Elements are appended through AddElement and handed out as a read-only
 * sequence.
 */
using System.Collections.Generic;

namespace LibLuna.Struct
{
    /// <summary>
    /// A frame of the Luna frames file over words From..To, with its head, subset and elements.
    /// </summary>
    public class LunaFrameSet
    {
        private int id;
        private string frame;
        private string head;
        private string subset;
        private List<LunaFrameSetElement> elements = new List<LunaFrameSetElement>();

        public int Id { get { return id; } }
        public int From { get; set; }
        public int To { get; set; }
        public string Frame { get { return frame; } }
        public string Head { get { return head; } }
        public string Subset { get { return subset; } }
        /// <summary>
        /// Hands out the internal list itself as a sequence, in insertion order.
        /// </summary>
        public IEnumerable<LunaFrameSetElement> Elements { get { return elements; } }

        public LunaFrameSet(int id, int from, int to, string frame, string head, string subset)
        {
            this.id = id;
            From = from;
            To = to;
            this.frame = frame;
            this.head = head;
            this.subset = subset;
        }

        /// <summary>
        /// Appends in call order with no check for duplicates.
        /// </summary>
        public void AddElement(int fe, int from, int to, string value, string conceptId)
        {
            elements.Add(new LunaFrameSetElement(fe, from, to, value, conceptId));
        }
    }
}
