/*
 * Describes one annotation attribute by name, type and a list of default values. Annotation builds
 * these from schema files, copies group-wide ones with Close, and looks them up with findByName.
 * AreSetsEqual compares two maps from attribute to value.
 */
using System;
using System.Collections.Generic;

namespace Manufakturzysta.Annotations
{
    public class Attribute
    {
        private string name;

        public string Name
        {
            get { return name; }
        }
        private string type;
        private List<string> defaults = new List<string>();

        public List<string> Defaults
        {
            get { return defaults; }
        }

        public Attribute(string name, string type)
        {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// The copy gets its own defaults list, so defaults added to it leave the source unchanged.
        /// </summary>
        public Attribute Close()
        {
            Attribute ret = new Attribute(name, type);
            ret.Defaults.AddRange(defaults);
            return ret;
        }

        /// <summary>
        /// Linear, case-sensitive search that returns the first match, or null when none is found;
        /// an entry with a null Name throws.
        /// </summary>
        public static Attribute findByName(string name, List<Attribute> attributes)
        {
            int i = 0;
            while (i < attributes.Count && !attributes[i].Name.Equals(name))
                ++i;
            if (i < attributes.Count)
                return attributes[i];
            else
                return null;
        }

        /// <summary>
        /// Counts must match first. Then every key of A must be found in B through the
        /// AttributeCompareByName comparer, and its value must be equal. Building either sorted
        /// copy throws ArgumentException if the comparer treats two keys of one set as equal.
        /// </summary>
        public static bool AreSetsEqual(Dictionary<Attribute, string> setA, Dictionary<Attribute, string> setB)
        {
            if (setA.Count != setB.Count)
                return false;
            SortedDictionary<Attribute, string> sortedSetA = new SortedDictionary<Attribute, string>(setA, new AttributeCompareByName());
            SortedDictionary<Attribute, string> sortedSetB = new SortedDictionary<Attribute, string>(setB, new AttributeCompareByName());
            foreach (KeyValuePair<Attribute, string> ptr in sortedSetA)
            {
                if (!sortedSetB.ContainsKey(ptr.Key) || !sortedSetB[ptr.Key].Equals(ptr.Value))
                    return false;
            }
            return true;
        }
    }
}
