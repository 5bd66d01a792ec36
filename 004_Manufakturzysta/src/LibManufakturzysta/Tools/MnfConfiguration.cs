/*
 * Persists the public settings fields as XML in config.xml beside the executable through
 * XmlSerializer, with the shared instance kept in current. Serialize overwrites the file and
 * swallows any error. Deserialize replaces current only when the file exists, and lets read or
 * format errors escape. XmlSerializer skips static fields and needs the public parameterless
 * constructor.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace LibManufakturzysta.Tools
{
    [Serializable]
    public class MnfConfiguration
    {
        public bool Global_UseToolTips = true;
        /// <summary>
        /// Defaults to the size of the Windows Forms default font.
        /// </summary>
        public double AnnotatorTool_TokensFontSize = Control.DefaultFont.Size;

        public MnfConfiguration()
        {
        }

        public static MnfConfiguration current = new MnfConfiguration();

        public static void Serialize()
        {
            string filename = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml");
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(MnfConfiguration));
                TextWriter w = new StreamWriter(filename);
                s.Serialize(w, current);
                w.Close();
            }
            catch (Exception) { }
        }

        public static void Deserialize()
        {
            string filename = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml");
            if (File.Exists(filename))
            {
                XmlSerializer s = new XmlSerializer(typeof(MnfConfiguration));
                TextReader w = new StreamReader(filename);
                current = (MnfConfiguration)s.Deserialize(w);
                w.Close();
            }
        }
    }
}
