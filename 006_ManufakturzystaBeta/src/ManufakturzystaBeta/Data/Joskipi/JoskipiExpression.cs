/*
 * Reads and writes a small text record holding a name, a value and an expression. The file has
 * "name = …" and "value = …" as its first two lines, and the expression is the rest of the text.
 * SaveToFile writes a blank third line, which LoadFromFile removes when it trims the remaining
 * text.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace ManufakturzystaBeta.Data.Joskipi
{
   
    public class JoskipiExpression
    {
        #region Public Field: Name :String
        public string name;
        #endregion       
        #region Public Field: Value :String
        public string value;
        #endregion 
        #region Public Field: Expression :String
        public string expression;
        #endregion
        
        // Constructor: JoskipiExpression
        public JoskipiExpression()
        {
        }
        

        #region Public Operation: LoadFromFile:Boolean
        public bool LoadFromFile(string filename)
        {
            bool returnValue = true;
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(filename, Encoding.Default);
                // If the file has fewer than two lines, ReadLine returns null and Trim throws, so
                // the load is logged and returns false.
                string line1 = sr.ReadLine().Trim();
                string line2 = sr.ReadLine().Trim();
                string line3 = sr.ReadToEnd().Trim();
                string[] split1 = line1.Split('=');
                string[] split2 = line2.Split('=');
                // A line without exactly one '=' gives an empty string instead of failing; for
                // example, "name = a=b" splits into three parts and yields "".
                string name = split1.Length == 2 ? split1[1].Trim() : "";
                string value = split2.Length == 2 ? split2[1].Trim() : "";
                // Fields are assigned only after every read and split succeeds, so a failed load
                // leaves them unchanged.
                this.name = name;  
                this.value = value;
                this.expression = line3;
            }
            catch (Exception ex)
            {
                returnValue = false;
                LibManufakturzysta.Tools.ErrorLog.Log(ex);
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            return returnValue;
        }
        #endregion        
        #region Public Operation: SaveToFile:void
        public void SaveToFile(string fileName)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fileName,false, Encoding.Default);
                sw.WriteLine("name = " + this.name);
                sw.WriteLine("value = " + this.value);
                sw.WriteLine();
                sw.Write(this.expression);
            }
            catch 
			{
			}
            finally 
            {
                // Closing flushes the buffered text to the file, even after a failed write.
                if (sw != null) sw.Close();
            }
        }
        #endregion        
    
    }
}
