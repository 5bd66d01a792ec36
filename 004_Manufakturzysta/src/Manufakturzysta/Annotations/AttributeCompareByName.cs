/*
 * Orders Attribute objects by Name using the string's CompareTo.
 */
using System.Collections.Generic;

namespace Manufakturzysta.Annotations
{
    public class AttributeCompareByName : IComparer<Attribute>
    {
        public int Compare(Attribute x, Attribute y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
