/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace AnnotatorTool.AnnotationSchema
{
    class AnnotationType
    {
        public AnnotationType()
        {
        }
    }
}
