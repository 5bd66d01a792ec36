/*
 * Extends the base token with lemma, part-of-speech and morphology strings. It shows them in a
 * tooltip and exposes lemma through GetAttribute.
 */
using System;

namespace LibLuna.Struct {
    public class LunaToken : LibManufakturzysta.Struct.Token {
        public override string ToolTipText
        {
            get {
                // The tooltip shows Id + 1, the same 1-based numbering as the turns file. Argument
                // 0 is the line break between fields.
                return String.Format("Id:\t{5}{0}Word:\t{1}{0}Lemma:\t{2}{0}Pos:\t{3}{0}Morph:\t{4}", Environment.NewLine, Text, Lemma, Pos, Morph, Id + 1);
            }
        }

        private string lemma = "";
        private string pos = "";
        private string morph = "";
        public string Lemma { get { return lemma; } set { lemma = value; } }
        public string Pos { get { return pos; } set { pos = value; } }
        public string Morph { get { return morph; } set { morph = value; } }

        public LunaToken(int id, string word, string lemma, string pos, string morph) : base(id, word) {
            // Text is set again after the base constructor receives the word.
            Text = word;
            this.lemma = lemma;
            this.pos = pos;
            this.morph = morph;
        }

        public override string GetAttribute(string name) {
            // Only "lemma" is answered here. Every other name, including "pos" and "morph", is
            // passed to the base class.
            if (name.Equals("lemma")) return lemma;
            else return base.GetAttribute(name);
        }
    }
}
