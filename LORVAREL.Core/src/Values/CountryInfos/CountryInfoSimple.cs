/*
 * Describes one country with its codes, postal-code rules, culture name and a pluggable
 * mobile-number test, and formats phone numbers for it. Phone numbers are reduced to digits and
 * brought into the national form starting with "0" before the matcher or the prefix logic looks at
 * them.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.CountryInfos
{
    internal class CountryInfoSimple : ICountryInfo
    {
        public string CountryNameGerman { get; }
        public string CountryCode { get; }
        public string InternationalDialingCode { get; }
        public int PostalCodeLength { get; }

        private char[] _postalCode_ValidChars;
        /// <summary>
        /// Cloned both on input and output, so neither the constructor's caller nor a property
        /// caller can change the stored characters.
        /// </summary>
        public char[] PostalCode_ValidChars => (char[]) _postalCode_ValidChars.Clone();

        private readonly IIsMatchChecker<string> _mobileNumberMatcher;

        public int NumericCountryCode { get; }
        public string CultureInfoName { get; }
        public bool CheckPostalCode => true;

        public CountryInfoSimple(string germanName,
            string defultCountryCode,
            int numericCountryCode,
            string internationalDailingCode, 
            int postalCodeLength,
            char[] postalCode_ValidChars,
            string cultureInfoName, 
            IIsMatchChecker<string> mobileNumberMatcher)
        {
            CountryNameGerman = germanName;
            CountryCode = defultCountryCode;
            NumericCountryCode = numericCountryCode;
            InternationalDialingCode = internationalDailingCode;
            PostalCodeLength = postalCodeLength;
            _postalCode_ValidChars = (char[])postalCode_ValidChars.Clone();
            _mobileNumberMatcher = mobileNumberMatcher;
            CultureInfoName = cultureInfoName;
        }

        public interface IIsMatchChecker<T>
        {
            bool IsMatch(T t);
        }

        public class IsMatchCheckerFromDelegate<T> : IIsMatchChecker<T>
        {
            private readonly Func<T, bool> _isMatch;
            public IsMatchCheckerFromDelegate(Func<T, bool> isMatch)
            {
                _isMatch = isMatch;
            }
            public bool IsMatch(T t) => _isMatch(t);
        }

        /// <summary>
        /// Since all prefixes share one length, a match needs only one substring and one hash
        /// lookup. Example for Österreich: "06641234" gives "0664", which is in the set. An empty
        /// list leaves the length at 0, and then every non-null input fails.
        /// </summary>
        public class IsMatchCheckerStringStartsWith_HashSet : IIsMatchChecker<string>
        {
            private HashSet<string> _starts;
            private int _itemLength;
            public IsMatchCheckerStringStartsWith_HashSet(IEnumerable<string> starts)
            {
                _itemLength = 0;
                foreach (var s in starts)
                {
                    // The first string fixes the required length; a later string of another length
                    // throws.
                    if (_itemLength == 0) _itemLength = s.Length;
                    else if (_itemLength != s.Length) throw new ArgumentException("all string needs the same length");
                }

                _starts = new HashSet<string>(starts);
            }

            public bool IsMatch(string t)
            {
                if (t is null) return false;
                if (t.Length < _itemLength) return false;
                return _starts.Contains(t.Substring(0, _itemLength));
            }
        }

        /// <summary>
        /// Example for Deutschland: "0049 151 234" becomes "00491512..." after digit filtering,
        /// then "01512...", and "015" matches.
        /// </summary>
        public bool IsMobileNumber(string number, bool rmInternationalDailingCode)
        {
            var test = Telefonnummer.RemoveNonNumberChars(number);
            // Both forms are replaced with a single "0" to match the national prefixes held by the
            // matchers.
            if (test.StartsWithInvariant("00" + InternationalDialingCode))
                test = "0" + test.Substring(2 + InternationalDialingCode.Length);
            if (test.StartsWithInvariant("+" + InternationalDialingCode))
                test = "0" + test.Substring(1 + InternationalDialingCode.Length);

            return _mobileNumberMatcher.IsMatch(test);
        }

        /// <summary>
        /// Example for Deutschland: "030 1234" becomes "+49301234". A number that already has an
        /// international prefix for any country is returned in digit-filtered form only.
        /// </summary>
        public string AddInternationalDailingCodeToPhoneNumber(string number)
        {
            var test = Telefonnummer.RemoveNonNumberChars(number);
            if (test.StartsWithInvariant("00" + InternationalDialingCode) || test.StartsWithInvariant("+" + InternationalDialingCode)) return test;
            if (test.StartsWithInvariant("00") || test.StartsWithInvariant("+")) return test;
            if (test.StartsWithInvariant("0"))
            {
                return "+" + InternationalDialingCode + test.Substring(1);
            }

            // Reached for empty input or a number that starts with another digit.
            throw new FormatException("Phone number must start with 0 or +");
        }
    }
}
