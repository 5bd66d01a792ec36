/*
 * Tests a set of the program's helpers end to end: RTF colouring and escaping, conversion between
 * forms of Polish letters, the modal ThreadForm running a GenericJob or a corpus job, round trips
 * of annotation, schema, project and settings files, batched corpus loading and saving, path and
 * parameter helpers, the change log, the go-to dialog and the HTML writer. Each test builds its
 * own input, mostly in temp files, and asserts on what comes back. Some tests read static state
 * (the Annotation registry, MnfConfiguration.current), and they clear or replace it first. Dialogs
 * are answered by handlers registered with Helpers.OnDialog before the call that opens them,
 * because ShowDialog blocks until the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibManufakturzysta.Text;
using LibManufakturzysta.Tools;
using Manufakturzysta;
using Manufakturzysta.Threads;
using ParamSet = Manufakturzysta.Tools.ParamSet;
using TaggerLib;
using TaggerLib.Readers;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class Part004Tests
    {
        [Fact]
        public void RtfEscapesPolishLettersAndColoursTheMatchedGroup()
        {
            RTFString rtf = new RTFString();
            rtf.Text = "<orth>żółw</orth>";
            // Only the named group orth is wrapped in \cf3 and \cf0, so the letters between the
            // tags change colour and the tags themselves stay in the default colour.
            rtf.ColorTextUsingRegex("<orth>(?<orth>.+?)</orth>", 3, "orth");

            Assert.Contains(@"<orth>\cf3 \u380?\u243?\u322?w\cf0 </orth>", rtf.RTFText);
            Assert.StartsWith(@"{\rtf1", rtf.RTFText);

            // A second call on the same text with colour index 1 is expected to put \cf1 around
            // the group.
            rtf.ColorTextUsingRegex("<orth>(?<orth>.+?)</orth>", 1, "orth");
            Assert.Contains(@"<orth>\cf1 \u380?\u243?\u322?w\cf0 </orth>", rtf.RTFText);

            // Setting Text again replaces the content. Backslash and braces, which are RTF control
            // characters, are escaped with a backslash, and the newline becomes \par.
            rtf.Text = "C:\\a {b}\nAla";
            Assert.Contains(@"C:\\a \{b\}\par Ala", rtf.RTFText);
        }

        [Fact]
        public void EncodingConversionTurnsEachFormOfAPolishLetterIntoAnother()
        {
            // UTF8 to UnicodeForRtf and UnicodeForRtf to UTF8 are inverses here: the escapes
            // produced by the first call turn back into the same two letters in the second.
            Assert.Equal(@"\u261?\u346?", EncodingConverterForPolish.ConvertText(PolishEncoding.UTF8, PolishEncoding.UnicodeForRtf, "ąŚ"));
            Assert.Equal("ąŚ", EncodingConverterForPolish.ConvertText(PolishEncoding.UnicodeForRtf, PolishEncoding.UTF8, @"\u261?\u346?"));
            // In the CP1250 form a letter is held as the single character whose value is its
            // code-page byte, so one input character maps to one Polish letter.
            Assert.Equal("ą", EncodingConverterForPolish.ConvertText(PolishEncoding.CP1250, PolishEncoding.UTF8, "\u00B9"));
            // The ASCII form instead holds a letter as two characters, one for each of its UTF-8
            // bytes. Unaccented text such as kot and the space pass through unchanged, as the next
            // line shows.
            Assert.Equal("\u00C4\u0085", EncodingConverterForPolish.ConvertText(PolishEncoding.UTF8, PolishEncoding.ASCII, "ą"));
            Assert.Equal("kot ź", EncodingConverterForPolish.ConvertText(PolishEncoding.ASCII, PolishEncoding.UTF8, "kot \u00C5\u00BA"));
        }

        [Fact]
        public void ThreadFormRunsTheJobAndReportsItsEnd()
        {
            bool ran = false, finished = false;
            GenericJob job = new GenericJob();
            job.Task += delegate { ran = true; };
            // No dialog handler is registered, so ShowDialog returns only if the form closes by
            // itself once the job has ended.
            ThreadForm form = new ThreadForm();
            form.Job = job;
            form.JobFinished += delegate { finished = true; };
            form.SetStatus("Praca...");

            form.ShowDialog();

            Assert.True(ran);
            Assert.True(finished);
            Assert.NotNull(form.Icon);
        }

        [Fact]
        public void InterruptingAJobRaisesJobAborted()
        {
            bool aborted = false, finished = false;
            GenericJob job = new GenericJob();
            // The job sleeps for twenty seconds, so it is still running when the handler clicks
            // the form's only button.
            job.Task += delegate { System.Threading.Thread.Sleep(20000); };
            ThreadForm form = new ThreadForm();
            form.Job = job;
            form.JobFinished += delegate { finished = true; };
            form.JobAborted += delegate { aborted = true; };
            Helpers.OnDialog(f => f.Controls.OfType<Button>().Single().PerformClick(), true);

            form.ShowDialog();

            // An interrupted job raises JobAborted and not JobFinished.
            Assert.True(aborted);
            Assert.False(finished);

            // Second case: the reader is closed before the job starts, so loading cannot read. The
            // job is expected to show a message box and then report itself aborted.
            StreamReader closed = new StreamReader(WriteCorpus(1));
            closed.Close();
            JobLoadSentences load = new JobLoadSentences();
            load.sentencer = new Sentencer(new TaggedTextReader(closed));
            load.zdania = new List<Sentence>();
            load.panel = new ManufakturzystaPanel();
            form = new ThreadForm();
            form.Job = load;
            // The flags are reused. Only aborted is reset, because finished is still false from
            // the first case.
            aborted = false;
            form.JobFinished += delegate { finished = true; };
            form.JobAborted += delegate { aborted = true; };
            string shown = null;
            Helpers.OnDialog(box => { shown = Helpers.MessageText(box); box.Close(); });

            form.ShowDialog();

            Assert.NotNull(shown);
            Assert.True(aborted);
            Assert.False(finished);
        }

        [Fact]
        public void AnnotationFileSavesAndLoadsEverySentenceAndTheDocumentUses()
        {
            // Annotation keeps static state that is reached through static lookups. Clearing it
            // keeps annotations from earlier tests out of the name lookup.
            Annotation.Clear();
            Annotation np = Annotation.GetAnnotationByName("NP");
            Manufakturzysta.Annotations.Attribute time = new Manufakturzysta.Annotations.Attribute("czas", "string");
            np.Attributes.Add(time);
            string file = Path.GetTempFileName();
            // Arguments are the tagged corpus name, the file to write, and the schema file names
            // stored with it.
            AnnotationFile saved = new AnnotationFile("korpus.xml", file, new List<string> { "schemat.xml" });
            // Two sentences of lengths 3 and 2. Each gets one NP use over its whole span, from 0
            // to length-1, so the second use runs from 0 to 1, which is checked after loading.
            foreach (int length in new[] { 3, 2 })
            {
                AnnotationUseSentence sentence = new AnnotationUseSentence();
                sentence.Length = length;
                sentence.AnnotationUses.Add(new AnnotationUse(np, 0, length - 1));
                // Attribute values are kept per use as a list of dictionaries keyed by Attribute.
                // The check after reloading looks up the value with the same time instance.
                sentence.AnnotationUses[0].AttributeValueSets.Add(new Dictionary<Manufakturzysta.Annotations.Attribute, string> { { time, "12:30:00" } });
                saved.AnnotationUseSentences.Add(sentence);
            }
            // Besides the per-sentence uses, the file keeps document-level uses, here one from 1
            // to 4.
            saved.AnnotationUses.Add(new AnnotationUse(np, 1, 4));
            saved.SaveToFile();

            // The one-argument constructor reads the file back.
            AnnotationFile loaded = new AnnotationFile(file);

            Assert.Equal("korpus.xml", loaded.TaggedFileName);
            Assert.Equal(new[] { "schemat.xml" }, loaded.SchemaFileNames);
            Assert.Equal(new[] { 3, 2 }, loaded.AnnotationUseSentences.Select(s => s.Length));
            Assert.Equal(1, loaded.AnnotationUseSentences[1].AnnotationUses.Single().To);
            Assert.Equal("12:30:00", loaded.AnnotationUseSentences[0].AnnotationUses[0].AttributeValueSets[0][time]);
            // A new AnnotationUse with equal fields is passed in, so the document check has to
            // match uses by their values and not by reference.
            Assert.True(loaded.ExistsAnnotationUseInDocument(new AnnotationUse(np, 1, 4)));
        }

        [Fact]
        public void SchemaFileGivesGroupsAnnotationsAndTheirAttributes()
        {
            Annotation.Clear();
            List<Annotation> annotations = Annotation.LoadAnnotationsFile(Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"), false);

            Annotation np = annotations.Single(a => a.Name == "NP");
            Assert.Equal("chunks", np.Group);
            // Annotations loaded from this file carry the schema name [Anotacje].
            Assert.Equal("[Anotacje]", np.Schema);
            Assert.Equal(1, np.Level);
            Assert.Equal("main", np.Attributes.Single().Name);
            // Attributes common to a group are kept in a static map keyed by group name, apart
            // from the annotation's own single attribute.
            Assert.Equal("value", Annotation.GroupCommonAttributes["attvalue"].Single().Name);
        }

        [Fact]
        public void SchemaCommentsAreSkippedEveryAttributeIsFoundAndNameOnlyAnnotationsKeepGroupLookupsWorking()
        {
            string file = Path.GetTempFileName();
            // XML comments are placed before the group, inside common-attributes, before the
            // annotation and inside an attribute, so the loader has to skip comment nodes wherever
            // they occur. The two common attributes z and a check that every attribute in the list
            // is read and not only the first.
            File.WriteAllText(file, "<annotations><!-- g --><group name=\"g\" level=\"2\"><common-attributes><!-- a --><attribute name=\"z\" type=\"string\"/><attribute name=\"a\" type=\"string\"/></common-attributes>"
                + "<annotations><!-- n --><annotation name=\"A\" priority=\"1\"><attribute name=\"b\" type=\"string\"><!-- d --><default>x</default></attribute></annotation></annotations></group></annotations>");
            Annotation.Clear();
            Annotation a = Annotation.LoadAnnotationsFile(file, false).Single();

            // An attribute's default values come from its default child elements.
            Assert.Equal(new[] { "x" }, a.Attributes.Single(t => t.Name == "b").Defaults);
            // a is declared only as a common attribute of group g, so HasAttribute has to count
            // the group's attributes for annotation A.
            Assert.True(Annotation.HasAttribute("A", "a"));
            // Asking for a name that is not loaded creates an annotation that has only a name. The
            // lookups below must keep working with it in the registry.
            Annotation.GetAnnotationByName("Nowa");
            // An annotation looked up under group h, which the file does not contain, gets level
            // 0.
            Assert.Equal(0, Annotation.GetAnnotationByName("B", "h", "[Anotacje]").Level);
            // Looking up A with its group g but another schema name returns an annotation carrying
            // that schema name.
            Assert.Equal("inny", Annotation.GetAnnotationByName("A", "g", "inny").Schema);
            // Clears the registry again so these annotations do not reach other tests.
            Annotation.Clear();
        }

        [Fact]
        public void ProjectAndSettingsFilesReadBackWhatWasWritten()
        {
            string dir = Helpers.DataDir("luna");
            MnfProject project = new MnfProject("Projekt", Path.Combine(dir, "p.mpf"));
            project.Document = Path.Combine(dir, "dokument.txt");
            project.TaggedFileName = Path.Combine(dir, "p-morph.xml");
            project.SchemaFileNames.Add(Path.Combine(dir, "schemat.xml"));
            // AnnotationFileNames maps each annotation file to the list of schema files it uses.
            project.AnnotationFileNames.Add(Path.Combine(dir, "a.xml"), new List<string> { Path.Combine(dir, "s.xml") });
            // SerializeProject writes to the path given to the constructor, and DeserializeProject
            // reads from that same path.
            MnfProject.SerializeProject(project);

            MnfProject read = MnfProject.DeserializeProject(Path.Combine(dir, "p.mpf"));

            Assert.Equal("Projekt", read.Name);
            Assert.Equal(project.TaggedFileName, read.TaggedFileName);
            Assert.Equal(project.SchemaFileNames, read.SchemaFileNames);
            Assert.Equal(new[] { Path.Combine(dir, "s.xml") }, read.AnnotationFileNames[Path.Combine(dir, "a.xml")]);

            // Settings live in the static MnfConfiguration.current. current is replaced with a
            // fresh instance before Deserialize, so a false read back has to come from the stored
            // settings and not from memory.
            MnfConfiguration.current.Global_UseToolTips = false;
            MnfConfiguration.Serialize();
            MnfConfiguration.current = new MnfConfiguration();
            MnfConfiguration.Deserialize();
            Assert.False(MnfConfiguration.current.Global_UseToolTips);
            // Resets the in-memory settings so the changed value does not carry into later tests.
            MnfConfiguration.current = new MnfConfiguration();
        }

        /// <summary>
        /// Writes a corpus with the given number of chunks of type s and returns the temp file
        /// path. Each chunk has two tokens, a word ending in the chunk's index and a full stop, so
        /// a sentence prints as Ala0. and counts two tokens.
        /// </summary>
        static string WriteCorpus(int sentences)
        {
            string file = Path.GetTempFileName();
            StringWriter text = new StringWriter();
            text.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<corpus>\n");
            for (int s = 0; s < sentences; s++)
                text.Write("<chunk type=\"s\">\n<tok>\n<orth>Ala" + s + "</orth>\n<lex disamb=\"1\"><base>ala</base><ctag>subst:sg:nom:f</ctag></lex>\n</tok>\n<tok>\n<orth>.</orth>\n<lex disamb=\"1\"><base>.</base><ctag>interp</ctag></lex>\n</tok>\n</chunk>\n");
            text.Write("</corpus>\n");
            File.WriteAllText(file, text.ToString());
            return file;
        }

        [Fact]
        public void CorpusJobsLoadBatchesSaveEverythingBackAndDropTheWorkCopy()
        {
            // Five sentences of two tokens each, ten tokens in all.
            string file = WriteCorpus(5);
            TaggedTextReader reader = new TaggedTextReader(new StreamReader(file));
            CorporaSaver saver = new CorporaSaver(file);
            ManufakturzystaPanel panel = new ManufakturzystaPanel();
            JobLoadSentences load = new JobLoadSentences();
            load.corporaSaver = saver;
            load.sentencer = new Sentencer(reader);
            load.zdania = panel.Sentences;
            // With a limit of 5 tokens a batch takes two sentences (4 tokens), as the first
            // assertion shows, because a third sentence would make 6.
            load.TokensLimit = 5;
            load.panel = panel;
            load.Job();
            Assert.Equal(new[] { "Ala0.", "Ala1." }, panel.Sentences.Select(s => s.ToString()));
            // A second call replaces the panel's sentences with the next batch and moves
            // sentenceOffset to 2, the number of sentences in the batch before it.
            load.Job();
            Assert.Equal(2, load.sentenceOffset);
            Assert.Equal("Ala2.", panel.Sentences[0].ToString());

            // The save job gets the same saver, reader and sentencer as the load job, plus its
            // bufferedSentence. It then writes all five sentences, including those never shown in
            // the panel.
            JobSaveCloseCorpus save = new JobSaveCloseCorpus();
            save.zdania = panel.Sentences;
            save.corporaSaver = saver;
            save.reader = reader;
            save.bufferedSentence = load.bufferedSentence;
            save.sentencer = load.sentencer;
            save.Job();
            // After saving, the file holds all five chunks in order and the .tmp work copy beside
            // it is gone.
            Assert.EndsWith("</chunk>\n</corpus>\n", File.ReadAllText(file));
            Assert.Equal(new[] { "Ala0.", "Ala1.", "Ala2.", "Ala3.", "Ala4." }, TaggerLibTests.ReadChunks(file).Select(c => c.ToString()));
            Assert.False(File.Exists(file + ".tmp"));

            // A close without saving, through JobCloseCorpus, also leaves no .tmp file.
            TaggedTextReader reader2 = new TaggedTextReader(new StreamReader(file));
            JobCloseCorpus close = new JobCloseCorpus();
            close.zdania = new List<Sentence>();
            close.corporaSaver = new CorporaSaver(file);
            close.reader = reader2;
            close.Job();
            Assert.False(File.Exists(file + ".tmp"));

            ManufakturzystaPanel single = new ManufakturzystaPanel();
            load = new JobLoadSentences();
            load.sentencer = new Sentencer(new TaggedTextReader(new StreamReader(WriteCorpus(1))));
            load.zdania = single.Sentences;
            // A limit of one token is smaller than the first sentence, yet the batch still takes
            // that sentence rather than none.
            load.TokensLimit = 1;
            load.panel = single;
            load.Job();
            Assert.Equal(new[] { "Ala0." }, single.Sentences.Select(s => s.ToString()));
        }

        [Fact]
        public void PathsParametersAndChangeLogDoTheirWork()
        {
            string dir = Path.Combine(Path.GetTempPath(), "a", "b");
            string file = Path.Combine(Path.GetTempPath(), "a", "c", "x.exe");
            // Both paths sit under the temp folder's a directory, so the relative path climbs one
            // level out of b and then goes into c.
            string relative = PathTransform.AbsoluteToRelative(file, dir);
            Assert.Equal(Path.Combine("..", "c", "x.exe"), relative);
            Directory.CreateDirectory(dir);
            // Converting back against the same base directory gives the original absolute path.
            Assert.Equal(file, PathTransform.RelativeToAbsolute(relative, dir));

            ParamSet p = new ParamSet();
            // -i takes the word that follows it, and -v has no value, so it reads back as the
            // empty string. An option never given reports not set.
            p.SetFromCommandLine("-i wej.txt -v -o wyj.xml");
            Assert.Equal("wej.txt", p.Get("i"));
            Assert.Equal("", p.Get("v"));
            Assert.False(p.IsSet("x"));

            string log = Path.GetTempFileName();
            RedoBackup backup = new RedoBackup(log);
            Token token = new Token("kot");
            token.Nr = 12;
            // The token is numbered 12 and gets two lexemes, the second with the flag true.
            token.DodajLexem("kot", "subst", false);
            token.DodajLexem("kot", "subst:sg", true);
            backup.LogChange(token);
            // The log holds one line for the logged change, written as 12:01 for this token.
            Assert.Equal("12:01", File.ReadAllText(log).Trim());
            // NoChanges counts the changes logged so far.
            Assert.Equal(1, backup.NoChanges);
        }
        [Fact]
        public void GoToDialogAcceptsOnlyANumberInItsRange()
        {
            Manufakturzysta.Forms.FormGoTo form = new Manufakturzysta.Forms.FormGoTo();
            form.TokensRangeFrom = 1;
            form.TokensRangeTo = 10;
            // The form is shown non-modally, so the test can set its controls and click Go
            // directly.
            form.Show();
            string warning = null;
            // 11 is one past TokensRangeTo, so Go shows a warning box that names the range instead
            // of accepting.
            Helpers.Field<TextBox>(form, "textBox1").Text = "11";
            Helpers.OnDialog(box => { warning = Helpers.MessageText(box); box.Close(); });
            Helpers.Field<Button>(form, "buttonGo").PerformClick();
            Assert.Equal("Podaj wartość z zakresu 1-10", warning);

            // 10 equals the upper bound and is accepted, so the range check includes its ends.
            Helpers.Field<TextBox>(form, "textBox1").Text = "10";
            Helpers.Field<Button>(form, "buttonGo").PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(10, form.Number);
        }

        [Fact]
        public void HtmlWriterWritesATable()
        {
            string file = Path.GetTempFileName();
            LibManufakturzysta.Files.HtmlWriter html = new LibManufakturzysta.Files.HtmlWriter(file);
            // The calls follow the nesting of the page: header, table, header row, then a row with
            // one cell, followed by the closing calls. Close runs before the file is read.
            html.WriteDefaultHeader();
            html.StartTable();
            html.WriteTableHeaderRow(new[] { "a", "b" });
            html.StartTableRow();
            html.WriteTableCell("1");
            html.EndTableRow();
            html.EndTable();
            html.Close();

            string text = File.ReadAllText(file);
            Assert.Contains("<table>", text);
            Assert.Contains("1", text);
            // Trim drops trailing whitespace, so the page only has to end with the closing html
            // tag.
            Assert.EndsWith("</html>", text.Trim());
        }
    }
}
