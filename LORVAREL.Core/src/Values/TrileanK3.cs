/*
 * Three-valued logic stored as a byte: False 0, Intermediate 1, True 2. AND takes the minimum, OR
 * the maximum and NOT mirrors the value around 1. Implication is capped at True.
 */
using System;

namespace LORVAREL.Core.Values
{
    public struct TrileanK3 : IComparable, IComparable<TrileanK3>, IEquatable<TrileanK3>
    {
        public static readonly TrileanK3 True = new TrileanK3(2);
        public static readonly TrileanK3 False = new TrileanK3(0);
        public static readonly TrileanK3 Intermediate = new TrileanK3(1);

        private readonly byte val;
        private const byte trueval = 2;

        public static TrileanK3 operator &(TrileanK3 a, TrileanK3 b) => new TrileanK3(Math.Min(a.val, b.val));
        public static TrileanK3 operator |(TrileanK3 a, TrileanK3 b) => new TrileanK3(Math.Max(a.val, b.val));
        /// <summary>
        /// 2 - val maps True to False and back, while Intermediate stays Intermediate.
        /// </summary>
        public static TrileanK3 operator !(TrileanK3 a) => new TrileanK3((byte)(trueval - a.val));

        public static bool operator ==(TrileanK3 a, TrileanK3 b) => a.val == b.val;
        public static bool operator !=(TrileanK3 a, TrileanK3 b) => a.val != b.val;

        /// <summary>
        /// These operators make &amp;&amp; and || usable. Intermediate is neither true nor false,
        /// so "if (x)" does not take the branch for it.
        /// </summary>
        public static bool operator true(TrileanK3 a) => a.val == trueval;
        public static bool operator false(TrileanK3 a) => a.val == 0;

        /// <summary>
        /// Example: Intermediate implies False gives min(2, 2 - 1 + 0) = 1, i.e. Intermediate.
        /// False implies anything gives True.
        /// </summary>
        public static TrileanK3 Implication(TrileanK3 a, TrileanK3 b) => new TrileanK3((byte)Math.Min(trueval, trueval - a.val + b.val));

        private TrileanK3(byte v)
        {
            val = v;
        }

        /// <summary>
        /// Casts directly, so an argument that is not a TrileanK3 throws instead of returning a
        /// comparison.
        /// </summary>
        public int CompareTo(object obj) => val.CompareTo(((TrileanK3)obj).val);
        public int CompareTo(TrileanK3 other) => val.CompareTo(other.val);

        public bool Equals(TrileanK3 other) => val == other.val;
        public override bool Equals(object obj) => obj is TrileanK3 ? Equals((TrileanK3)obj) : false;

        public override int GetHashCode() => val.GetHashCode();

        public override string ToString()
        {
            // Only 0, 1 and 2 are ever constructed. Any other value would print as "true".
            return val switch
            {
                0 => "false",
                1 => "intermediate",
                _ => "true",
            };
        }
    }
}
