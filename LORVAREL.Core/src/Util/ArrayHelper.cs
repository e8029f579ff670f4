using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Util
{
    /// <summary>
    /// Helpers for plain arrays.
    /// </summary>
    public static class ArrayHelper
    {
        public static E[] SelectArray<T, E>(T[] src, Func<T, E> selector)
            => Array.ConvertAll(src, x => selector(x));

        /// <summary>
        /// Shallow copy: a new array holding the same elements.
        /// </summary>
        public static T[] CloneCast<T>(T[] src)
            => (T[])src.Clone();

        /// <summary>
        /// The members of the enum in the order of Enum.GetNames.
        /// </summary>
        public static T[] GetValuesFromEnum<T>() where T : struct, Enum
            => Enum.GetValues<T>();

        /// <summary>
        /// Same length and element-wise Equals; two null arrays are equal.
        /// </summary>
        public static bool ArrayEquals<T>(this T[] a, T[] b)
        {
            if (a == null || b == null)
                return a == b;
            return a.SequenceEqual(b);
        }
    }
}
