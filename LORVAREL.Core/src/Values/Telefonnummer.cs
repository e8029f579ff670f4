/*
 * Wraps a phone number that passes a loose character check and keeps its trimmed text as entered.
 * At construction it looks up a country info from the digits-and-plus form of the number. Mobile
 * detection and adding an international prefix are handed to that country info. Equality and
 * hashing compare only the stored text, so "0170 123" and "0170123" count as different numbers.
 * Instances come from GibTelefonnummer, which throws on bad input, or TryGetNumber, which returns
 * false instead.
 */
using LORVAREL.Core.Values.CountryInfos;
using System;
using System.Text.RegularExpressions;

namespace LORVAREL.Core.Values
{
    public class Telefonnummer : IEquatable<Telefonnummer>
    {
        /// <summary>
        /// Trimmed input with its separators kept. It is the sole basis for equality, the hash and
        /// every string output.
        /// </summary>
        private readonly string _tel;
        /// <summary>
        /// Country resolved from the cleaned number. If the lookup returns null, the current
        /// fallback country info is used instead.
        /// </summary>
        private readonly ICountryInfo _countryInfo;

        /// <summary>
        /// The reference check comes first, so two nulls are equal. A single null is unequal, and
        /// only two non-null instances reach the text comparison.
        /// </summary>
        public static bool operator ==(Telefonnummer a, Telefonnummer b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.Equals(b);
        }
        public static bool operator !=(Telefonnummer a, Telefonnummer b)
        {
            if (ReferenceEquals(a, b))
                return false;
            if (a is null || b is null)
                return true;
            return !a.Equals(b);
        }

        public ICountryInfo Country => _countryInfo;

        public bool IsMobil
        {
            get
            {
                // Separators are removed before the country check, e.g. "0170 / 123-45" becomes
                // "017012345".
                string formattedNummer = RemoveNonNumberChars(_tel);

                return _countryInfo.IsMobileNumber(formattedNummer, false);
            }
        }

        private Telefonnummer(string tel)
        {
            if (tel == null)
                throw new ArgumentNullException(nameof(tel), "tel darf nicht null sein");
            if (!FormatPrüfen(tel))
                throw new FormatException("tel hat nicht das richtige Format");

            string formattedNummer = RemoveNonNumberChars(tel);
            // The lookup gets the cleaned digits, while _tel keeps the original separators.
            _countryInfo = CountryInfo.GetCountryInfoFromTelephoneNumberWithFallBack(formattedNummer, null) ?? CountryInfo.CurrentCountryInfo_FallBack;

            // Trimming happens after validation. Because FormatPrüfen trims on its own, leading
            // and trailing blanks are accepted here and dropped.
            _tel = tel.Trim();
        }

        /// <summary>
        /// Ruft eine Telefonnummer ab
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static Telefonnummer GibTelefonnummer(string tel)
        {
            if (tel == null)
                throw new ArgumentNullException("tel", "tel darf nicht null sein");
            if (!FormatPrüfen(tel))
                throw new FormatException("tel hat nicht das richtige Format");

            return new Telefonnummer(tel);
        }

        /// <summary>
        /// Tries to return a Telefonnummer from a formatted string.
        /// </summary>
        /// <param name="number"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryGetNumber(string number, out Telefonnummer result)
        {
            // Null is caught here because FormatPrüfen throws ArgumentNullException on null
            // instead of returning false.
            if (number is null || !FormatPrüfen(number))
            {
                result = null;
                return false;
            }
            result = new Telefonnummer(number);
            return true;
        }

        /// <summary>
        /// Gibt zurück, ob das Format von tel stimmig ist.
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public static bool FormatPrüfen(string tel)
        {
            return CheckFormat2(tel);
        }

        private static bool CheckFormat2(string tel)
        {
            if (tel == null)
                throw new ArgumentNullException(nameof(tel));

            tel = tel.Trim();

            // After trimming, the text must have at least two characters, each a digit, '+',
            // space, '/' or '-'. For example "1" fails and "+49 170/12" passes.
            Regex regEx2 = new Regex(@"^[0-9+]?[0-9+ /\-]+[0-9+ /\-]+$");
            return regEx2.IsMatch(tel);
        }

        /// <summary>
        /// Entfernt alle Zeichen einer Nummer, wenn diese keine Zahlen oder ein + sind.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveNonNumberChars(string str)
        {
            // The buffer is sized to the input because the result can never be longer. c counts
            // the kept characters and sets the final length.
            char[] arr = new char[str.Length];
            int c = 0;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                if ('0' <= ch && ch <= '9' || ch == '+')
                {
                    arr[c++] = ch;
                }
            }

            return new string(arr, 0, c);
        }

        public override int GetHashCode() => _tel.GetHashCode();
        public override bool Equals(object obj) => Equals(obj as Telefonnummer);
        public bool Equals(Telefonnummer other)
        {
            if (other == null)
                return false;
            return _tel == other._tel;
        }

        public string ToInfoString() => _tel;
        public string ToReducedNumber()
        {
            Regex regEx2 = new Regex(@"[^0-9]");
            // '+' is removed as well, then leading zeros. So "+49 0170" gives "490170" and "0049
            // 170" gives "49170".
            string ergStrReduced = regEx2.Replace(_tel, "").TrimStart('0');
            return ergStrReduced;
        }
        /// <summary>
        /// Gibt eine reduzierte Form der Nummer zurück, bei der alle Zeichen außer Zahlen und + entfernt werden.
        /// </summary>
        /// <returns></returns>
        public string StripNonNumbersExceptPlus()
        {
            Regex regEx2 = new Regex(@"[^0-9+]");
            string ergStrReduced = regEx2.Replace(_tel, "");
            return ergStrReduced;
        }
        /// <summary>
        /// Gibt eine reduzierte Form der Nummer zurück, bei der der internationale Vorwahlcode (+xx, 0xx) durch +&lt;neuer code&gt; ersetzt wird.
        /// </summary>
        /// <returns></returns>
        public string AddInternationalDialingCodeAndClean()
        {
            // The country info receives the trimmed text with separators, not the cleaned digits.
            return _countryInfo.AddInternationalDailingCodeToPhoneNumber(_tel);
        }

        public override string ToString() => ToInfoString();
    }
}
