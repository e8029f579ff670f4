/*
 * Parses, validates and rebuilds slash-separated tag paths such as "/kunde:12/flag", where each
 * segment is a tag key with an optional ":value". The constructor indexes the tag definitions by
 * ID and by name. ParseTagString uses both indexes to turn a path into FileTagQueryPair objects.
 * Its format flags decide whether keys are numbers or names, whether a "-" operation and the "*"
 * wildcard are allowed, and what happens to unknown tags. CheckIfQueryMatchesFile parses a query
 * and a file's numeric tag string this way and tests each query pair against the file's values.
 * The TagList methods write pairs back as path text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LORVAREL.Core.Materials.Cloud {
	public class ClaireUtils {
		/// <summary>
		/// Bit flags that can be combined; the DEFAULT_ members are preset combinations.
		/// DEFAULT_DEFINETAGS_STRICT checks types but neither removes nor allows unknown names, so
		/// an unknown name throws.
		/// </summary>
		[Flags]
		public enum TagParseFormats {
			NONE = 0b00,
			/// <summary>
			/// use a numeric id instead of keyName
			/// </summary>
			USE_NUMBER = 0b01,
			ALLOW_OPERATIONS = 0b010,
			/// <summary>
			/// when not all tags are found, remove them
			/// </summary>
			REMOVE_UNKNOWNTAGS = 0b0100,
			/// <summary>
			/// do not throw an error if it contains an unknown tag
			/// you cannot set CHECK_TYPES, if you allow unknown tags. I dont know WHICH type they should be then.
			/// </summary>
			ALLOW_UNKNOWNTAGNAMES = 0b01000,
			/// <summary>
			/// when parsing, validate the value with the tag-type
			/// </summary>
			CHECK_TYPES = 0b010000,

			DEFAULT_QUERY = ALLOW_OPERATIONS | REMOVE_UNKNOWNTAGS,
			DEFAULT_DEFINETAGS = REMOVE_UNKNOWNTAGS,
			DEFAULT_DEFINETAGS_STRICT = CHECK_TYPES,
			DEFAULT_DEFINETAGS_NUMBER = USE_NUMBER,
		}

		#region Fields

		/// <summary>
		/// Both lookups are filled once by the constructor and only read afterwards.
		/// </summary>
		private Dictionary<string, FileTagDefinition> _tagDefs_name = null;
		private Dictionary<int, FileTagDefinition> _tagDefs_id = null;

		#endregion


		#region Properties


		public ICollection<string> AllTagNames => _tagDefs_name.Keys;

		public IEnumerable<FileTagDefinition> AllTags { get; }

		public string DefaultEntryTagPath { get; } = "/" + ClaireValues.TagStrings.Invoice;

		/// <summary>
		/// ID 0, "name", STR; it is not in either lookup, so only FindTag returns it.
		/// </summary>
		public FileTagDefinition FileNameTag { get; private set; } = new FileTagDefinition(0, "name", TagValueType.STR);

		public ClaireUtils(IEnumerable<FileTagDefinition> tags) {
			this.AllTags = tags;
			// ToDictionary throws ArgumentException if two definitions share an ID, or two share a
			// name.
			this._tagDefs_id = tags.ToDictionary(x => x.ID, x => x);
			this._tagDefs_name = tags.ToDictionary(x => x.Name, x => x);

		}
		#endregion

		public bool IsValidSearchQuery(string tagPath) {
			// Accepts one or more "/key" segments, each with an optional "-" before the key and an
			// optional ":value" that contains no "/". For example, "/-kunde:12/flag" matches, but
			// "kunde" (no leading slash) and "/kunde:1/" do not.
			Regex regex = new Regex(@"^(/(?<o>-)?(?<k>[\w_][\w\d_]*)(\:(?<v>[^/]*))?)+$");
			var r = regex.IsMatch(tagPath);
			return r;
		}

		/// <summary>
		/// Returns null when the normalised path does not fit the pattern built from the flags, and
		/// an empty list when the path is empty or only "/".
		/// </summary>
		public List<FileTagQueryPair> ParseTagString(string tagPath, TagParseFormats format) {
			var allowNumber = (format & TagParseFormats.USE_NUMBER) == TagParseFormats.USE_NUMBER;
			var allowOperations = format.HasFlag(TagParseFormats.ALLOW_OPERATIONS);
			var allowUnknownTagNames = format.HasFlag(TagParseFormats.ALLOW_UNKNOWNTAGNAMES);
			var removeUnknownTags = format.HasFlag(TagParseFormats.REMOVE_UNKNOWNTAGS);
			var checkTypes = format.HasFlag(TagParseFormats.CHECK_TYPES);
			if (checkTypes && allowUnknownTagNames)
				throw new ArgumentException("You cannot validate tag if you allow unknown tags.");


			// Leading blanks are trimmed, a missing leading "/" is added and one trailing "/" is
			// dropped, so "kunde:5/" becomes "/kunde:5".
			tagPath = tagPath.TrimStart();
			if (!tagPath.StartsWith("/", StringComparison.Ordinal))
				tagPath = "/" + tagPath;
			if (tagPath.EndsWith("/", StringComparison.Ordinal))
				tagPath = tagPath.Remove(tagPath.Length - 1);
			// An empty path holds no tags.
			if (tagPath.Length == 0)
				return new List<FileTagQueryPair>();

			string keyPattern = @"(?<k>[\w_][\w\d_]*)";
			if (allowNumber)
				keyPattern = @"(?<k>\d+)";
			if (allowOperations)
				keyPattern = @"(?<o>-)?" + keyPattern;
			// The whole-path match rejects malformed input up front; the unanchored pattern below
			// then extracts each segment.
			Regex regex = new Regex(@"^(/" + keyPattern + @"(\:(?<v>[^/]*))?)+$");
			if (regex.IsMatch(tagPath)) {
				Regex r = new Regex(@"/" + keyPattern + @"(\:(?<v>[^/]*))?");
				MatchCollection ms = r.Matches(tagPath);
				var allKeys = new Dictionary<string, string>();
				var paires = new HashSet<FileTagQueryPair>();
				foreach (Match m in ms) {
					if (m.Success) {
						// Keys are lowercased before lookup, and the name lookup compares exactly,
						// so they only match definition names stored in lowercase.
						string n = m.Groups["k"].Value.ToLowerInvariant();
						FileTagDefinition keydef = null;
						if (allowNumber) {
							// In number mode the ID is mapped to its definition, and the name
							// replaces the number from here on.
							if (this._tagDefs_id.TryGetValue(int.Parse(n), out keydef)) {
								n = keydef.Name;
							} else {
								if (removeUnknownTags)
									continue;
								throw new InvalidOperationException("Tag-number " + n + " not found");
							}
						} else {
							if (removeUnknownTags) {
								if (!this._tagDefs_name.TryGetValue(n, out keydef)) {
									continue;
								}
							} else {
								if (!allowUnknownTagNames) {
									if (!this._tagDefs_name.TryGetValue(n, out keydef))
										throw new InvalidOperationException("Tag-name " + n + " not found");
								} else {
									keydef = this._tagDefs_name[n];
								}

							}
						}
						string v = m.Groups["v"].Success ? m.Groups["v"].Value : null;
						// Without ALLOW_OPERATIONS a "*" value is rejected, even when types are
						// not checked.
						if (v == "*" && !allowOperations) {
							throw new InvalidOperationException("You cannot use wild-cards here.");
						}
						if (checkTypes) {
							// A bare key (null value) is still validated, so with CHECK_TYPES
							// "/flag" passes only for a NONE-typed tag.
							if (v != "*") {
								if (!ValidateTagValues(keydef.Type, v)) {
									throw new InvalidOperationException((v == null ? "<null>" : "'" + v + "'") + " is not a valid value for " + n);
								}
							}
						}
						// When the pattern has no "o" group the group is unsuccessful, so o stays
						// null.
						var o = (m.Groups["o"]?.Success ?? false) ? m.Groups["o"].Value : null;

						// A key given bare or with "*" matches any value and is kept once in
						// allKeys with its operation ("/-flag": no flag at all); pairs with values
						// are de-duplicated by the HashSet.
						if (v == "*" || v == null) {
							allKeys[n] = o;
						} else {
							paires.Add(new FileTagQueryPair(o, keydef, v));
						}
					}
				}
				var results = new List<FileTagQueryPair>(allKeys.Count + paires.Count);
				foreach (var item in allKeys) {
					// Wildcard keys come first, with "*" as their value when operations are
					// allowed and null otherwise.
					results.Add(new FileTagQueryPair(item.Value, this._tagDefs_name[item.Key], allowOperations ? "*" : null));
				}
				foreach (var item in paires) {
					// A wildcard on a key outranks its valued pairs, so "/kunde:5/kunde" yields
					// just the "kunde" wildcard.
					if (!allKeys.ContainsKey(item.TagKey.Name))
						results.Add(item);
				}
				return results;
			} else {
				return null;
			}
		}

		public static bool ValidateTagValues(TagValueType type, string value, bool allowOperations = false) {
			return FileTagDefinition.ValidateTagValues(type, value, allowOperations);

		}

		public string ConvertNumberTagStringToKeyNameString(string tagPath) {
			// Unknown numbers throw, because REMOVE_UNKNOWNTAGS is not set; the result lists keys
			// by name, ordered by ID, e.g. "/6:3" becomes "/auftrag:3" if ID 6 is named "auftrag".
			var tags = ParseTagString(tagPath, TagParseFormats.USE_NUMBER);
			return TagListToQueryString(tags, false);
		}

		/// <summary>
		/// Builds a sample definition string, sorted by key, with a placeholder value for each
		/// type: BOOL ":1", INT ":9999999", STR ":XXXXXXX", and none for NONE. Unknown names throw
		/// KeyNotFoundException.
		/// </summary>
		public string KeynameListToPlaceholderDefinitionString(IEnumerable<string> keynames) {
			StringBuilder sb = new StringBuilder();
			foreach (var keyname in keynames.OrderBy(x => x)) {
				var keydef = this._tagDefs_name[keyname];
				sb.Append('/')
					.Append(keyname);
				switch (keydef.Type) {
					case TagValueType.NONE:
						break;
					case TagValueType.BOOL:
						sb.Append(":1");
						break;
					case TagValueType.INT:
						sb.Append(":9999999");
						break;
					case TagValueType.STR:
						sb.Append(":XXXXXXX");
						break;
					default:
						throw new Exception();
				}
			}
			var result = sb.ToString();
			return result;
		}

		public bool CheckIfQueryMatchesFile(FileDefinition file, string path, TagParseFormats queryFormat = TagParseFormats.DEFAULT_QUERY) {
			var queryTags = ParseTagString(path, queryFormat);
			// File tags are stored by numeric ID. An unknown ID in them throws here, because this
			// format does not remove unknown tags; a malformed tag string counts as no tags.
			var fileTags = ParseTagString(file.Tags, TagParseFormats.USE_NUMBER) ?? new List<FileTagQueryPair>();
			// Groups the file's values by tag name, so a tag that occurs more than once keeps
			// every value.
			var lookup = fileTags.ToLookup(x => x.TagKey.Name, x => x.TagValue);
			foreach (var item in queryTags) {
				if (!item.CheckForFile(lookup))
					return false;

			}
			return true;
		}

		#region OldFunctions
		public string TagListToQueryString(ICollection<KeyValuePair<string, string>> tags, bool useTagKeyNumbers = false) {
			// Keeps the input order; a null or "*" value writes the bare key. For example,
			// [("kunde","12"),("flag",null)] gives "/kunde:12/flag", and an empty collection gives
			// "/".
			var result = "/" + string.Join("/", tags.Select(x => (x.Value != null && x.Value != "*") ? (useTagKeyNumbers ? this._tagDefs_name[x.Key].ID.ToString() : x.Key) + ":" + x.Value : (useTagKeyNumbers ? this._tagDefs_name[x.Key].ID.ToString() : x.Key)));
			return result;
		}

		public string TagListToQueryString(ICollection<FileTagQueryPair> tags, bool useTagKeyNumbers = false) {
			// Sorted by tag ID, with the operation prefixed (null adds nothing); e.g. a "-"
			// wildcard on kunde gives "/-kunde".
			var result = "/" + string.Join("/", tags.OrderBy(x=>x.TagKey.ID).Select(x => x.Operation + ((x.TagValue != null && x.TagValue != "*") ? (useTagKeyNumbers ? x.TagKey.ID.ToString() : x.TagKey.Name) + ":" + x.TagValue : (useTagKeyNumbers ? x.TagKey.ID.ToString() : x.TagKey.Name))));
			return result;
		}

		public FileTagDefinition FindTag(string tagkey) {
			tagkey = tagkey.ToLowerInvariant();
			// The built-in name tag is checked before the definitions, and an unknown key returns
			// null.
			if (tagkey == FileNameTag.Name)
				return FileNameTag;
			if (this._tagDefs_name.TryGetValue(tagkey, out var r))
				return r;
			return null;
		}

		public string TagListToDefinitionString(ICollection<KeyValuePair<string, string>> tags, bool useTagKeyNumbers = false) {
			// Builds the same text as the matching TagListToQueryString overload.
			var result = "/" + string.Join("/", tags.Select(x => (x.Value != null && x.Value != "*") ? (useTagKeyNumbers ? this._tagDefs_name[x.Key].ID.ToString() : x.Key) + ":" + x.Value : (useTagKeyNumbers ? this._tagDefs_name[x.Key].ID.ToString() : x.Key)));
			return result;
		}

		public string TagListToDefinitionString(ICollection<FileTagQueryPair> tags, bool useTagKeyNumbers = false) {
			var result = "/" + string.Join("/", tags.OrderBy(x => x.TagKey.ID).Select(x => x.Operation + ((x.TagValue != null && x.TagValue != "*") ? (useTagKeyNumbers ? x.TagKey.ID.ToString() : x.TagKey.Name) + ":" + x.TagValue : (useTagKeyNumbers ? x.TagKey.ID.ToString() : x.TagKey.Name))));
			return result;
		}

		#endregion
	}
}
