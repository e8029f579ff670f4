/*
 * Extension methods that turn ';', ',' and newline into the tokens "&semic;", "&comma;" and "&nl;"
 * and back, so encoded text contains none of those three characters. The static constructor builds
 * the shared token maps once. Decoding runs in the reverse order of encoding.
 */
using System.Collections.Generic;
using System.Text;

namespace LORVAREL.Core.Util
{
    public static class KodierungsHelper
    {
        private static readonly Dictionary<string, string> encodeMap;
        private static readonly Dictionary<string, string> decodeMap;
        private static readonly string semic_repl;

        static KodierungsHelper()
        {
            semic_repl = "&semic;";
            encodeMap = new Dictionary<string, string>();
            decodeMap = new Dictionary<string, string>();
            encodeMap[","] = "&comma;";
            encodeMap["\n"] = "&nl;";

            foreach (var kvp in encodeMap)
                decodeMap[kvp.Value] = kvp.Key;
        }

        public static string EncodeSpecialLORVARELChars(this string str)
        {
            var src = new StringBuilder(str);
            // Runs before the other replacements because their outputs contain ';', which would
            // otherwise be encoded again; for example "," becomes "&comma;", not "&comma&semic;".
            src.Replace(";", semic_repl);
            foreach (var kvp in encodeMap)
                src.Replace(kvp.Key, kvp.Value);

            return src.ToString();
        }

        public static string DecodeSpecialLORVARELChars(this string str)
        {
            var target = new StringBuilder(str);
            foreach (var kvp in decodeMap)
                target.Replace(kvp.Key, kvp.Value);
            // Turning "&semic;" back last keeps literal text intact: an input of "&comma;" is
            // encoded as "&comma&semic;", which no other token matches, and then decodes back to
            // "&comma;".
            target.Replace(semic_repl, ";");

            return target.ToString();
        }
    }
}
