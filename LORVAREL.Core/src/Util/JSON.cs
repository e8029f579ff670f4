/*
 * Converts between JSON text, a tree of JSONObject values, and ordinary CLR objects. Parsing goes
 * from Parse into ParseType, which looks at the character under a cursor passed by ref. It reads a
 * string, number or bare word in place, or hands off to ParseMap and ParseArray. Those call back
 * into ParseType for each member and leave the cursor just past their closing bracket. In the
 * other direction, FromObject picks a JSONObject shape by the runtime type of its argument and
 * recurses through FromArray, FromDict and the reflection-based FromOwnClass, while
 * ParseJSONObject rebuilds numbers, lists, arrays and field-populated instances from a JSONObject
 * tree for a requested type.
 */
using System;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


namespace LORVAREL.Core.Util
{
	/// <summary>
	/// Static helper whose only shared data are the read-only escape table and the constants, so
	/// its methods need no setup or call order.
	/// </summary>
	public class JSON
	{
		/// <summary>
		/// Four-digit year, two-digit month and day, then 24-hour hours and minutes with no
		/// seconds.
		/// </summary>
		public const string DateTimeStringFormat = "yyyy-MM-dd HH:mm";
		/// <summary>
		/// Same date layout as above without the time part.
		/// </summary>
		public const string DateStringFormat = "yyyy-MM-dd";

		/// <summary>
		/// Maps the character after a backslash to the character it stands for. Backslash, slash
		/// and single quote have no entry; UnescapeString's fallback keeps the character after the
		/// backslash, which gives the same result for them.
		/// </summary>
		private static readonly Dictionary<char, char> unescape = new Dictionary<char, char>() {
			{ '0', '\0' },
			{ 'a', '\a' },
			{ 'b', '\b' },
			{ 't', '\t' },
			{ 'n', '\n' },
			{ 'v', '\v' },
			{ 'f', '\f' },
			{ 'r', '\r' },
			{ '"', '"' }
		};


		public static JSONObject Map(params (string, JSONObject)[] objects)
		{
			// ToDictionary throws ArgumentException when two pairs share a name and
			// ArgumentNullException for a null name, so names must be unique and non-null.
			var dict = objects.ToDictionary(
				x => x.Item1,
				y => y.Item2);
			var map = JSONObject.FromMap(dict);
			return map;
		}

		public static JSONObject Map(params KeyValuePair<string, JSONObject>[] objects)
		{
			// Same conversion as the tuple overload, with the same rules for duplicate and null
			// keys.
			var dict = objects.ToDictionary(
				x => x.Key,
				y => y.Value);
			var map = JSONObject.FromMap(dict);
			return map;
		}

		public static JSONObject Array(params JSONObject[] objects)
		{
			return JSONObject.FromArray(objects);
		}

		public static JSONObject String(string value, bool allowNull = true)
		{
			// A null value becomes an empty string when allowNull is true; with allowNull false
			// the null itself is passed to FromString. Non-null values pass through unchanged.
			return JSONObject.FromString(value ?? (allowNull ? "" : null));
		}

		public static JSONObject Int(object value)
		{
			// The object is handed over unconverted; FromObject uses the same call for every
			// integer type and decimal.
			return JSONObject.FromDecimal(value); ;
		}

		public static JSONObject Float(object value)
		{
			return JSONObject.FromFloat(value); ;
		}

		/// <summary>
		/// Advances cur over whitespace, testing each character as a one-character string with
		/// IsNullOrWhiteSpace. There is no end-of-text check, so if only whitespace remains the
		/// indexer throws IndexOutOfRangeException, which TryParse turns into false.
		/// </summary>
		static int SkipWhiteSpace(string json, int cur)
		{
			while (string.IsNullOrWhiteSpace(json[cur].ToString()))
			{
				cur++;
			}
			return cur;
		}

