/*
 * Holds one JSON value as a JSONType tag plus a boxed Value: decimal, double, bool, string, List
 * or Dictionary. Values are made by the static factories, by the implicit conversions, or by
 * FromObject, which checks the runtime type against a lookup table and then walks dictionaries and
 * sequences recursively. The typed accessors read Value back, converting between numbers, strings
 * and bools where the tag allows it and throwing InvalidCastException otherwise. ToJson serializes
 * by recursion; with pretty set, ToPrettyJson writes tab-indented text into one shared
 * StringBuilder. Type and Value have public setters, so every accessor relies on the tag matching
 * what Value holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LORVAREL.Core.Util
{
    public class JSONObject
    {
        /// <summary>
        /// Keyed by exact runtime type, because FromObject looks up obj.GetType(). Derived types
        /// and enums do not match, and an enum then reaches the final throw. Integral types and
        /// decimal become NumberDecimal; float and double become NumberFloat. Keeping string here
        /// matters: string is also IEnumerable, and without this entry it would be turned into an
        /// array of chars.
        /// </summary>
        static Dictionary<Type, Func<object, JSONObject>> _typeConverterBasic = new Dictionary<Type, Func<object, JSONObject>>
        {
            { typeof(byte), FromDecimal },
            { typeof(sbyte), FromDecimal },
            { typeof(short), FromDecimal },
            { typeof(ushort), FromDecimal },
            { typeof(int), FromDecimal },
            { typeof(uint), FromDecimal },
            { typeof(long), FromDecimal },
            { typeof(ulong), FromDecimal },
            { typeof(decimal), FromDecimal },
            { typeof(float), FromFloat },
            { typeof(double), FromFloat },
            { typeof(string), x=> FromString(x.ToString()) },
            { typeof(StringBuilder), x=> FromString(x.ToString()) },
            { typeof(bool), x=> FromBool((bool)x) },
        };

        #region implicitConversions

        public static implicit operator JSONObject(bool b)
        {
            return FromBool(b);
        }

        /// <summary>
        /// An int is tagged NumberDecimal, not NumberFloat.
        /// </summary>
        public static implicit operator JSONObject(int i)
        {
            return FromDecimal(i);
        }

        /// <summary>
        /// The float is widened to double, so 0.1f is stored as about 0.10000000149 rather than
        /// 0.1.
        /// </summary>
        public static implicit operator JSONObject(float f)
        {
            return FromFloat(f);
        }

        public static implicit operator JSONObject(double d)
        {
            return FromFloat(d);
        }

        public static implicit operator JSONObject(string a)
        {
            return FromString(a);
        }

        public static implicit operator JSONObject(JSONArray a)
        {
            return a.ToJson();
        }

        public static implicit operator JSONObject(JSONMap m)
        {
            return m.ToJson();
        }

        public static implicit operator JSONObject(DateTime t)
        {
            return FromDateTime(t);
        }

        #endregion

        #region properties

        public enum JSONType
        {
            String,
            NumberFloat,
            NumberDecimal,
            Array,
            Map,
            Bool,
            Null,
        }

        public JSONType Type { get; set; }
        public object Value { get; set; }


        /// <summary>
        /// Also true when Value is null under a non-Null tag, which can happen because Type and
        /// Value can be set separately.
        /// </summary>
        public bool IsNull => Type == JSONType.Null || Value == null;

        /// <summary>
        /// For a string this is its length, for an array or map its element count, and 1 for any
        /// other non-null scalar. A null Value returns 0 before the switch, so a null payload never
        /// reaches the Array or Map cast.
        /// </summary>
        public int Count
        {
            get
            {
                if (Value == null)
                    return 0;
                return Type switch
                {
                    JSONType.String => Value.ToString().Length,
                    JSONType.Array => Array.Count,
                    JSONType.Map => Map.Count,
                    JSONType.Null => 0,
                    _ => 1,
                };
            }
        }

        /// <summary>
        /// Only an array or map with no elements counts as empty; a null value or an empty string
        /// gives false here.
        /// </summary>
        public bool Empty => Type == JSONType.Array && !Array.Any() || (Type == JSONType.Map && !Map.Any());

        /// <summary>
        /// Wider than Empty: it adds a null Value and blank or whitespace-only strings. Numbers and
        /// bools are never empty.
        /// </summary>
        public bool EmptyNullOrWS =>
            Value == null ||
            Type == JSONType.String && string.IsNullOrWhiteSpace((string)Value) ||
            Type == JSONType.Array && !Array.Any() ||
            Type == JSONType.Map && !Map.Any();

        /// <summary>
        /// Returns the stored dictionary itself, seen through a read-only interface. The exception
        /// message names the CLR type of Value, or "null".
        /// </summary>
        public IReadOnlyDictionary<string, JSONObject> Map
        {
            get
            {
                if (Type == JSONType.Map)
                    return (IReadOnlyDictionary<string, JSONObject>)Value;
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid map");
            }
        }

        public IReadOnlyList<JSONObject> Array
        {
            get
            {
                if (Type == JSONType.Array)
                    return (IReadOnlyList<JSONObject>)Value;
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid array");
            }
        }

        /// <summary>
        /// Numbers go through Decimal, so a NumberFloat outside decimal range, or NaN, throws
        /// OverflowException from Convert.ToDecimal. A bool gives "1" or "0", not "true" or
        /// "false".
        /// </summary>
        public string String
        {
            get
            {
                if (Type == JSONType.Null || Value == null)
                    return null;
                if (Type == JSONType.String)
                    return Value.ToString();
                if (Type == JSONType.NumberDecimal || Type == JSONType.NumberFloat)
                    return Decimal.ToString(CultureInfo.InvariantCulture);
                if (Type == JSONType.Bool)
                    return Bool ? "1" : "0";
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid string");
            }
        }

        /// <summary>
        /// A string is parsed with the invariant culture, so '.' is the decimal point whatever the
        /// current culture is.
        /// </summary>
        public decimal Decimal
        {
            get
            {
                // The tuple is only a switch target; each case tests v.Type in its when-guard, and
                // Value is read directly.
                switch ((Type, Value))
                {
                    case var v when v.Type == JSONType.NumberDecimal || v.Type == JSONType.NumberFloat:
                        return Convert.ToDecimal(Value, CultureInfo.InvariantCulture);
                    case var v when v.Type == JSONType.String:
                        return Decimal.Parse((string)Value, CultureInfo.InvariantCulture);
                    default:
                        throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid decimal");
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds a number to the nearest integer, with ties going to even: 2.5
        /// gives 2 and 3.5 gives 4. A string goes through Int32.Parse instead, so "2.5" throws
        /// FormatException.
        /// </summary>
        public int Int
        {
            get
            {
                switch ((Type, Value))
                {
                    case var v when v.Type == JSONType.NumberDecimal || v.Type == JSONType.NumberFloat:
                        return Convert.ToInt32(Value, CultureInfo.InvariantCulture);
                    case var v when v.Type == JSONType.String:
                        return Int32.Parse((string)Value, CultureInfo.InvariantCulture);
                    default:
                        throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid int");
                }
            }
        }

        /// <summary>
        /// These return null only when IsNull holds; any other tag still goes through Int or Double
        /// and can throw.
        /// </summary>
        public int? IntOrNull => IsNull ? (int?)null : Int;
        public double? DoubleOrNull => IsNull ? (double?)null : Double;

        /// <summary>
        /// Same rules as Int, widened to 64 bits; the same rounding applies to fractional numbers.
        /// </summary>
        public long Long
        {
            get
            {
                switch ((Type, Value))
                {
                    case var v when v.Type == JSONType.NumberDecimal || v.Type == JSONType.NumberFloat:
                        return Convert.ToInt64(Value, CultureInfo.InvariantCulture);
                    case var v when v.Type == JSONType.String:
                        return Int64.Parse((string)Value, CultureInfo.InvariantCulture);
                    default:
                        throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid long");
                }
            }
        }

        /// <summary>
        /// A NumberDecimal converted to double can lose digits beyond about 15 to 17 significant
        /// places.
        /// </summary>
        public double Double
        {
            get
            {
                switch ((Type, Value))
                {
                    case var v when v.Type == JSONType.NumberDecimal || v.Type == JSONType.NumberFloat:
                        return Convert.ToDouble(Value, CultureInfo.InvariantCulture);
                    case var v when v.Type == JSONType.String:
                        return Double.Parse((string)Value, CultureInfo.InvariantCulture);
                    default:
                        throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid double");
                }
            }
        }

        /// <summary>
        /// A bool is returned unchanged, and any nonzero number is true, so 0.0 is false and 0.5 is
        /// true. A string is compared after trimming and lowercasing, so " OFF " gives false.
        /// </summary>
        public bool Bool
        {
            get
            {
                switch ((Type, Value))
                {
                    case var v when v.Type == JSONType.Bool:
                        return (bool)Value;
                    case var v when v.Type == JSONType.NumberFloat || v.Type == JSONType.NumberDecimal:
                        return Convert.ToDecimal(Value, CultureInfo.InvariantCulture) != 0m;
                    case var v when v.Type == JSONType.String:
                        switch (Value.ToString().ToLowerInvariant().Trim())
                        {
                            case "1":
                            case "yes":
                            case "on":
                                return true;
                            case "0":
                            case "no":
                            case "off":
                            case "false":
                                return false;
                            default:
                                // Any other non-blank text counts as true, so "nein"
                                // returns true; only blank text gives false.
                                return !String.IsNullOrWhiteSpace(Value.ToString());
                        }
                    default:
                        throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid bool");
                }
            }
        }

        /// <summary>
        /// Takes the text before the first space or 'T', splits it on '-', and reads year, month
        /// and day from it. Any time part is dropped, and the result's Kind is Unspecified. Fewer
        /// than three date parts throws IndexOutOfRangeException.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (Type == JSONType.String)
                {
                    var a = ((string)Value).Trim().Split(new char[] { ' ', 'T' })[0].Split('-');
                    return new DateTime(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2]));
                }
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid date");
            }
        }

        public DateTime DateTime
        {
            get
            {
                if (Type == JSONType.String)
                {
                    // The limit of 2 keeps everything after the first separator together as the
                    // time part.
                    var tmp = ((string)Value).Trim().Split(new char[] { ' ', 'T' }, 2);
                    var date = tmp[0].Split('-');
                    if (tmp.Length > 1)
                    {
                        // Fractional seconds after '.' are dropped and seconds are optional. Each
                        // part must be plain digits, so a trailing zone suffix makes int.Parse
                        // throw.
                        var time = tmp[1].Split('.')[0].Split(':');

                        return new DateTime(int.Parse(date[0]), int.Parse(date[1]), int.Parse(date[2]),
                            int.Parse(time[0]), int.Parse(time[1]),
                            time.Length > 2 ? int.Parse(time[2]) : 0);
                    }
                    return new DateTime(int.Parse(date[0]), int.Parse(date[1]), int.Parse(date[2]));
                }
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid datetime");
            }
        }

        /// <summary>
        /// Parses exactly like DateTime but marks the result as UTC. No offset is applied; the
        /// digits are used as they stand.
        /// </summary>
        public DateTime DateTimeUTC
        {
            get
            {
                if (Type == JSONType.String)
                {
                    var tmp = ((string)Value).Trim().Split(new char[] { ' ', 'T' }, 2);
                    var date = tmp[0].Split('-');

                    if (tmp.Length > 1)
                    {
                        var time = tmp[1].Split('.')[0].Split(':');

                        return new DateTime(int.Parse(date[0]), int.Parse(date[1]), int.Parse(date[2]),
                            int.Parse(time[0]), int.Parse(time[1]),
                            time.Length > 2 ? int.Parse(time[2]) : 0, DateTimeKind.Utc);
                    }
                    return new DateTime(int.Parse(date[0]), int.Parse(date[1]), int.Parse(date[2]), 0, 0, 0, DateTimeKind.Utc);
                }
                throw new InvalidCastException("Type " + (Value?.GetType()?.FullName ?? "null") + " is not a valid datetime utc");
            }
        }

        /// <summary>
        /// Unlike Bool, this never converts and never throws: "yes" or the number 1 give false, and
        /// only a Bool tag holding true gives true.
        /// </summary>
        public bool IsTrue => Type == JSONType.Bool && (bool)Value;

        #endregion

        #region Constructors

        public JSONObject()
        { }

        /// <summary>
        /// Builds a new instance on every read, so changing one result's Type or Value does not
        /// affect any other.
        /// </summary>
        public static JSONObject Null => new JSONObject { Type = JSONType.Null, Value = null };

        public static JSONObject EmptyMap()
        {
            return FromMap(new Dictionary<string, JSONObject>());
        }

        /// <summary>
        /// Convert.ToDecimal holds every integral type exactly, including ulong.MaxValue.
        /// </summary>
        public static JSONObject FromDecimal(object x)
        {
            return new JSONObject { Type = JSONType.NumberDecimal, Value = Convert.ToDecimal(x) };
        }

        public static JSONObject FromFloat(object x)
        {
            return new JSONObject { Type = JSONType.NumberFloat, Value = Convert.ToDouble(x) };
        }

        public static JSONObject FromBool(bool x)
        {
            return new JSONObject { Type = JSONType.Bool, Value = x };
        }

        /// <summary>
        /// A null string becomes a Null-tagged value instead of a String-tagged one.
        /// </summary>
        public static JSONObject FromString(string x)
        {
            return new JSONObject { Type = x != null ? JSONType.String : JSONType.Null, Value = x };
        }

        /// <summary>
        /// Stores the time as text to the minute; seconds and Kind are lost, so reading it back
        /// through DateTime gives 0 seconds.
        /// </summary>
        public static JSONObject FromDateTime(DateTime time)
        {
            return new JSONObject { Type = JSONType.String, Value = time.ToString("yyyy-MM-dd HH:mm") };
        }

        /// <summary>
        /// Copies the sequence into a new List, so later changes to the caller's collection do not
        /// show here; the element objects themselves are shared. A null argument throws
        /// ArgumentNullException from the List constructor.
        /// </summary>
        public static JSONObject FromArray(IEnumerable<JSONObject> array)
        {
            var list = new List<JSONObject>(array);
            return new JSONObject { Type = JSONType.Array, Value = list };
        }

        /// <summary>
        /// Copies the dictionary for the same reason as FromArray.
        /// </summary>
        public static JSONObject FromMap(Dictionary<string, JSONObject> map)
        {
            var dict = new Dictionary<string, JSONObject>(map);
            return new JSONObject { Type = JSONType.Map, Value = dict };
        }

        /// <summary>
        /// The checks run in a fixed order: null, an existing JSONObject (returned as the same
        /// instance), exact basic types, IDictionary, then IEnumerable. Dictionaries must come
        /// before sequences because they are enumerable too. Anything else throws
        /// InvalidOperationException.
        /// </summary>
        [Obsolete]

        public static JSONObject FromObject(object obj)
        {
            if (obj == null)
            {
                return Null;
            }

            if (obj is JSONObject obj2)
            {
                return obj2;
            }

            var objType = obj.GetType();

            if (_typeConverterBasic.TryGetValue(objType, out var convBasic))
            {
                return convBasic(obj);
            }

            if (obj is IDictionary x)
            {
                var dict = new Dictionary<string, JSONObject>(x.Count);
                // A key that is not a string throws. Null values become Null objects through the
                // recursive call.
                foreach (DictionaryEntry item in x)
                {
                    if (item.Key is string str)
                    {
                        dict.Add(str, FromObject(item.Value));
                    }
                    else
                    {
                        throw new InvalidOperationException("The keys must be strings.");
                    }
                }
                return FromMap(dict);
            }

            if (obj is IEnumerable y)
            {
                List<JSONObject> arr;
                // Pre-sizes the list when the count is known up front; other sequences grow as
                // they are enumerated.
                if (y is ICollection col)
                {
                    arr = new List<JSONObject>(col.Count);
                }
                else
                {
                    arr = new List<JSONObject>();
                }

                foreach (var item in y)
                {
                    arr.Add(FromObject(item));
                }
                return FromArray(arr);
            }
            throw new InvalidOperationException();
        }

        #endregion

        #region indexers

        /// <summary>
        /// A wrong tag throws InvalidCastException from Array or Map. An index out of range throws
        /// ArgumentOutOfRangeException, and a missing key throws KeyNotFoundException.
        /// </summary>
        public JSONObject this[int index] => Array[index];

        public JSONObject this[string name] => Map[name];

        public bool HasDictKey(string key) => Type == JSONType.Map && Map.ContainsKey(key);

        /// <summary>
        /// Returns false both when the key is missing and when this is not a map, so it never
        /// throws.
        /// </summary>
        public bool TryGetValue(string key, out JSONObject value)
        {
            if (HasDictKey(key))
            {
                value = this[key];
                return true;
            }
            value = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Scalars give Value.ToString(), so a string comes out without quotes and a double uses
        /// the current culture, unlike ToJson.
        /// </summary>
        public override string ToString()
            => Type switch
            {
                JSONType.Null => "null",
                JSONType.Array => ToJson(),
                JSONType.Map => ToJson(),
                _ => Value.ToString(),
            };

        /// <summary>
        /// Numbers are written with the invariant culture. A decimal keeps its scale, so 1.50m
        /// gives "1.50", while a double 1.0 gives "1". A null map value is written as null.
        /// </summary>
        public string ToJson(bool pretty = false)
        {
            if (pretty)
            {
                var sb = new StringBuilder();
                ToPrettyJson(sb);
                return sb.ToString();
            }
            else
            {
                return Type switch
                {
                    JSONType.Null => "null",
                    JSONType.Bool => (Bool ? "true" : "false"),
                    JSONType.NumberFloat => Double.ToString(CultureInfo.InvariantCulture),
                    JSONType.NumberDecimal => Decimal.ToString(CultureInfo.InvariantCulture),
                    JSONType.String => "\"" + JSON.EscapeString(String) + "\"",
                    JSONType.Array => "[" + string.Join(",", Array.Select(x => x.ToJson())) + "]",
                    JSONType.Map => "{" + string.Join(",", Map.Select(x => "\"" + JSON.EscapeString(x.Key) + "\":" + (x.Value?.ToJson() ?? "null"))) + "}",
                    _ => "",
                };
            }
        }

        #region PrettyString

        /// <summary>
        /// baseIndent is the number of tabs written before the value itself, and childIndent is the
        /// indent for lines nested inside it. Array elements are called with (childIndent,
        /// childIndent + 1), so each element writes its own leading tabs. Map values are called
        /// with baseIndent 0 because they continue the key's line. Example: a top map called with
        /// (0, 1) puts its keys at one tab; a nested map value gets (0, 2), puts its keys at two
        /// tabs and closes at one tab.
        /// </summary>
        private void ToPrettyJson(StringBuilder sb, int baseIndent = 0, int childIndent = 1)
        {
            for (var i = 0; i < baseIndent; i++)
            {
                sb.Append("\t");
            }

            switch (Type)
            {
                case JSONType.Null:
                    sb.Append("null");
                    break;

                case JSONType.Bool:
                    sb.Append(Bool ? "true" : "false");
                    break;

                case JSONType.NumberFloat:
                    sb.Append(Double.ToString(CultureInfo.InvariantCulture));
                    break;

                case JSONType.NumberDecimal:
                    sb.Append(Decimal.ToString(CultureInfo.InvariantCulture));
                    break;

                case JSONType.String:
                    sb.Append('"').Append(JSON.EscapeString(String)).Append('"');
                    break;

                case JSONType.Array:
                    if (Count == 0)
                    {
                        sb.Append("[]");
                    }
                    else
                    {
                        sb.Append("[\n");
                        var first = true;
                        foreach (var obj in Array)
                        {
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                sb.Append(",\n");
                            }

                            // A null element gets baseIndent + 1 tabs, while non-null elements get
                            // childIndent tabs; at the top level, called with (0, 1), both come to
                            // one tab.
                            if (obj == null)
                            {
                                for (var i = 0; i < (baseIndent + 1); i++)
                                {
                                    sb.Append("\t");
                                }
                                sb.Append("null");
                            }
                            else
                            {
                                obj.ToPrettyJson(sb, childIndent, childIndent + 1);
                            }
                        }
                        sb.Append("\n");
                        // sb holds at least "[\n" at this point, so only baseIndent decides
                        // whether the closing bracket steps back one level.
                        if (baseIndent == 0 && sb.Length != 0)
                        {
                            childIndent--;
                        }
                        for (var i = 0; i < childIndent; i++)
                        {
                            sb.Append("\t");
                        }
                        sb.Append("]");
                    }
                    break;

                case JSONType.Map:
                    if (Count == 0)
                    {
                        sb.Append("{}");
                    }
                    else
                    {
                        sb.Append("{\n");
                        var first = true;
                        foreach (var obj in Map)
                        {
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                sb.Append(",\n");
                            }

                            for (var i = 0; i < childIndent; i++)
                            {
                                sb.Append("\t");
                            }
                            sb.Append("\"" + JSON.EscapeString(obj.Key) + "\": ");

                            // The key and ": " are already on this line, so nested values start
                            // with zero leading tabs.
                            if (obj.Value == null)
                            {
                                sb.Append("null");
                            }
                            else
                            {
                                if (obj.Value.Type == JSONType.Map)
                                {
                                    obj.Value.ToPrettyJson(sb, 0, childIndent + 1);
                                }
                                else
                                {
                                    obj.Value.ToPrettyJson(sb, 0, childIndent + 1);
                                }
                            }
                        }
                        sb.Append("\n");
                        // A map called with baseIndent 0 closes one level above its keys;
                        // otherwise it closes at its own baseIndent.
                        if (baseIndent == 0 && sb.Length != 0)
                        {
                            childIndent--;
                        }
                        else
                        {
                            childIndent = baseIndent;
                        }
                        for (var i = 0; i < childIndent; i++)
                        {
                            sb.Append("\t");
                        }
                        sb.Append("}");
                    }
                    break;
            }
        }

        #endregion
    }
}
