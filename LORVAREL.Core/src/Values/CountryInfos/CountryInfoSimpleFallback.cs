/*
 * Minimal ICountryInfo built from fixed constructor values, with postal code checking switched off
 * and no number ever treated as mobile.
 */
using System;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.CountryInfos
{
    /// <summary>
    /// a fallback is needed if some data file can't be loaded.
    /// </summary>
    class CountryInfoSimpleFallback:ICountryInfo
    {
        public string CountryNameGerman { get; }
        public string CountryCode { get; }
        public string InternationalDialingCode { get; }
        public bool CheckPostalCode { get => false; }
        public int PostalCodeLength { get => 0; }
        /// <summary>
        /// A new empty array is created on each read.
        /// </summary>
        public char[] PostalCode_ValidChars { get => new char[0]; }
        public int NumericCountryCode { get; }
        public string CultureInfoName { get; }

        public CountryInfoSimpleFallback(string countryNameGerman, 
            string defultCountryCode, 
            int numericCountryCode, 
            string internationalDailingCode,
            string cultureInfoName)
        {
            this.CountryNameGerman = countryNameGerman;
            this.CountryCode = defultCountryCode;
            this.NumericCountryCode = numericCountryCode;
            this.InternationalDialingCode= internationalDailingCode;
            this.CultureInfoName = cultureInfoName;
        }

        /// <summary>
        /// Always false, so AddressInfo.OrteVonVorwahl never returns the "Mobil" label for a
        /// country built from this class.
        /// </summary>
        public bool IsMobileNumber(string number, bool rmInternationalDailingCode)
        {
            return false;
        }

        /// <summary>
        /// Numbers that already start with "00" or "+" come back cleaned but otherwise unchanged. A
        /// leading 0 is replaced by "+" and the dialing code, so with code "49", "030123" becomes
        /// "+4930123". Anything else, including an empty cleaned number, throws FormatException.
        /// </summary>
        public string AddInternationalDailingCodeToPhoneNumber(string number)
        {
            var tmp = Telefonnummer.RemoveNonNumberChars(number);
            if (tmp.StartsWithInvariant(("00"+InternationalDialingCode)) || tmp.StartsWithInvariant(("+"+InternationalDialingCode)))
                return tmp;
            if (tmp.StartsWithInvariant("00") || tmp.StartsWithInvariant("+"))
                return tmp;
            if (tmp.StartsWithInvariant("0"))
            {
                return "+"+InternationalDialingCode + tmp.Substring(1);
            }
            throw new FormatException("Phone number must start with 0 or +");
        }

    }
}
