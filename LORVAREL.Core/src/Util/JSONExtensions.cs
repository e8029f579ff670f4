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
            // Each element is cast, not converted, so every item must already be a JSONObject at
            // runtime or enumeration throws InvalidCastException.
            return JSON.Array(objects.Cast<JSONObject>().ToArray());
        }

        public static JSONObject ToJsonArray(this JSONObject[] objects)
        {
            return JSON.Array(objects.ToArray());
        }

        public static JSONObject ToJsonArray<T>(this T[] objects)
        {
            return JSON.Array(objects.Cast<JSONObject>().ToArray());
        }
    }
}
