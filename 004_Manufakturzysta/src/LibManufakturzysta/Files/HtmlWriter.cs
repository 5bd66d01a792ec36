/*
 * Writes an HTML page to a file one line per call, each call putting out its tag or text at once
 * through a StreamWriter. The constructor opens the html element, WriteDefaultHeader adds the head
 * with a UTF-8 meta tag and opens body, and Close writes the closing body and html tags before
 * closing the stream. Calls must therefore follow document order: the header first, then content
 * such as tables, headings or pre blocks, and Close last. Text arguments go into the markup
 * exactly as given.
 */
using System;
using System.IO;

namespace LibManufakturzysta.Files
{
    public class HtmlWriter
    {
        /// <summary>
        /// Created by the constructor and released only by Close.
        /// </summary>
        private TextWriter writer = null;
        public HtmlWriter(String filename)
        {
            // A StreamWriter built from a path alone writes UTF-8, which matches the charset that
            // WriteDefaultHeader declares.
            writer = new StreamWriter(filename);
            writer.WriteLine("<html>");
        }

        public void WriteDefaultHeader()
        {
            writer.WriteLine("<head>");
            writer.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
            writer.WriteLine("</head>");
            writer.WriteLine("<body>");
            
        }

        public void StartTable()
        {
            writer.WriteLine("<table>");
        }

        public void EndTable()
        {
            writer.WriteLine("</table>");
        }

        public void StartTableRow()
        {
            writer.WriteLine("<tr>");
        }

        public void StartTableRow(string style)
        {
            writer.WriteLine("<tr style=\"" + style + "\">");
        }

        public void EndTableRow()
        {
            writer.WriteLine("</tr>");
        }

        /// <summary>
        /// Each string in cells becomes one th in a single row, so an empty array gives an empty
        /// tr.
        /// </summary>
        public void WriteTableHeaderRow(string[] cells)
        {
            StartTableRow();
            foreach (string cell in cells)
            {
                WriteTableHeaderCell(cell);
            }
            EndTableRow();
        }

        /// <summary>
        /// A single space is written, so the cell is still there and keeps the row's columns
        /// aligned.
        /// </summary>
        public void WriteTableCell()
        {
            WriteTableCell(" ");
        }

        public void WriteTableCell(string str)
        {
            writer.WriteLine("<td>" + str + "</td>");
        }

        public void WriteTableHeaderCell(string str)
        {
            writer.WriteLine("<th>" + str+ "</th>");
        }

        /// <summary>
        /// For example, WriteTableHeaderCell("Sum", 3) writes &lt;th colspan="3"&gt;Sum&lt;/th&gt;.
        /// </summary>
        public void WriteTableHeaderCell(string str, int colspan)
        {
            writer.WriteLine("<th colspan=\""+colspan+"\">" + str + "</th>");
        }

        /// <summary>
        /// n becomes the heading level as given, with no range check, so WriteHeader(2, "Results")
        /// writes &lt;h2&gt;Results&lt;/h2&gt;.
        /// </summary>
        public void WriteHeader(int n, string text)
        {
            writer.WriteLine("<h"+n+">"+text+"</h"+n+">");
        }

        public void StartPre()
        {
            writer.WriteLine("<pre>");
        }

        public void EndPre()
        {
            writer.WriteLine("</pre>");
        }

        public void WriteLine(string line)
        {
            writer.WriteLine(line);
        }

        public void WriteHr()
        {
            writer.WriteLine("<hr/>");
        }

        /// <summary>
        /// Must be the last call, because once the stream is closed, any later write on it throws.
        /// </summary>
        public void Close()
        {
            writer.WriteLine("</body>");
            writer.WriteLine("</html>");
            writer.Close();
        }
    }
}
