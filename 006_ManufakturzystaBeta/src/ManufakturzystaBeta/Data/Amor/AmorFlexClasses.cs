namespace ManufakturzystaBeta.Data.Amor
{
    /// <summary>
    /// Flexion classes of Amor tags. They share their names and bits with the classes of
    /// TaggerLib.KlasyFleksyjne.
    /// </summary>
    public static class AmorFlexClasses
    {
        public static ulong Parse(string flexClass)
        {
            return TaggerLib.KlasyFleksyjne.Parsuj(flexClass.Trim());
        }

        public static string ToString(ulong flexClass)
        {
            return TaggerLib.KlasyFleksyjne.ToString(flexClass);
        }
    }
}
