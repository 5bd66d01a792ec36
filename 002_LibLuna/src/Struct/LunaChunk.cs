using System.Collections.Generic;
using System.Linq;

namespace LibLuna.Struct
{
    /// <summary>
    /// Generic Luna chunk class
    /// </summary>
    public class LunaChunk
    {
        // Vars

        /// <summary>
        /// Chunk id
        /// </summary>
        private int id = -1;

        /// <summary>
        /// From offset
        /// </summary>
        private int from = -1;

        /// <summary>
        /// To offset
        /// </summary>
        private int to = -1;

        /// <summary>
        /// Main section
        /// </summary>
        private int main = -1;

        /// <summary>
        /// Category attribute
        /// </summary>
        private string cat;

        /// <summary>
        /// XML attributes
        /// </summary>
        private Dictionary<string, string> attributes = null;


        // Props

        /// <summary>
        /// Get chunk id
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Get or set from offset
        /// </summary>
        public int From
        {
            get
            {
                return from;
            }

            set
            {
                // Any int is stored without a check, so nothing in this class keeps From at or
                // below To.
                from = value;
            }
        }

        /// <summary>
        /// Get or set to offset
        /// </summary>
        public int To
        {
            get
            {
                return to;
            }

            set
            {
                to = value;
            }
        }

        /// <summary>
        /// Get or set main section
        /// </summary>
        public int Main
        {
            get
            {
                return main;
            }

            set
            {
                main = value;
            }
        }

        /// <summary>
        /// Get cat attribute
        /// </summary>
        public string Cat
        {
            get
            {
                return cat;
            }
        }

        /// <summary>
        /// Get XML attributes
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            get
            {
                // Returns the stored instance itself, which may be null, so edits through it
                // change this chunk.
                return attributes;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="id">Chunk id</param>
        /// <param name="from">From offset</param>
        /// <param name="to">To offset</param>
        /// <param name="main">Main section</param>
        /// <param name="cat">Category attribute</param>
        /// <param name="attributes">XML attributes</param>
        public LunaChunk(int id, int from, int to, int main, string cat, Dictionary<string, string> attributes)
        {
            // Id and Cat have no setters, so the values given here stay fixed for the chunk's
            // lifetime. The -1 field defaults are always overwritten here.
            this.id = id;
            this.from = from;
            this.to = to;
            this.main = main;
            this.cat = cat;
            // The dictionary is stored by reference, so later changes made through the caller's
            // instance show up in Attributes. A null argument is kept as null.
            this.attributes = attributes;
        }
    }
}
