/*
 * Builds a sentence record from XML. The reader, positioned on the sentence element, supplies a
 * length attribute and child AnnotationUse elements. Each child becomes an AnnotationUse tied to
 * an Annotation looked up by name.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Manufakturzysta
{
    public class AnnotationUseSentence
    {
        private int length;
        private List<AnnotationUse> annotationUses;

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public List<AnnotationUse> AnnotationUses
        {
            get { return annotationUses; }
            set { annotationUses = value; }
        }

  	    public AnnotationUseSentence()
	    {
	        annotationUses = new List<AnnotationUse>();
        }

	    public AnnotationUseSentence(XmlReader xr)
	    {
	        annotationUses = new List<AnnotationUse>();
		
	        String lengthString = xr.GetAttribute("length");

	        // With no length attribute the children are never read, so length stays 0 and the list
	        // stays empty.
	        if (lengthString != null)
	        {
	            length = int.Parse(lengthString);
			
	            // ReadToDescendant moves to the first AnnotationUse; ReadToNextSibling then walks
	            // the rest at that depth.
	            if (xr.ReadToDescendant("AnnotationUse"))
	            {
	                do
	                {
	                    String name = xr.GetAttribute("name");

	                    // A missing from or to attribute makes int.Parse throw, aborting
	                    // construction.
	                    int positionFrom = int.Parse(xr.GetAttribute("from"));
	                    int positionTo = int.Parse(xr.GetAttribute("to"));

	                    Annotation annotation = Annotation.GetAnnotationByName(name);

                        AnnotationUse annotationUse = new AnnotationUse(annotation, positionFrom, positionTo);
				
	                    annotationUse.LoadListOfAttributes(xr);

				        annotationUses.Add(annotationUse);
	                }
	                while (xr.ReadToNextSibling("AnnotationUse"));
	            }
	        }
	    }
    }
}
