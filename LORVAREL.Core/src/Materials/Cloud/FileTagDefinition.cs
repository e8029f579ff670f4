/*
 * Describes one tag kind by numeric ID, name and value type. It checks whether a value text fits
 * that type, optionally letting a null value or "*" stand for "any value" in queries.
 */
using System;

namespace LORVAREL.Core.Materials.Cloud {
	public class FileTagDefinition {
		public int ID { get; }
		public string Name { get; }
		public TagValueType Type { get; }

		public FileTagDefinition(int id, string name, TagValueType type) {
			ID = id;
			Name = name;
			Type = type;
		}

		public static bool ValidateTagValues(TagValueType type, string value, bool allowOperations) {
			// With operations allowed, a bare key or wildcard passes for every type.
			if (allowOperations && (value == null || value == "*"))
				return true;
			return ValidateTagValues(type, value);
		}

		private static bool ValidateTagValues(TagValueType type, string value) {
			switch (type) {
				case TagValueType.NONE:
					// NONE accepts null or empty, BOOL only "0" or "1", INT whatever int.TryParse
					// accepts, STR any non-null text (empty included); an unknown type fails.
					return string.IsNullOrEmpty(value);
				case TagValueType.BOOL:
					return value == ClaireValues.False || value == ClaireValues.True;
				case TagValueType.INT:
					return int.TryParse(value, out var n);
				case TagValueType.STR:
					return value != null;
				default:
					return false;
			}

		}
	}
}
