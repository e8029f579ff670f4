using System;
using System.Linq;
using System.Text;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// Coupon code as typed by a user or stored by the app, e.g. "ab12-cd34". Spaces and '-' only
    /// group the code and letters are upper-cased, so "ab12-cd34" and "AB12 CD34" are the same
    /// code "AB12CD34".
    /// </summary>
    public sealed class Gutscheincode
    {
        private readonly string _code;

        private Gutscheincode(string code)
        {
            _code = code;
        }

        /// <summary>
        /// The code without grouping characters, e.g. "AB12CD34"; this form goes to the server.
        /// </summary>
        public string ReadableString => _code;

        /// <summary>
        /// Ruft einen Gutscheincode ab.
        /// </summary>
        /// <exception cref="ArgumentNullException">code is null</exception>
        /// <exception cref="FormatException">code holds no character or one that is no letter or digit</exception>
        public static Gutscheincode FromString(string code)
        {
            if (code == null)
                throw new ArgumentNullException(nameof(code), "code darf nicht null sein");
            if (!TryGetCoupon(code, out var result))
                throw new FormatException("code hat nicht das richtige Format: " + code);
            return result;
        }

        /// <summary>
        /// Returns false for null or a bad format instead of throwing.
        /// </summary>
        public static bool TryGetCoupon(string code, out Gutscheincode result)
        {
            result = null;
            if (code == null) return false;
            string reduced = new string(code.Where(c => c != ' ' && c != '-').ToArray()).ToUpperInvariant();
            if (reduced.Length == 0 || !reduced.All(c => ('A' <= c && c <= 'Z') || ('0' <= c && c <= '9')))
                return false;
            result = new Gutscheincode(reduced);
            return true;
        }

        /// <summary>
        /// The code in blocks of four joined by separator, e.g. "AB12-CD34-E" for '-'. FromString
        /// reads this form back when the separator is ' ' or '-'.
        /// </summary>
        public string ToEasyToReadString(char separator)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < _code.Length; i++)
            {
                if (i > 0 && i % 4 == 0) sb.Append(separator);
                sb.Append(_code[i]);
            }
            return sb.ToString();
        }
    }
}
