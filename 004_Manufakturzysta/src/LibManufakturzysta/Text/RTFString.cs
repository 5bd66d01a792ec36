using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LibManufakturzysta.Text
{
    /// <summary>
    /// Reprezentuje kolorowy tekst w formacie wejściowym RTF.
    /// </summary>
    public class RTFString
    {
        string text;
        string rtfText;
        /// <summary>
        /// Nieformatowany tekst.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                // Setting Text always regenerates the RTF body, discarding any coloring applied
                // earlier through ColorTextUsingRegex or RTFText.
                this.text = value;
                this.rtfText = ConvertToRtfFormat(value);
            }
        }
        /// <summary>
        /// Przetwarza zwykły tekst do formatu RTF.
        /// </summary>
        /// <returns></returns>
        string ConvertToRtfFormat(string text)
        {
            // Backslashes and braces are escaped, then LF becomes \par with its delimiting space.
            text = text.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}");
            text = text.Replace("\n", @"\par ");
            

            // Both the UTF-8 and the ASCII forms of Polish letters are rewritten into RTF escapes,
            // so input in either encoding ends up the same.
            text = EncodingConverterForPolish.ConvertText(
                PolishEncoding.UTF8,
                PolishEncoding.UnicodeForRtf,
                text);

            text = EncodingConverterForPolish.ConvertText(
                PolishEncoding.ASCII,
                PolishEncoding.UnicodeForRtf,
                text);
            
            return text;
        }

        /// <summary>
        /// Szablon RTF.
        /// Słowa kluczowe to: @fontTable, @colorTable, @text
        /// określające odpowiednio część plikukreślającą czcionkę,
        /// część określającą dostepne kolory tła i znaków oraz 
        /// obszar tekstu wejściowego.
        /// Wartości domyślne (fontTable i colorTable) zawierają
        /// jedną czcionkę i kolory: domyślny, granatowy, szary
        /// oraz ciemnoczerwony.
        /// </summary>
        public string rtfHeader = @"{\rtf1\ansi\deff0@fontTable@colorTable\viewkind4\uc1\pard\lang1045\f0\fs17 @text}";
        /// <summary>
        /// Color index 1 is navy, 2 grey and 3 dark red; index 0 is the default color, which is the
        /// value colorIndex should take to reset.
        /// </summary>
        public string rtfColorTable = @"{\colortbl;\red0\green0\blue139;\red105\green105\blue105;\red139\green0\blue0;}";
        public string rtfFontTable = @"{\fonttbl{\f0\fnil\fcharset238 Courier New;}}";

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public RTFString()
        {
        }

        /// <summary>
        /// Przetworzony tekst wejściowy.
        /// </summary>
        public string RTFText
        {
            get
            {
                // The template is filled on every read, so changes to the public header, font or
                // color fields take effect on the next read.
                string tmp = rtfHeader;
                tmp = tmp.Replace("@fontTable", rtfFontTable);
                tmp = tmp.Replace("@colorTable", rtfColorTable);
                tmp = tmp.Replace("@text", rtfText);
                return tmp;
            }
            set
            {
                // Assigning here replaces only the body; the header is still added on read, so the
                // assigned value should not contain its own header.
                rtfText = value;
            }
        }

        /// <summary>
        /// Koloruje część znalezioną przez wyrażenie regularne.
        /// </summary>
        /// <param name="regexPattern">
        /// Wyrażenie regularne.
        /// </param>
        /// <param name="colorIndex">
        /// Indeks koloru w tablicy kolorów.
        /// </param>
        public void ColorTextUsingRegex(string regexPattern, int colorIndex)
        {
            
            string tmpText = rtfText;            
            MatchCollection matches = Regex.Matches(tmpText, regexPattern);
            // Matches are processed from the last to the first so that inserting control words
            // does not shift the indices of matches not yet handled.
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                string pretext = tmpText.Substring(0,
                    matches[i].Index + matches[i].Length);
                // The nearest color switch before the match end is searched for, so that after the
                // colored part the previous color resumes rather than the default.
                Match m = Regex.Match(pretext, @"\\cf[0-9]+",
                    RegexOptions.RightToLeft);
                string restoreColor = @"\cf0";
                if (m.Success) restoreColor = m.Value;

                // The closing switch is inserted before the opening one because it lies further
                // right and inserting it first keeps the match index valid. Each switch ends with
                // a space, so a digit or space of the text that follows stays text.
                tmpText = tmpText.Insert(matches[i].Index + matches[i].Length, restoreColor + " ");

                tmpText = tmpText.Insert(matches[i].Index, @"\cf" + colorIndex + " ");
            }
            this.rtfText = tmpText;
        }

        /// <summary>
        /// Koloruje wskazaną grupę w częściach znalezionych przez wyrażenie regularne.
        /// </summary>
        /// <param name="regexPattern"></param>
        /// <param name="colorIndex"></param>
        /// <param name="groupName"></param>
        public void ColorTextUsingRegex(string regexPattern, int colorIndex, string groupName)
        {
            string tmpText = rtfText;
            MatchCollection matches = Regex.Matches(tmpText, regexPattern);
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                Group group = matches[i].Groups[groupName];

                // If the group already ends with a color switch, no restore is added, so repeated
                // coloring does not pile up switches at the end.
                if (!Regex.Match(group.Value, @"\\cf[0-9]+ $").Success)
                {                
                    string pretext = tmpText.Substring(0, group.Index + group.Length);
                    Match m = Regex.Match(pretext, @"\\cf[0-9]+",
                        RegexOptions.RightToLeft);
                    string restoreColor = @"\cf0";
                    if (m.Success) restoreColor = m.Value;

                    tmpText = tmpText.Insert(group.Index + group.Length, restoreColor + " ");
                }

                Match ms = Regex.Match(group.Value, @"^\\cf[0-9]+ ");
                // A color switch at the start of the group is removed before the new one is
                // inserted, so recoloring replaces the old color instead of nesting it.
                if (ms.Success) tmpText = tmpText.Remove(group.Index, ms.Length);

                tmpText = tmpText.Insert(group.Index, @"\cf" + colorIndex + " ");
            }
            this.rtfText = tmpText;

        }


    }   // class RTFString
}
