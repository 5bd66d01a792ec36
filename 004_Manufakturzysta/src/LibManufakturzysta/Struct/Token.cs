/*
 * Holds a numeric id and display text, plus an optional wrapped object. When that object is itself
 * a Token, tooltip and attribute lookups are forwarded to it.
 */
using System;


namespace LibManufakturzysta.Struct
{	
    public class Token
    {
        private int             id   = 0;
        private string          text = "";
        private object          obj  = null;

        public virtual int Id
            { get { return id; } set { id = value; } }
        public virtual string Text
            { get { return text; } set { text = value; } }
        public virtual string ToolTipText
            { get { if(obj != null && obj is Token) return ((Token)obj).ToolTipText; else return "[token nie ustawiony]"; } }
        public object Object
            { get { return obj; } set { obj = value; } }

        public Token(int id, string text)
        { this.id = id; this.text = text; }
        public Token(int id, string text, object obj)
        { this.id = id; this.text = text; this.obj = obj; }

        /// <summary>
        /// Returns an empty string when nothing is wrapped.
        /// </summary>
        public virtual string GetAttribute(string name)
        { if (obj != null && obj is Token) return ((Token)obj).GetAttribute(name); else return ""; }
    }
}
