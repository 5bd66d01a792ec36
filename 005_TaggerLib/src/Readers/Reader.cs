namespace TaggerLib.Readers
{
    /// <summary>
    /// Source of tokens; GetToken returns null at the end of the input.
    /// </summary>
    public abstract class Reader
    {
        /// <summary>
        /// Number given to the next token read, shared by every reader.
        /// </summary>
        public static int nr = 0;

        /// <summary>
        /// True when a chunk ended between the previous token and the one just returned.
        /// </summary>
        public bool isChunkEnd = false;

        public abstract Token GetToken();
    }
}
