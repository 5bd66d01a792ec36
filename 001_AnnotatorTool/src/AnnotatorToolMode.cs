using Manufakturzysta;
using Manufakturzysta.Annotations;

namespace AnnotatorTool
{
    /// <summary>
    /// Tryb działania anotatora.
    /// </summary>
    public enum AnnotatorToolMode
    {
        /// <summary>
        /// Podstawowy tryb działania.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Tryb tworzenia relacji z odwołania.
        /// </summary>
        ConceptRelationCreation = 0
    };
}
