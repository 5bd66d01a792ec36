/*
 * Reads a Luna turns XML file into a dictionary of turns keyed by zero-based id, and writes it
 * back. Each Turn covers a range of word indices. The file stores ids and word numbers from 1, and
 * memory stores them from 0. The constructor and Save(string) convert in opposite directions, so a
 * file read and saved unchanged keeps its numbering. Update replaces the dictionary with one
 * rebuilt from a sentence list, renumbering ids and word ranges in order.
 */
using LibLuna.Struct;
using LibManufakturzysta.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

using System.Windows.Forms;

namespace LibLuna.Files {
    public class LunaFileTurns {
        private SortedDictionary<int, LunaTurn> turns = new SortedDictionary<int, LunaTurn>();
        /// <summary>
        /// This returns the live dictionary. Update swaps in a new object, so a reference taken
        /// earlier no longer reflects later changes.
        /// </summary>
        public SortedDictionary<int, LunaTurn> Turns { get {
                return turns; } }

        private string filename = "";

        public LunaFileTurns(string fileName) {
            fileName = Path.GetFullPath(fileName);
            if (!File.Exists(fileName)) {
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));
            }
            // Read TURNS file
            XmlReader reader = null;
            try {
                reader = XmlReader.Create(fileName);

                if (!reader.ReadToDescendant("Turns"))
                    throw new XmlException(String.Format("Niepoprawny format pliku Luna turns.\n\nZnacznik <Turns> nie został odnaleziony"));

                if (reader.ReadToDescendant("Turn")) {
                    do {
                        // Turn id="1" in the file becomes id 0 in memory.
                        int id = int.Parse(reader.GetAttribute("id")) - 1;

                        string words = reader.GetAttribute("words");
                        string start = reader.GetAttribute("startTime");
                        string end = reader.GetAttribute("endTime");
                        string speaker = reader.GetAttribute("speaker");

                        int from = -1, to = -1;

                        // For "word_3..word_7" the groups give 3 and 7, so from = 2 and to = 6.
                        // For "word_5", id2 fails, so from = to = 4.
                        Match areaPattern = Regex.Match(words, @"word_(?<id1>[0-9]+)(..word_(?<id2>[0-9]+))?");
                        if (words.Equals("empty")) {// - dodanie atrybutu odnoszącego się do braku słów, jeżeli dane słowa nie istnieją
                            from = -1;
                            to = -1;
                        } else {
                            if (areaPattern.Groups["id1"].Success == false) {
                                throw new Exception(String.Format("Niepoprawna wartość atrybutu 'words' dla znacznika <Turn> o id={0}.{1}{1}Oczekiwano wartości 'empty', 'words_LICZBA' lub 'words_LICZBA1..words_LICZBA2' natomiast napotkano wartość '{2}'.", id, Environment.NewLine, words));
                            } else {
                                from = int.Parse(areaPattern.Groups["id1"].Value) - 1;
                                to = int.Parse(areaPattern.Groups["id1"].Value) - 1;
                                if (areaPattern.Groups["id2"].Success == true)
                                    to = int.Parse(areaPattern.Groups["id2"].Value) - 1;
                            }
                        }
                        LunaTurn turn = new LunaTurn(id, speaker, start, end, from, to);

                        // A duplicate id ends the read with an exception rather than overwriting
                        // the earlier turn.
                        if (turns.ContainsKey(id))
                            throw new Exception(String.Format("W dokumencie Luna turns istnieją dwie wypowiedzi o tym samym id = {0}", id));
                        turns.Add(id, turn);
                    } while (reader.ReadToNextSibling("Turn"));
                }
                reader.Close();
            }
            catch (Exception ex) {
                // On any failure, the reader is closed before rethrowing, and filename is left
                // unset.
                if (reader != null)
                    reader.Close();

                throw ex;
            }

            this.filename = fileName;
        }

        public void Update(List<LibManufakturzysta.Struct.Sentence> sentences) {
            SortedDictionary<int, LunaTurn> newturns = new SortedDictionary<int, LunaTurn>();

            int id = 0, first = 0;

            foreach (var sentence in sentences) {
                // A sentence's Object must be a LunaTurn or null. A null Object means the sentence
                // gets a new turn with "-" placeholders for speaker and times.
                LunaTurn turn = (LunaTurn)sentence.Object;
                if (turn == null) {
                    turn = new LunaTurn(id, "-", "-", "-", first, first + sentence.Tokens.Count - 1);
                } else {
                    turn.Id = id;
                    // A turn with no words keeps -1. Otherwise its range is moved to this
                    // sentence's tokens. For sentences of 3 and 2 tokens, the turns cover 0..2 and
                    // 3..4.
                    turn.From = turn.From == -1 ? -1 : first;
                    turn.To = turn.To == -1 ? -1 : first + sentence.Tokens.Count - 1;
                }
                ++id;
                first += sentence.Tokens.Count;
                newturns.Add(turn.Id, turn);
            }

            this.turns = newturns;
        }

        public void Save() {
            // This writes back to the path given to the constructor.
            this.Save(this.filename);
        }

        public void Save(string filename) {

            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;
            settings.OmitXmlDeclaration = true;

            if (File.Exists(filename)) {
                // Any existing file is first copied to a ".bck" file beside it, overwriting an
                // earlier backup.
                File.Copy(filename, filename + ".bck", true);
            }
            writer = XmlWriter.Create(new StreamWriter(filename, false), settings);

            writer.WriteStartElement("Turns");
            foreach (var item in turns) {
                LunaTurn sourceTurn = item.Value;
                writer.WriteStartElement("Turn");
                writer.WriteAttributeString("id", "" + (sourceTurn.Id + 1));
                writer.WriteAttributeString("speaker", sourceTurn.Speaker);
                writer.WriteAttributeString("startTime", sourceTurn.StartTime);
                writer.WriteAttributeString("endTime", sourceTurn.EndTime);
                // From = To = -1 is written as "empty", and From == To as a single "word_N".
                // Otherwise the range is written as "word_N..word_M", using 1-based numbers.
                writer.WriteAttributeString("words", ((sourceTurn.From == -1 && sourceTurn.To == -1) ? "empty" : ("word_" + (sourceTurn.From + 1) + (sourceTurn.From == sourceTurn.To ? "" : "..word_" + (sourceTurn.To + 1)))));
                writer.WriteEndElement();
            }
            // CloseOutput is set, so closing the writer also closes the StreamWriter.
            writer.Close();
        }
    }
}
