namespace LibManufakturzysta.Text
{
    /// <summary>
    /// Selects how Polish characters are written out: UTF-8, Unicode escapes for RTF, or plain
    /// ASCII.
    /// </summary>
    public enum PolishEncoding
    {
        UTF8,
        UnicodeForRtf,
        ASCII
    };
}
