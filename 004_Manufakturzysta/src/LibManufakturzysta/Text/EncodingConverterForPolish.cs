using System.Text;

namespace LibManufakturzysta.Text
{
    /// <summary>
    /// Rewrites the Polish letters of a text from one form to another: UTF8 is the letter itself,
    /// UnicodeForRtf its RTF escape (\u261?), ASCII its UTF-8 bytes read one 8-bit character a byte,
    /// and CP1250 its Windows-1250 byte read as one 8-bit character. Other characters stay.
    /// </summary>
    public static class EncodingConverterForPolish
    {
        private const string letters = "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ";
        private static readonly byte[] cp1250 = {
            0xB9, 0xE6, 0xEA, 0xB3, 0xF1, 0xF3, 0x9C, 0x9F, 0xBF,
            0xA5, 0xC6, 0xCA, 0xA3, 0xD1, 0xD3, 0x8C, 0x8F, 0xAF };

        private static string Form(int i, PolishEncoding encoding)
        {
            switch (encoding)
            {
                case PolishEncoding.UnicodeForRtf:
                    return "\\u" + (int)letters[i] + "?";
                case PolishEncoding.ASCII:
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in Encoding.UTF8.GetBytes(letters.Substring(i, 1))) sb.Append((char)b);
                    return sb.ToString();
                case PolishEncoding.CP1250:
                    return ((char)cp1250[i]).ToString();
                default:
                    return letters.Substring(i, 1);
            }
        }

        public static string ConvertText(PolishEncoding from, PolishEncoding to, string text)
        {
            if (from == to) return text;
            for (int i = 0; i < letters.Length; i++)
                text = text.Replace(Form(i, from), Form(i, to));
            return text;
        }
    }
}
