/*
 * Option sets for editor mode, file type and default form.
 */
namespace LibManufakturzysta.Tools
{
    public enum EditorMode{Whole, Partial};
    public enum FileTypes{Tagged, Annotation, Unknown};
    public enum DefaultFormType{AnnotationForm, MorphoSyntacticForm, None};
}
