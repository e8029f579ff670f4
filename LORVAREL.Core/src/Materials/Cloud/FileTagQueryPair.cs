using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Materials.Cloud
{
    /// <summary>
    /// A helper class for putting together a <see cref="FileTagDefinition"/> with some extra data, for the purposes of querying <see cref="FileWithTags"/>.
    /// </summary>
    public class FileTagQueryPair : IEquatable<FileTagQueryPair>
    {
        /// <summary>
        /// Whether this pair can be used to tag files (has a tag value, and the tag type accepts it).<br/>
        /// Only works if the <see cref="Operation"/> is <see langword="null"/> or empty.
        /// </summary>
        public bool IsValidDefineTag => string.IsNullOrEmpty(Operation) && FileTagDefinition.ValidateTagValues(TagKey.Type, TagValue, false);

        /// <summary>
        /// The operation to use in the query.
        /// </summary>
        public string Operation { get; }

        /// <summary>
        /// The tag key/definition.
        /// </summary>
        public FileTagDefinition TagKey { get; }

        /// <summary>
        /// The tag value to use in the search. May be "*", in which case any value will match.
        /// </summary>
        public string TagValue { get; }

        /// <summary>
        /// Create a pair by defining its values.
        /// </summary>
        /// <param name="operation"><inheritdoc cref="Operation" path="/summary"/></param>
        /// <param name="tagKey"><inheritdoc cref="TagKey" path="/summary"/></param>
        /// <param name="tagValue"><inheritdoc cref="TagValue" path="/summary"/></param>
        public FileTagQueryPair(string operation, FileTagDefinition tagKey, string tagValue)
        {
            // No checks here. Only "-" counts as an exclusion in CheckForFile; any other
            // operation, null included, matches as an inclusion. TagKey must not be null for
            // CheckForFile or IsValidDefineTag.
            Operation = operation;
            TagKey = tagKey;
            TagValue = tagValue;
        }

        /// <summary>
        /// Checks whether the pair's tag and value are present in the given file.
        /// </summary>
        /// <param name="fileTagsLookup">The tags of the file to check, as a lookup containing the tag key as the key and the tag values as any entry at that key.</param>
        /// <returns><see langword="true"/> if the tag key and value are found in the file, otherwise <see langword="false"/>.</returns>
        public bool CheckForFile(ILookup<string, string> fileTagsLookup)
        {
            // If 'NOT'
            if (Operation == "-")
            {
                // A null value acts like "*". With the exclusion, the file matches only if it has
                // no tag under this key at all.
                if (TagValue == "*" || TagValue == null)
                    return !fileTagsLookup.Contains(TagKey.Name);
                else
                    return !(fileTagsLookup.Contains(TagKey.Name) && fileTagsLookup[TagKey.Name].Contains(TagValue));
            }
            // No 'NOT'
            else
            {
                // A null value acts like "*" and matches any file with at least one value under
                // this key. Otherwise that exact value must be among them.
                if (TagValue == "*" || TagValue == null)
                    return fileTagsLookup.Contains(TagKey.Name);
                else
                    return fileTagsLookup.Contains(TagKey.Name) && fileTagsLookup[TagKey.Name].Contains(TagValue);
            }
        }

        /// <summary>
        /// Any object that is not a pair, or is null, compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as FileTagQueryPair);

        public bool Equals(FileTagQueryPair other) =>
            other != null &&
            Operation == other.Operation &&
            EqualityComparer<FileTagDefinition>.Default.Equals(TagKey, other.TagKey) &&
            TagValue == other.TagValue;

        public override int GetHashCode()
        {
            int hashCode = -1187486064;
            // Hashes the same three fields that Equals compares, so equal pairs always get equal
            // hash codes.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Operation);
            hashCode = hashCode * -1521134295 + EqualityComparer<FileTagDefinition>.Default.GetHashCode(TagKey);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TagValue);
            return hashCode;
        }

        /// <summary>
        /// The default comparer treats two nulls as equal and otherwise calls Equals, so ==
        /// compares by value, not by reference.
        /// </summary>
        public static bool operator ==(FileTagQueryPair pair1, FileTagQueryPair pair2) => EqualityComparer<FileTagQueryPair>.Default.Equals(pair1, pair2);

        public static bool operator !=(FileTagQueryPair pair1, FileTagQueryPair pair2) => !(pair1 == pair2);
    }
}
