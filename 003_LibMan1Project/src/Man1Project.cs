/*
 * Builds a Document from a tagged-text file. The text is read through TaggerLib's sentence
 * splitter, and each sentence becomes a Sentence of Tokens numbered consecutively across the whole
 * file. Annotation spans are then loaded from a file next to it with the same base name and the
 * ".annotated.xml" ending. Man1Project only constructs a Man1Document from a file name and exposes
 * it as a Document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LibManufakturzysta.Struct;

using TaggerLib.Readers;
using System.Xml;

namespace LibMan1.Project
{
    public class Man1Project
    {
        public Document Document
        {
            get
            {
                return document;
            }
        }

        public Man1Document document = null;
        public Man1Project(string filename)
        {
            document = new Man1Document(filename);
        }
    }

	public class Man1Document : Document
	{
        public Man1Document(string fileName)
            : base()
        {
            // For "dir/text.txt" this gives "dir/text", so the annotations are looked up in
            // "dir/text.annotated.xml".
            string path_without_ext =
                System.IO.Path.Combine(
                        System.IO.Path.GetDirectoryName(fileName),
                        System.IO.Path.GetFileNameWithoutExtension(fileName));
            string ann_file = path_without_ext + ".annotated.xml";

            // The static counter on Reader is set back to zero before each file is read.
            TaggerLib.Readers.Reader.nr = 0;
            System.IO.StreamReader reader = new System.IO.StreamReader(fileName);
            TaggerLib.Readers.TaggedTextReader ttr = new TaggerLib.Readers.TaggedTextReader(reader);
            TaggerLib.Sentencer zd = new TaggerLib.Sentencer(ttr);
            TaggerLib.Sentence sen = zd.GetSentence();
            // The counter is not reset per sentence, so sentences of 3 and 2 tokens get numbers
            // 0–2 and 3–4.
            int tokenNr = 0;
            while (sen != null)
            {
                Sentence s = new Sentence();
                TaggerLib.Token[] tokens = sen.ToArray();
                for (int j = 0; j < sen.Rozmiar; j++)
                {
                    Token t = new Token(tokenNr++, tokens[j].Orth);
                    s.Tokens.Add(t);
                }
                Sentences.Add(s);

                sen = zd.GetSentence();
            }
            reader.Close();

            // Annotations are read only after all the text has been read. A missing annotation
            // file makes the whole constructor throw an IOException.
            loadAnnotations(ann_file);
        }

        private void loadAnnotations(string fileName)
        {
            fileName = System.IO.Path.GetFullPath(fileName);
            if (!System.IO.File.Exists(fileName))
                throw new System.IO.IOException(string.Format("Plik '{0}' nie istnieje", fileName));
            XmlReader xmlReader = null;
            try
            {
                xmlReader = XmlReader.Create(fileName);

                xmlReader.ReadToDescendant("annotationsList");
                if (xmlReader.ReadToFollowing("AnnotationUse"))
                {
                    do
                    {
                        // The attributes of each AnnotationUse element are gathered by name. A
                        // missing from, to or name attribute throws KeyNotFoundException, and a
                        // non-integer from or to throws FormatException.
                        Dictionary<string, string> opts = new Dictionary<string,string>();
                        if (xmlReader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string nme = xmlReader.Name;
                                string val = xmlReader.Value;
                                opts.Add(nme, val);
                            }
                            while (xmlReader.MoveToNextAttribute());
                        }
                        int from = System.Int32.Parse(opts["from"]);
                        opts.Remove("from");
                        int to = System.Int32.Parse(opts["to"]);
                        opts.Remove("to");
                        string name = opts["name"];
                        opts.Remove("name");

                        this.AnnotationUses.Add(new Manufakturzysta.AnnotationUse(Manufakturzysta.Annotation.GetAnnotationByName(name), from, to));
                    }
                    while (xmlReader.ReadToFollowing("AnnotationUse"));
                }
                xmlReader.Close();
            }
            catch (Exception e)
            {
                // The reader is closed on failure too, and the exception is then passed on to the
                // caller.
                if (xmlReader != null)
                    xmlReader.Close();
                throw e;
            }

        }
    }
}
