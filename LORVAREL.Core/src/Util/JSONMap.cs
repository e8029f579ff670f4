using System.Collections.Generic;

namespace LORVAREL.Core.Util
{
    /// <summary>
    /// Builder for a JSON object: fill it by collection initializer, Add or indexer, then take
    /// <see cref="ToJson"/>. A null value is written as JSON null.
    /// </summary>
    public class JSONMap : Dictionary<string, JSONObject>
    {
        public JSONObject ToJson() => JSONObject.FromMap(this);
    }

    /// <summary>
    /// Builder for a JSON array, the counterpart of <see cref="JSONMap"/>.
    /// </summary>
    public class JSONArray : List<JSONObject>
    {
        public JSONObject ToJson() => JSONObject.FromArray(this);
    }
}
