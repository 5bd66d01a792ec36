namespace LibManufakturzysta.Text
{
    /// <summary>
    /// Selects how Polish characters are written out: UTF-8, Unicode escapes for RTF, plain
    /// ASCII, or CP1250.
    /// </summary>
    public enum PolishEncoding
    {
        UTF8,
        UnicodeForRtf,
        ASCII,
        CP1250
    };
}
