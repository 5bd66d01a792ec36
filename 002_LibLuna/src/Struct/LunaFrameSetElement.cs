/*
 * Holds one frame element of a sentence: an integer fe, a from–to range, a text value and a
 * concept id. Every field is set by the constructor, and only From and To can be changed
 * afterwards.
 */
using System.Linq;

namespace LibLuna.Struct {
    /// <summary>
    /// Odpowiada pojedynczemu podzialowi zdania na frame_stt z pliku xml (<frame_stts>)
    /// </summary>
    public class LunaFrameSetElement {
        private string conceptId;
        private int fe = 0, from = 0, to = 0;
        private string value;

        public int Fe { get {
                return fe;
            } }
        /// <summary>
        /// From and To are the only setters, so code that moves an element's range can do so
        /// without rebuilding it.
        /// </summary>
        public int From { get { return from; } set { from = value; } }
        public int To { get { return to; } set { to = value; } }

        public string Value {
            get { return this.value; }
        }

        public string ConceptId {
            get { return this.conceptId; }
        }

        public LunaFrameSetElement(int fe, int from, int to, string value, string conceptId) {
            this.fe = fe;
            this.from = from;
            this.to = to;
            this.value = value;
            this.conceptId = conceptId;
        }
    }
}