		public static string EscapeString(string s)
		{
			// Backslashes are doubled first; done later, the backslashes added for \b, \n and the
			// rest would be doubled again. Example: a tab followed by a quote becomes the four
			// characters \t\". Other control characters, such as \0 or \v, are left raw.
			return (s.Replace(@"\", @"\\")
				 .Replace("\b", @"\b")
				 .Replace("\f", @"\f")
				 .Replace("\n", @"\n")
				 .Replace("\r", @"\r")
				 .Replace("\t", @"\t")
				 .Replace("\"", "\\\""));
		}

		/// <summary>
		/// Reverses escapes inside a string body whose quotes have already been stripped.
		/// </summary>
		static string UnescapeString(string str)
		{
			StringBuilder sb = new StringBuilder(str.Length);
			for (int i = 0; i < str.Length; ++i)
			{
				char c = str[i];
				// A backslash that is the last character fails this test and is appended as a
				// plain character.
				if (c == '\\' && i < str.Length - 1)
				{
					if (str[i + 1] == 'u')
					{
						var hex = unchecked((char)Convert.ToInt32(str.Substring(i + 2, 4), 16));
						sb.Append(hex);
						// Skips the 'u' and the four digits; with the loop's ++i, six characters
						// are consumed in all.
						i += 5;
					}
					else if (unescape.ContainsKey(str[i + 1]))
					{
						// Moves onto the escape letter, so a backslash followed by 'n' appends one
						// newline.
						++i;
						sb.Append(unescape[str[i]]);
					}
					else
					{
						// unknown character just ignore the \
						++i;
						// Drops the backslash and keeps the next character, so \\ becomes one
						// backslash and \/ becomes /.
						sb.Append(str[i]);
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// Parse the provided JSON string into a JSONObject 
		/// </summary>
		/// <param name="json">The JSON string to parse.</param>
		/// <returns>Returns a <see cref="JSONObject"/> representing the provided json string argument</returns>
		public static JSONObject Parse(string json)
		{
			// Trimming is needed because ParseType reads the character at cur before skipping
			// whitespace, so cursor 0 must sit on the value itself. Empty input throws
			// IndexOutOfRangeException. Only the first complete value is read, and whatever
			// follows it is not examined.
			json = json.Trim();
			int cur = 0;
			return ParseType(json, ref cur);
		}

		/// <summary>
		/// This function will try to parse the provided JSON string into a <see cref="JSONObject"/>.
		/// If parsing fails because of invalid input, this function will catch the exception and
		/// return null / false instead.
		/// </summary>
		/// <param name="text">The input JSON text</param>
		/// <returns>returns whether the parsing succeeded or not</returns>
		public static bool TryParse(string text, out JSONObject json)
		{
			// Null, empty and whitespace-only text is rejected up front without calling Parse.
			if (string.IsNullOrWhiteSpace(text))
			{
				json = null;
				return false;
			}
			try
			{
				json = Parse(text);
				return true;
			}
			catch (Exception)
			{
				// Any parser exception reports failure with json set to null, for example
				// IndexOutOfRangeException on truncated input or FormatException from a malformed
				// number.
				json = null;
				return false;
			}
		}

		/// <summary>
		/// Reads a quoted member name inside a map. Callers skip whitespace first, so first is the
		/// opening quote, which may be double or single. The name ends at the next matching quote
		/// found by IndexOf. Example: at 'ab':1 it returns ab and leaves cur on the colon.
		/// </summary>
		static string ParseName(string json, ref int cur)
		{
			var first = json[cur];
			cur = SkipWhiteSpace(json, cur);
			if (first == '"' || first == '\'')
			{
				var terminator = first;

				var nextName = json.IndexOf(terminator, cur + 1); // name terminator
				var str = json.Substring(cur + 1, nextName - cur - 1);
				cur = nextName + 1; //colon
				return UnescapeString(str);
			}
			else
			{
				// Unquoted names are rejected with a plain Exception, which ParseMap lets
				// propagate.
				throw new Exception();
			}
		}

		/// <summary>
		/// Reads one value starting at cur, choosing its kind by the first character, and leaves
		/// cur on the first character after it.
		/// </summary>
		static JSONObject ParseType(string json, ref int cur)
		{
			var first = json[cur];
			cur = SkipWhiteSpace(json, cur);
			object value;
			JSONObject.JSONType curtype;
			if (first == '"' || first == '\'')
			{
				var terminator = first;

				// Scans to the matching closing quote, and a backslash jumps two places so an
				// escaped quote does not end the string. For "a\"b" the scan steps over the
				// escaped quote and yields body a\"b, which unescapes to a"b. "" stops at once
				// with an empty body.
				int pos = cur + 1;
				var next = json[pos];
				while (next != terminator)
				{
					if (next == '\\')
					{
						next = json[pos = pos + 2];
						continue;
					}
					next = json[pos = pos + 1];
				}
				var str = json.Substring(cur + 1, pos - cur - 1);
				value = UnescapeString(str);
				curtype = JSONObject.JSONType.String;
				cur = pos + 1; // skip over that final "
			}
			else if (first == '{')
			{
				// ParseMap starts on the brace and moves cur past the closing brace.
				value = ParseMap(json, ref cur);
				curtype = JSONObject.JSONType.Map;
			}
			else if (first == '[')
			{
				value = ParseArray(json, ref cur);
				curtype = JSONObject.JSONType.Array;
			}
			else if ((first >= '0' && first <= '9') || first == '-')
			{
				// Collects a run of digits, dots and minus signs; exponents and plus signs are not
				// part of the run. The '\0' sentinel stops the loop at the end of the text.
				int pos = cur;
				var next = json[pos];
				while (((next >= '0' && next <= '9') || next == '.') == true || next == '-')
				{
					next = (pos = pos + 1) < json.Length ? json[pos] : '\0';
				}
				var str = json.Substring(cur, pos - cur);
				// A dot selects double, otherwise the number is a decimal: 42 gives decimal 42 and
				// 0.2579 gives double 0.2579.
				var f = str.Contains('.');

				// A trailing m or M is consumed and forces decimal even with a dot, so 1.5m gives
				// decimal 1.5. str was cut before the suffix, so the number parsers never see it.
				if (pos < json.Length && (json[pos] == 'm' || json[pos] == 'M'))
				{
					// decimal
					pos += 1;
					f = false;
				}
				cur = pos;

				if (f)
				{
					// Invariant culture keeps the dot as the decimal separator whatever the
					// machine's locale. Runs such as 1-2 or 1.2.3 throw FormatException.
					var dec = double.Parse(str, CultureInfo.InvariantCulture);
					value = dec;
					curtype = JSONObject.JSONType.NumberFloat;
				}
				else
				{
					var dec = decimal.Parse(str, CultureInfo.InvariantCulture);
					value = dec;
					curtype = JSONObject.JSONType.NumberDecimal;
				}
			}
			else if (char.IsLetter(first))
			{
				// Reads a run of letters and lowercases it, so TRUE, Yes and off all match the
				// table below.
				int pos = cur;
				var next = json[pos];
				while (char.IsLetter(next) == true)
				{
					next = (pos = pos + 1) < json.Length ? json[pos] : '\0';
				}
				var str = json.Substring(cur, pos - cur).ToLower();
				// Besides true, false and null, the words on and yes read as true and off and no
				// read as false.
				Dictionary<string, object> literals = new Dictionary<string, object>()
				{
					{ "true", true },
					{ "on", true },
					{ "yes", true },
					{ "false", false },
					{ "off", false },
					{ "no", false },
					{ "null", null }
				};
				if (literals.ContainsKey(str))
				{
					cur = pos;
					value = literals[str];
					// null is the only literal with a null value, which is how it gets the Null
					// type.
					if (value == null)
					{
						curtype = JSONObject.JSONType.Null;
					}
					else
					{
						curtype = JSONObject.JSONType.Bool;
					}
				}
				else
				{
					// Unrecognised words leave cur unchanged and throw ArgumentException.
					throw new ArgumentException("unknown constant " + str);
				}
			}
			else
			{
				// Any other first character, such as '+' or '.', cannot start a value here.
				throw new InvalidOperationException("Not well formed json");
			}
			return new JSONObject()
			{
				Type = curtype,
				Value = value
			};
		}

		/// <summary>
		/// Reads a map with cur on its opening brace and returns with cur just past the closing
		/// brace.
		/// </summary>
		static Dictionary<string, JSONObject> ParseMap(string json, ref int cur)
		{
			Dictionary<string, JSONObject> map = new Dictionary<string, JSONObject>();
			cur = cur + 1;
			while (string.IsNullOrWhiteSpace(json[cur].ToString()))
			{
				cur = cur + 1;
			}
			// For {} this loop is skipped entirely and an empty dictionary is returned.
			while (json[cur] != '}')
			{
				cur = SkipWhiteSpace(json, cur);
				var name = ParseName(json, ref cur);
				cur = SkipWhiteSpace(json, cur);
				if (json[cur] != ':')
				{
					throw new Exception();
				}
				cur = cur + 1;
				cur = SkipWhiteSpace(json, cur);
				var nextType = ParseType(json, ref cur);
				// Assignment rather than Add, so a repeated name keeps its last value.
				map[name] = nextType;
				cur = SkipWhiteSpace(json, cur);

				// The comma between members is optional, so {"a":1 "b":2} is accepted. A trailing
				// comma before the brace is also accepted, because the check below then finds the
				// brace.
				if (json[cur] == ',')
				{
					cur = cur + 1;
				}
				cur = SkipWhiteSpace(json, cur);
				if (json[cur] == '}')
				{
					break;
				}
				cur = SkipWhiteSpace(json, cur);
			}
			// Steps over the closing brace for the caller.
			cur = cur + 1;
			return map;
		}

		/// <summary>
		/// Follows the same pattern as ParseMap. cur starts on the opening bracket, commas between
		/// elements are optional, a trailing comma is tolerated, [] yields an empty list, and cur
		/// ends just past the closing bracket.
		/// </summary>
		static List<JSONObject> ParseArray(string json, ref int cur)
		{
			List<JSONObject> list = new List<JSONObject>();
			cur = cur + 1;
			while (string.IsNullOrWhiteSpace(json[cur].ToString()))
			{
				cur = cur + 1;
			}
			while (json[cur] != ']')
			{
				cur = SkipWhiteSpace(json, cur);
				list.Add(
					ParseType(json, ref cur)
				);
				cur = SkipWhiteSpace(json, cur);

				if (json[cur] == ',')
				{
					cur = cur + 1;
				}
				cur = SkipWhiteSpace(json, cur);
				if (json[cur] == ']')
				{
					break;
				}
				cur = SkipWhiteSpace(json, cur);
			}
			cur = cur + 1;
			return list;
		}
		
		/// <summary>
		/// This function is used to serialize all supported C# Types into a JSONObject.
		/// </summary>
		/// <remarks>
		/// This function will try to turn their input into one of the supported types 
		/// from <see cref="JSONObject.JSONType"/>.
		/// All supported C# Types are:
		/// <list>
		/// <item><description>sbyte</description></item>
		/// <item><description>byte</description></item>
		/// <item><description>short</description></item>
		/// <item><description>ushort</description></item>
		/// <item><description>int</description></item>
		/// <item><description>uint</description></item>
		/// <item><description>long</description></item>
		/// <item><description>ulong</description></item>
		/// <item><description>bool</description></item>
		/// <item><description>float</description></item>
		/// <item><description>double</description></item>
		/// <item><description>decimal</description></item>
		/// <item><description>Array</description></item>
		/// <item><description>List</description></item>
		/// <item><description>Dictionary with key as string or char</description></item>
		/// <item><description>Own classes and structs</description></item>
		/// </list>
		/// </remarks>
		public static JSONObject FromObject(object x)
		{
			// Null input gives a null reference rather than a JSONObject of Null type; FromArray,
			// FromDict and FromOwnClass store that null as the entry.
			if (x == null)
			{
				return null;
			}
			// Every integer width and decimal share the decimal-number representation.
			if (x is byte ||
				 x is sbyte ||
				 x is short ||
				 x is ushort ||
				 x is int ||
				 x is uint ||
				 x is long ||
				 x is ulong ||
				 x is decimal)
			{
				return JSONObject.FromDecimal(x);
			}
			if (x is bool)
			{
				return JSONObject.FromBool((bool)x);
			}
			if (x is float ||
				 x is double)
			{
				return JSONObject.FromFloat(x);
			}
			// A char becomes a one-character string.
			if (x is char ||
				 x is string)
			{
				return JSONObject.FromString(x.ToString());
			}
			// Only an exact Dictionary<,> with a string or char key matches. Other key types and
			// classes derived from Dictionary fail this test and, not being arrays or IList, are
			// serialized field by field by FromOwnClass.
			if (x is IDictionary &&
				x.GetType().IsGenericType &&
				x.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>) &&
				new Type[] { typeof(string), typeof(char) }.Contains(x.GetType().GetGenericArguments()[0]))
			{
				return FromDict((IDictionary)x);
			}
			// Arrays and IList implementations, List<T> among them, become JSON arrays.
			if (x.GetType().IsArray ||
				x is IList)
			{
				return FromArray(x);
			}
			// Everything else, structs included, is converted by reflection over its fields.
			var ret = FromOwnClass(x);
			return ret;
		}

		private static JSONObject FromArray(object x)
		{
			var list = new List<JSONObject>();
			// Elements are converted in enumeration order, each by FromObject, so nested arrays
			// and objects recurse.
			foreach (var item in (IEnumerable)x)
			{
				list.Add(FromObject(item));
			}
			return new JSONObject()
			{
				Type = JSONObject.JSONType.Array,
				Value = list
			};
		}

		/// <summary>
		/// Expert method that is used to turn a C# object / class into a JSONObject.
		/// 
		/// This method relies heavily on reflection, assigning every instance field, public or private
		/// and including inherited ones, to the key in the dictionary named after the field.
		/// Note that properties will currently not be serialized.
		/// </summary>
		/// <param name="x">The class to serialize into a JSONObject.</param>
		/// <returns>A JSONObject ready to be serialized with JSON.ToJson.</returns>
		static JSONObject FromOwnClass(object x)
		{
			const BindingFlags flags =
				BindingFlags.NonPublic |
				BindingFlags.Public |
				BindingFlags.Instance;

			// With usePublic true, every collected field is keyed by its own name.
			var usePublic = true;
			var dict = new Dictionary<string, FieldInfo>();
			var type = x.GetType();
			/*
			 * We need to iterate into the class hierarchy all the way
			 * down until we hit object because fields can also be inherited.
			 * Nasty solution but it works. 
			 */
			while (type != typeof(object) && type != typeof(ValueType) && type != null)
			{
				// GetFields with NonPublic does not return private fields declared on base types,
				// so each level of the hierarchy is asked separately. Base types come later, so a
				// base field with the same name as a derived field replaces it in dict.
				foreach (var field in type.GetFields(flags))
				{
					if (usePublic)
					{
						dict[field.Name] = field;
					}
					else
					{
						var data = field.GetCustomAttributes(true);
						foreach (var d in data.OfType<JSON_ExposeAttribute>())
						{
							dict[d.ExposeName] = field;
							break;
						}
					}
				}

				type = type.BaseType;
			}

			var rd = new Dictionary<string, JSONObject>();
			var ret = new JSONObject()
			{
				Type = JSONObject.JSONType.Map,
				Value = rd
			};
			foreach (var kvp in dict)
			{
				// Each field's current value is read from x and converted with FromObject, so
				// nested objects, lists and dictionaries are handled recursively.
				rd[kvp.Key] = FromObject(kvp.Value.GetValue(x));
			}
			return ret;
		}

		/// <summary>
		/// Turns a dictionary with string or char keys into a working JSONObject.
		/// 
		/// Relies heavily on untested code for data types other than string and char.
		/// </summary>
		private static JSONObject FromDict(IDictionary x)
		{
			JSONObject ret = new JSONObject()
			{
				Type = JSONObject.JSONType.Map
			};
			var map = new Dictionary<string, JSONObject>();
			foreach (DictionaryEntry entry in x) // Can't cast to <string, string> or <char, char>, but they're not safe.
			{
				// Keys are stored by ToString, so a char key 'a' becomes the name "a"; values go
				// through FromObject.
				map[entry.Key.ToString()] = FromObject(entry.Value);
			}
			ret.Value = map;
			return ret;
		}
		/// <summary>
		/// Generic type parser for JSONObject to C# types
		/// </summary>
		/// <remarks>
		/// This function will try to turn their input into one of the supported types.
		/// All supported C# Types are:
		/// <list>
		/// <item><description>sbyte</description></item>
		/// <item><description>byte</description></item>
		/// <item><description>short</description></item>
		/// <item><description>ushort</description></item>
		/// <item><description>int</description></item>
		/// <item><description>uint</description></item>
		/// <item><description>long</description></item>
		/// <item><description>ulong</description></item>
		/// <item><description>bool</description></item>
		/// <item><description>float</description></item>
		/// <item><description>double</description></item>
		/// <item><description>decimal</description></item>
		/// <item><description>Array</description></item>
		/// <item><description>List</description></item>
		/// <item><description>Own classes and structs</description></item>
		/// </list>
		/// 
		/// </remarks>
		/// <typeparam name="T">The type of the result you destire. Note that if you ask for the wrong type you might throw an InvalidCastException</typeparam>
		public static T ParseJSONObject<T>(JSONObject json)
		{
			// The boxed result is cast to T, and a null result cast to a value type T throws
			// NullReferenceException.
			return (T)ParseJSONObject(json, typeof(T));
		}

		/// <summary>
		/// Picks the conversion from the requested type t rather than from json.Type.
		/// </summary>
		private static object ParseJSONObject(JSONObject json, Type t)
		{
			Type[] intTypes = new Type[] {typeof(sbyte),
									typeof(byte),
									typeof(short),
									typeof(ushort),
									typeof(int),
									typeof(uint),
									typeof(long),
									typeof(ulong),
									typeof(decimal)
				};
			Type[] boolTypes = new Type[] { typeof(bool) };
			Type[] floatTypes = new Type[] { typeof(float), typeof(double) };
			Type[] stringTypes = new Type[] { typeof(char), typeof(string) };

			// Number types are converted from the stored decimal or double to the requested type.
			// Other simple types are returned as the stored value with no conversion.
			if (intTypes.Contains(t))
			{
				// Convert.ChangeType converts the stored decimal or double. A fractional value
				// requested as an integer type rounds to nearest with ties to even, so 2.5 as int
				// gives 2, and out-of-range values throw OverflowException.
				return json.Value == null ? null : Convert.ChangeType(json.Value, t, CultureInfo.InvariantCulture);
			}
			if (boolTypes.Contains(t))
			{
				return json.Value;
			}
			if (floatTypes.Contains(t))
			{
				return json.Value == null ? null : Convert.ChangeType(json.Value, t, CultureInfo.InvariantCulture);
			}
			if (stringTypes.Contains(t))
			{
				return json.Value;
			}
			// Handles arrays and exact List<T> only; other collection types fall through to
			// ParseOwnClass.
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				/*
				 * Because we make use of generic types, to avoid static typing hell,
				 * we use IList in the below edit, instead of the LSP.
				 */
				IList new_list = (IList)Activator.CreateInstance(t.IsArray ? typeof(List<>).MakeGenericType(t.GetElementType()) : t);
				Type resultType = t.IsArray ? t.GetElementType() : (t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : typeof(object));
				var jsonlist = json.Array;
				foreach (var obj in jsonlist)
				{
					// Each element is converted recursively to the element type, so int[][] or
					// List<List<T>> are filled level by level.
					new_list.Add(ParseJSONObject(obj, resultType));
				}
				if (t.IsArray)
				{
					// Copies the gathered elements into a new array of the exact element type and
					// length.
					var arr = System.Array.CreateInstance(resultType, new_list.Count);
					new_list.CopyTo(arr, 0);
					return arr;
				}
				return (object)new_list;
			}
			return ParseOwnClass(json, t);
		}

		/// <summary>
		/// Mirrors FromOwnClass: collects fields by name across the type hierarchy, creates an
		/// instance, and fills each field whose name appears in the map.
		/// </summary>
		private static object ParseOwnClass(JSONObject json, Type t2)
		{
			const BindingFlags flags =
				BindingFlags.NonPublic |
				BindingFlags.Public |
				BindingFlags.Instance;
			var usePublic = true;
			var dict = new Dictionary<string, FieldInfo>();
			var type = t2;
			/*
			 * We need to iterate into the class hierarchy all the way
			 * down until we hit object because fields can also be inherited.
			 * Nasty solution but it works. 
			 */
			while (type != typeof(object) && type != typeof(ValueType) && type != null)
			{
				foreach (var field in type.GetFields(flags))
				{
					if (usePublic)
					{
						dict[field.Name] = field;
					}
					else
					{
						var data = field.GetCustomAttributes(true);
						foreach (var d in data.OfType<JSON_ExposeAttribute>())
						{
							dict[d.ExposeName] = field;
							break;
						}
					}
				}

				type = type.BaseType;
			}

			// Classes need a public parameterless constructor for Activator.CreateInstance; value
			// types can always be created. The instance is made before the null check below.
			var o = Activator.CreateInstance(t2);
			// The cast throws InvalidCastException when the JSONObject holds something other than
			// a map, such as a number requested as a class.
			var map = (Dictionary<string, JSONObject>)json.Value;
			// A Null value produced by ParseType has Value null and yields a null object.
			if (map == null)
			{
				return null;
			}
			foreach (var kvp in dict)
			{
				// Fields without a matching key keep the values the constructor gave them, and
				// keys without a matching field are ignored.
				if (map.ContainsKey(kvp.Key))
				{
					// For a struct, o is a boxed copy, and SetValue writes into that box, which is
					// the object returned.
					kvp.Value.SetValue(o, ParseJSONObject(map[kvp.Key], kvp.Value.FieldType));
				}
			}
			return o;
		}

		/// <summary>
		/// Parses a long sample of nested maps, arrays, fractional numbers and integers; only an
		/// exception would show a problem, since the result is not inspected.
		/// </summary>
		static public void Test()
		{
			var data = "{\"message\":\"\",\"cod\":\"200\",\"city_id\":2885679,\"calctime\":0.2579,\"cnt\":35,\"list\":[{\"main\":{\"temp\":290.23,\"pressure\":1012,\"humidity\":68,\"temp_min\":289.55,\"temp_max\":291.15},\"wind\":{\"speed\":3.1,\"deg\":220,\"var_beg\":190,\"var_end\":250},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412766426},{\"main\":{\"temp\":291.33,\"pressure\":1011,\"humidity\":68,\"temp_min\":290.35,\"temp_max\":292.15},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412769933},{\"main\":{\"temp\":291.38,\"pressure\":1011,\"humidity\":68,\"temp_min\":290.65,\"temp_max\":292.15},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412771147},{\"main\":{\"temp\":292.44,\"pressure\":1011,\"humidity\":56,\"temp_min\":290.15,\"temp_max\":295.65},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412773765},{\"main\":{\"temp\":292.36,\"pressure\":1011,\"humidity\":64,\"temp_min\":291.95,\"temp_max\":293.15},\"wind\":{\"speed\":1.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412777631},{\"main\":{\"temp\":292.29,\"pressure\":1010,\"humidity\":68,\"temp_min\":292.15,\"temp_max\":292.55},\"wind\":{\"speed\":1.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412779492},{\"main\":{\"temp\":292.09,\"pressure\":1010,\"humidity\":68,\"temp_min\":291.95,\"temp_max\":292.15},\"wind\":{\"speed\":2.1,\"deg\":240},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412780899},{\"main\":{\"temp\":291.58,\"pressure\":1011,\"humidity\":72,\"temp_min\":290.55,\"temp_max\":292.65},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412785481},{\"main\":{\"temp\":290.62,\"pressure\":1011,\"humidity\":77,\"temp_min\":289.75,\"temp_max\":291.35},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412787907},{\"main\":{\"temp\":290.49,\"pressure\":1011,\"humidity\":72,\"temp_min\":289.55,\"temp_max\":291.15},\"wind\":{\"speed\":1,\"deg\":260},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412788593},{\"main\":{\"temp\":289.13,\"pressure\":1011,\"humidity\":82,\"temp_min\":288.85,\"temp_max\":289.35},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412791422},{\"main\":{\"temp\":288.39,\"pressure\":1011,\"humidity\":87,\"temp_min\":287.1,\"temp_max\":290.15},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412795391},{\"main\":{\"temp\":288.17,\"pressure\":1011,\"humidity\":87,\"temp_min\":285.85,\"temp_max\":290.15},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412798234},{\"main\":{\"temp\":287.68,\"pressure\":1011,\"humidity\":87,\"temp_min\":285.8,\"temp_max\":288.75},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412798937},{\"main\":{\"temp\":287.54,\"pressure\":1011,\"humidity\":87,\"temp_min\":284.9,\"temp_max\":289.25},\"wind\":{\"speed\":1.16,\"deg\":99.502},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01n\"}],\"dt\":1412802236},{\"main\":{\"temp\":286.39,\"pressure\":1010,\"humidity\":82,\"temp_min\":284.05,\"temp_max\":287.65},\"wind\":{\"speed\":2.1,\"deg\":0},\"clouds\":{\"all\":24},\"weather\":[{\"id\":801,\"main\":\"Clouds\",\"description\":\"few clouds\",\"icon\":\"02n\"}],\"dt\":1412805806},{\"main\":{\"temp\":286.08,\"pressure\":1010,\"humidity\":82,\"temp_min\":283.75,\"temp_max\":287.15},\"wind\":{\"speed\":2.1,\"deg\":30,\"var_beg\":320,\"var_end\":80},\"clouds\":{\"all\":36},\"weather\":[{\"id\":802,\"main\":\"Clouds\",\"description\":\"scattered clouds\",\"icon\":\"03n\"}],\"dt\":1412807726},{\"main\":{\"temp\":285.51,\"pressure\":1010,\"humidity\":82,\"temp_min\":283.1,\"temp_max\":287.15},\"wind\":{\"speed\":1.5,\"deg\":0},\"clouds\":{\"all\":36},\"weather\":[{\"id\":802,\"main\":\"Clouds\",\"description\":\"scattered clouds\",\"icon\":\"03n\"}],\"dt\":1412809931},{\"main\":{\"temp\":284.92,\"pressure\":1010,\"humidity\":81,\"temp_min\":282.75,\"temp_max\":286.85},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":32},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412812744},{\"main\":{\"temp\":284.8,\"pressure\":1010,\"humidity\":81,\"temp_min\":282.4,\"temp_max\":286.65},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":36},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412813832},{\"main\":{\"temp\":285.18,\"pressure\":1010,\"humidity\":87,\"temp_min\":282.1,\"temp_max\":289.15},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":36},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412816034},{\"main\":{\"temp\":284.58,\"pressure\":1010,\"humidity\":87,\"temp_min\":281.65,\"temp_max\":287.15},\"wind\":{\"speed\":0.5,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412819813},{\"main\":{\"temp\":284.4,\"pressure\":1010,\"humidity\":87,\"temp_min\":281.6,\"temp_max\":287.15},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412820929},{\"main\":{\"temp\":284.51,\"pressure\":1010,\"humidity\":87,\"temp_min\":281.5,\"temp_max\":287.15},\"wind\":{\"speed\":2.1,\"deg\":250},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412823186},{\"main\":{\"temp\":284.13,\"pressure\":1011,\"humidity\":87,\"temp_min\":281.5,\"temp_max\":287.15},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412826908},{\"main\":{\"temp\":283.97,\"pressure\":1011,\"humidity\":87,\"temp_min\":281.35,\"temp_max\":285.95},\"wind\":{\"speed\":1.06,\"deg\":137.002},\"clouds\":{\"all\":0},\"weather\":[{\"id\":701,\"main\":\"Mist\",\"description\":\"mist\",\"icon\":\"50n\"}],\"dt\":1412827710},{\"main\":{\"temp\":283.89,\"pressure\":1012,\"humidity\":93,\"temp_min\":281,\"temp_max\":286.25},\"wind\":{\"speed\":1.5,\"deg\":0},\"clouds\":{\"all\":90},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50n\"}],\"dt\":1412830400},{\"main\":{\"temp\":283.59,\"pressure\":1011,\"humidity\":87,\"temp_min\":280.4,\"temp_max\":287.05},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":40},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50d\"}],\"dt\":1412834117},{\"main\":{\"temp\":283.52,\"pressure\":1011,\"humidity\":87,\"temp_min\":280.35,\"temp_max\":286.75},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":40},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50d\"}],\"dt\":1412834692},{\"main\":{\"temp\":283.71,\"pressure\":1011,\"humidity\":87,\"temp_min\":281.5,\"temp_max\":287.25},\"wind\":{\"speed\":1,\"deg\":0},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50d\"}],\"dt\":1412838005},{\"main\":{\"temp\":286.89,\"pressure\":1011,\"humidity\":77,\"temp_min\":285.05,\"temp_max\":289.65},\"wind\":{\"speed\":2.1,\"deg\":40,\"var_beg\":10,\"var_end\":80},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412841661},{\"main\":{\"temp\":288.76,\"pressure\":1011,\"humidity\":67,\"temp_min\":286.15,\"temp_max\":290.75},\"wind\":{\"speed\":3.1,\"deg\":60},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50d\"}],\"dt\":1412843744},{\"main\":{\"temp\":289.56,\"pressure\":1011,\"humidity\":67,\"temp_min\":287.05,\"temp_max\":292.25},\"wind\":{\"speed\":3.1,\"deg\":60},\"clouds\":{\"all\":0},\"weather\":[{\"id\":741,\"main\":\"Fog\",\"description\":\"fog\",\"icon\":\"50d\"}],\"dt\":1412845321},{\"main\":{\"temp\":292.66,\"pressure\":1011,\"humidity\":43,\"temp_min\":289.35,\"temp_max\":295.15},\"wind\":{\"speed\":2.1,\"deg\":140},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412849345},{\"main\":{\"temp\":293.91,\"pressure\":1011,\"humidity\":38,\"temp_min\":290.45,\"temp_max\":296.15},\"wind\":{\"speed\":2.6,\"deg\":160},\"clouds\":{\"all\":0},\"weather\":[{\"id\":800,\"main\":\"Clear\",\"description\":\"Sky is Clear\",\"icon\":\"01d\"}],\"dt\":1412850845}]}";
			var json = JSON.Parse(data);
		}

		public static void Test2()
		{
			// The expected text escapes the quotes, tabs and backspace but keeps a raw newline,
			// which ParseType's string scan accepts because it stops only at the closing quote.
			var input = "Dies ist ein \"test\" und\nich möchte wissen ob der\tTest\tbestanden wird..\b";
			var output = "\"Dies ist ein \\\"test\\\" und\nich möchte wissen ob der\\tTest\\tbestanden wird..\\b\"";
			// Serializes the input through JSONObject and parses the expected text back, keeping
			// both renderings in locals.
			var intermediate = JSONObject.FromString(input);
			var comparison = intermediate.ToJson(false);
			var strout = JSON.Parse(output);
			var compar = strout.ToJson(false);
		}
		/// <summary>
		/// Names the JSON key for a field. AllowMultiple permits several on one field, and the
		/// lookups in FromOwnClass and ParseOwnClass stop at the first one.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
		private sealed class JSON_ExposeAttribute : Attribute
		{
			readonly string exposename;
			public JSON_ExposeAttribute(string exposename)
			{ this.exposename = exposename; }
			public string ExposeName
			{
				get
				{ return exposename; }
			}
		}
	}
}
