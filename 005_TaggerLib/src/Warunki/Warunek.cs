namespace TaggerLib.Warunki
{
    /// <summary>
    /// A condition checked against a sentence.
    /// </summary>
    public abstract class Warunek
    {
        public abstract bool Sprawdź(Sentence zdanie);
    }
}
