/*
 * A selection made of a run of annotation uses within one grid row, lying between two end uses.
 * initialize accepts both ends only if they share a level and a sentence. It then collects every
 * use in the from-end's row whose range lies inside the span from the earlier start to the other
 * end's To. Otherwise it falls back to a sequence holding only the from end. Rendering is
 * forwarded to each member, Contains checks membership, and Equals and Vanish look only at the two
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Manufakturzysta;

namespace AnnotatorTool
{
    /// <summary>
    /// Struktura opisuje graficzne istnienie sekwencji wykorzystania anotacji.
    /// </summary>
    public class SGridAnnUseSeq : SGridBase
    {

        public SGridAnnUse sgAnnUseFrom     = null;
        public SGridAnnUse sgAnnUseTo       = null;
        public List<SGridAnnUse> sgAnnUseSeq = new List<SGridAnnUse>();

        public SGridAnnUseSeq (SGridAnnUse sgAnnUse) : base (sgAnnUse.grid)
        {
            // With one use as both ends, the sequence holds that use plus any use in its row whose
            // range lies within it.
            initialize(sgAnnUse, sgAnnUse);
        }

        public SGridAnnUseSeq(SGridAnnUse sgAnnUseFrom, SGridAnnUse sgAnnUseTo) : base (sgAnnUseFrom.grid)
        {
            initialize(sgAnnUseFrom, sgAnnUseTo);
        }
        
        private void initialize(SGridAnnUse sgAnnUseFrom, SGridAnnUse sgAnnUseTo)
        {
            this.sgAnnUseFrom = sgAnnUseFrom;

            if (sgAnnUseFrom.agAnnUse.agVariantRow.Level == sgAnnUseTo.agAnnUse.agVariantRow.Level && 
                sgAnnUseFrom.agAnnUse.agVariantRow.agVariant.agSentence == sgAnnUseTo.agAnnUse.agVariantRow.agVariant.agSentence)
            {
                this.sgAnnUseTo = sgAnnUseTo;

                // Cleared so that running initialize again does not keep members from an earlier
                // run.
                sgAnnUseSeq.Clear();

                int from = 0;
                int to = 0;

                // The ends may come in either order. From 10–12 and to 3–5 take the else branch
                // and give span 3–12. Equal starts also take the else branch. The span ends at the
                // other use's To, so from 2–20 and to 5–8 give 2–8.
                if (sgAnnUseFrom.agAnnUse.annuse.From < sgAnnUseTo.agAnnUse.annuse.From)
                {
                    from    = sgAnnUseFrom.agAnnUse.annuse.From; 
                    to      = sgAnnUseTo.agAnnUse.annuse.To;
                }
                else
                {
                    from = sgAnnUseTo.agAnnUse.annuse.From; 
                    to = sgAnnUseFrom.agAnnUse.annuse.To;
                }
                
                // Only the from end's row is scanned. Members keep that row's order, and a use
                // counts only if its whole range lies within the span.
                foreach (AGridAnnUse ag in sgAnnUseFrom.agAnnUse.agVariantRow.agAnnUses)
                    if (ag.annuse.From >= from && ag.annuse.To <= to)
                        sgAnnUseSeq.Add(new SGridAnnUse(ag));
            }
            else
            {
                // In the fallback both ends are the from use, so Equals and Vanish treat the
                // sequence as a single use.
                this.sgAnnUseTo = sgAnnUseFrom;
                sgAnnUseSeq.Clear();
                sgAnnUseSeq.Add(sgAnnUseFrom);
            }

        }

        public override string Type
        {
            get
            {
                return "annotation";
            }
        }

        /// <summary>
        /// Rysuje zaznaczone.
        /// </summary>
        public override void RenderAsSelected()
        {
            foreach (SGridAnnUse sg in sgAnnUseSeq)
                sg.RenderAsSelected();
        }

        /// <summary>
        /// Rysuje odznaczone.
        /// </summary>
        public override void RenderAsUnselected()
        {
            foreach (SGridAnnUse sg in sgAnnUseSeq)
                sg.RenderAsUnselected();
        }

        /// <summary>
        /// Rysuje jako stan myski.
        /// </summary>
        public override void RenderAsHover()
        {
            foreach (SGridAnnUse sg in sgAnnUseSeq)
                sg.RenderAsHover();
        }

        public override void Render()
        {
            foreach (SGridAnnUse sg in sgAnnUseSeq)
                sg.Render();
        }

        /// <summary>
        /// Czy jesteśmy w zakresie innej struktury.
        /// </summary>
        /// <param name="a">Struktura do której jesteśmy porównywani.</param>
        /// <returns>True jeśli jesteśmy w zakresie innej struktury.</returns>
        public override bool Contains(SGridBase a)
        {
            // Only a single SGridAnnUse can be contained; passing another sequence returns false.
            if (a == null || !(a is SGridAnnUse))
                return false;

            foreach (SGridAnnUse sg in sgAnnUseSeq)
                if (sg.Equals(a) == true)
                    return true;

            return false;
        }

        /// <summary>
        /// CZy struktury są identyczne.
        /// </summary>
        /// <param name="a">Struktura do której jesteśmy porównywani.</param>
        /// <returns>True jeśłi struktury są równe.</returns>
        public override bool Equals(SGridBase a)
        {
            // Equality compares the two ends only, so sequences built from the same ends are equal
            // even if their members differ. A null argument fails the type test and returns false.
            if (!(a is SGridAnnUseSeq))
                return false;
            if (((SGridAnnUseSeq)a).sgAnnUseFrom.Equals(this.sgAnnUseFrom) && ((SGridAnnUseSeq)a).sgAnnUseTo.Equals(this.sgAnnUseTo))
                return true;
            return false;
        }

        /// <summary>
        /// Wywołuje Vanish dla pierwszego i ostatniego elementu sekwencji.
        /// </summary>
        internal override void Vanish()
        {
            // Only the two end elements are vanished; inner members of the sequence are not.
            this.sgAnnUseFrom.Vanish();
            this.sgAnnUseTo.Vanish();
        }

        /// <summary>
        /// Zwraca tekst wyświetlany pod myszką dla wiersza gridu.
        /// </summary>
        /// <returns>Tekst wyświetlany pod myszką.</returns>
        public override string GetTooltipText()
        {
            // Sequences show no tooltip text.
            return "";
        }


    }
}
