namespace LibManufakturzysta.Text
{
    /// <summary>
    /// Selects how Polish characters are written out: UTF-8, Unicode escapes for RTF, their UTF-8
    /// bytes as 8-bit ASCII characters, or their CP1250 byte as one such character.
    /// </summary>
    public enum PolishEncoding
    {
        UTF8,
        UnicodeForRtf,
        ASCII,
        CP1250
    };
}
