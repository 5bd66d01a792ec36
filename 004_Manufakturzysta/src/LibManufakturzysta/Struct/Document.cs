/*
 * Holds a parsed document: its sentences, its annotation uses, and directed links between pairs of
 * annotation uses. The properties hand out the live lists, so callers add and remove items on them
 * directly.
 */
using System.Collections.Generic;
using Manufakturzysta;

namespace LibManufakturzysta.Struct
{
    public class Document
    {
        private List<Sentence> sentences = new List<Sentence>();
        private List<AnnotationUse> annotationUses = new List<AnnotationUse>();
        private List<KeyValuePair<AnnotationUse, AnnotationUse>> annotationUsesLinks = new List<KeyValuePair<AnnotationUse, AnnotationUse>>(); 

        public List<Sentence> Sentences
        {
            get { return sentences; }
        }

        public List<AnnotationUse> AnnotationUses
        {
            get { return annotationUses; }
        }

        public List<KeyValuePair<AnnotationUse, AnnotationUse>> AnnotationUsesLinks
        {
            get { return annotationUsesLinks; }
        }

        /// <summary>
        /// Stores the link as a (from, to) pair. Duplicates are kept, and neither end is checked
        /// against AnnotationUses.
        /// </summary>
        public void AddAnnotationUseLink(AnnotationUse annUseFrom, AnnotationUse annUseTo)
        {
            annotationUsesLinks.Add(new KeyValuePair<AnnotationUse, AnnotationUse>(annUseFrom, annUseTo));
        }


    }
}
