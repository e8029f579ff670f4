using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LORVAREL.Core.Materials.Cloud
{
    public static class ClaireFunctions
    {
        /// <summary>
        /// Handelt es sich um eine Bilddatei?
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool IsImage(this FileDefinition file)
        {
            // Compares the extension with its dot and in the case used in the file name.
            return ClaireValues.ImageFileExtensions.Contains(file.GetFileExtension());
        }

        /// <summary>
        /// Gibt die Dateierweiterung mit Punkt zurück
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetFileExtension(this FileDefinition file)
        {
            // Path.GetExtension returns the extension with its dot, or "" when the name has none.
            return Path.GetExtension(file.Filename);
        }

        /// <summary>
        /// Creates a string to query for certain tags: /key:value (if value == null: /key)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string CreateQueryTag(string key, string value = null)
        {
            // An empty value is treated like null and gives a bare "/key".
            if (string.IsNullOrEmpty(value))
            {
                return $"/{key}";
            }
            return $"/{key}:{value}";
        }

        /// <summary>
        /// Creates a string to query for certain tags. Example: /key:value/key
        /// </summary>
        /// <param name="tags"></param>
        /// <returns></returns>
        public static string CreateQuery(Dictionary<string, string> tags)
        {
            // Tags are joined in dictionary order without separators or escaping. For example,
            // {"a": "1", "b": null} gives "/a:1/b".
            StringBuilder sb = new StringBuilder();

            foreach (var tag in tags)
            {
                sb.Append(ClaireFunctions.CreateQueryTag(tag.Key, tag.Value));
            }

            return sb.ToString();
        }
    }
}
