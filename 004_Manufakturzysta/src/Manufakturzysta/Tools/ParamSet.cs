using System;
using System.Collections.Generic;

namespace Manufakturzysta.Tools
{
    /// <summary>
    /// Klasa ułatwiajaca określenie zestawu parametrów, z którymi
    /// uruchomiono Manufakturzystę.
    /// </summary>
    public class ParamSet
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();

        /// <summary>
        /// Inicjuje zestaw parametrów, które nie mogą zawierać
        /// nazwy pliku z danymi (gdyż one nie poprzedzone są kluczem).
        /// </summary>
        public ParamSet()
        {
        }

        /// <summary>
        /// Pożądane parametry są poprzedzone myślnikami.
        /// </summary>
        /// <param name="line"></param>
        public void SetFromCommandLine(string line)
        {
            // Splitting on single spaces means values containing spaces are broken apart, and
            // double spaces produce empty parts that are ignored.
            string[] parts = line.Split(' ');
            SetFromArray(parts);
        }

        public void SetFromArray(string[] parts)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];

                // A lone "-" is not a key; any other part starting with a dash is a key with its
                // dash removed.
                if (part.StartsWith("-") && part.Length > 1)
                {
                    string key = part.Substring(1);
                    string value = "";
                    // The next part becomes the value only if it is not itself a key, so "-a -b x"
                    // gives a with an empty value and b with "x".
                    if (i + 1 < parts.Length && !parts[i + 1].StartsWith("-"))
                        value = parts[i + 1];
                    // Dictionary.Add throws if the same key appears twice.
                    attributes.Add(key, value);
                }

            }
        }

        public bool IsSet(string name)
        {
            return attributes.ContainsKey(name);
        }

        public string Get(string name)
        {
            // Throws KeyNotFoundException for a missing key; check IsSet first.
            return attributes[name];
        }
    }
}
