namespace TaggerLib.Warunki
{
    /// <summary>
    /// A condition over operator values, with no inner conditions.
    /// </summary>
    public abstract class ProstyWarunek : Warunek
    {
    }
}
