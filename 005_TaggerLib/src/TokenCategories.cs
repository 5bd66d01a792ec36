namespace TaggerLib
{
    /// <summary>
    /// Kind of characters a token's orth is made of; Unknow means not worked out yet.
    /// </summary>
    public enum TokenCategories
    {
        Unknow,
        Symbols,
        Number,
        Mixed,
        LowerCase,
        UpperCase,
        CamelCase,
        Empty
    }
}
