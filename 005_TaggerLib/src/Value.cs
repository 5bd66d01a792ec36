/*
 * Holds a 128-bit value as two 64-bit halves, first and second, which the bitwise operators
 * combine half by half into new Value objects. Ordering compares first, then second. StringValue
 * carries text with both halves at zero. Value's == and != compare that text when both sides are
 * strings, while Equals and GetHashCode look only at the halves.
 */
using System;

namespace TaggerLib
{
    [Serializable]
    public class Value : IEquatable<Value>
    {
        private ulong first;
        public virtual ulong First { get { return this.first; } set { this.first = value; } }
        private ulong second;
        public virtual ulong Second { get { return this.second; } set { this.second = value; } }
        public virtual Boolean IsString { get { return false; } }

        public Value()
        {
            this.first = 0;
            this.second = 0;
        }

        public Value(Value v)
        {
            this.first = v.first;
            this.second = v.second;
        }

        public Value(ulong first, ulong second)
        {
            this.first = first;
            this.second = second;
        }


        /// <summary>
        /// Each bitwise operator returns a new object and leaves its operands unchanged; a null
        /// operand throws NullReferenceException.
        /// </summary>
        public static Value operator |(Value v1, Value v2)
        {
            return new Value(v1.first | v2.first, v1.second | v2.second);
        }

        public static Value operator &(Value v1, Value v2)
        {
            return new Value(v1.first & v2.first, v1.second & v2.second);
        }

        public static Value operator ^(Value v1, Value v2)
        {
            return new Value(v1.first ^ v2.first, v1.second ^ v2.second);
        }

        /// <summary>
        /// Flips all 128 bits, so ~new Value() has both halves equal to ulong.MaxValue.
        /// </summary>
        public static Value operator ~(Value v)
        {
            return new Value(~v.first, ~v.second);
        }

        /// <summary>
        /// A null operand throws, because IsString is read before anything else.
        /// </summary>
        public static bool operator ==(Value v1, Value v2)
        {
            // Two string values compare by their text, as their halves are both 0.
            if (v1.IsString && v2.IsString) return ((StringValue)v1).Value == ((StringValue)v2).Value;
            if ((v1.first == v2.first) && (v1.second == v2.second)) return true;
            else return false;
        }

        public static bool operator !=(Value v1, Value v2)
        {
            if (v1.IsString && v2.IsString) return ((StringValue)v1).Value != ((StringValue)v2).Value;
            if ((v1.first != v2.first) || (v1.second != v2.second)) return true;
            else return false;
        }

        /// <summary>
        /// A lexicographic comparison: (1,0) &gt; (0,9) is true because first decides, (2,3) &gt;
        /// (2,1) is true on second, and equal values give false. String text is not considered.
        /// </summary>
        public static bool operator >(Value v1, Value v2)
        {
            if (v1.first > v2.first) return true;
            else if (v1.first == v2.first)
            {
                if (v1.second > v2.second) return true;
                else return false;
            }
            else return false;
        }

        public static bool operator <(Value v1, Value v2)
        {
            return (v2 > v1);
        }

        /* Metody RÓWNOWAŻNOSCI OBIEKTU **************************/

        public override bool Equals(Object obj)
        {
            // Casts without checking, so a non-Value argument throws InvalidCastException and null
            // throws NullReferenceException. Unlike ==, this compares the halves only.
            return (this.first == ((Value)obj).first) && (this.second == ((Value)obj).second);
        }

        public override int GetHashCode()
        {
            // The sum of the two halves' hashes, so values that Equals treats as equal always hash
            // alike.
            return this.first.GetHashCode() + this.second.GetHashCode();
        }


        /// <summary>
        /// Halves x until it reaches zero and counts the low bits that are 1, at most 64 steps.
        /// Example: 11 is 1011 in binary, giving 3.
        /// </summary>
        public static int BitCount(ulong x)
        {
            int cnt = 0;
            for (; x != 0; x /= 2) if ((x&1)==1) cnt++;
            return cnt;
        }

        public static int BitCount(Value v)
        {
            return (BitCount(v.first) + BitCount(v.second));
        }


        #region IEquatable<Value> Members

        public bool Equals(Value other)
        {
            return this.first == other.first && this.second == other.second;
        }

        #endregion
    }
    
    [Serializable]
    class StringValue : Value
    {
        /// <summary>
        /// Both inherited halves stay 0 from base(), so the text is the only distinguishing data.
        /// </summary>
        private String value;

        public StringValue(String value)
            : base()
        {
            this.value = value;
        }

        public override bool IsString { get { return true; } }
        public String Value { get { return value; } }

        /// <summary>
        /// Used only when both operands are typed as StringValue; through Value references the base
        /// operators run, and they also compare the text.
        /// </summary>
        public static bool operator ==(StringValue sv1, StringValue sv2)
        {
            return sv1.value == sv2.value;
        }

        public static bool operator !=(StringValue sv1, StringValue sv2)
        {
            return sv1.value != sv2.value;
        }
    }
}
