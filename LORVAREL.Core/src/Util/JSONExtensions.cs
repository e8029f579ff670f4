/*
 * Builds JSON array values from sequences or arrays through JSON.Array, converting non-JSONObject
 * items with JSON.FromObject in the generic overloads.
 */
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Util
{
    public static class JSONExtensions
    {
        public static JSONObject ToJsonArray(this IEnumerable<JSONObject> objects)
        {
            return JSON.Array(objects.ToArray());
        }

        public static JSONObject ToJsonArray<T>(this IEnumerable<T> objects)
        {
            // JSONObject items are taken as they are; other values are converted.
            return JSON.Array(objects.Select(x => x as JSONObject ?? JSON.FromObject(x)).ToArray());
        }

        public static JSONObject ToJsonArray(this JSONObject[] objects)
        {
            return JSON.Array(objects.ToArray());
        }

        public static JSONObject ToJsonArray<T>(this T[] objects)
        {
            // AsEnumerable makes this bind to the generic sequence overload; without it, the call
            // would pick this array overload again and recurse.
            return objects.AsEnumerable().ToJsonArray();
        }
    }
}
