namespace LORVAREL.Core.Values.CountryInfos
{
    /// <summary>
    /// Country rules for postcodes and phone numbers. The postcode length and valid characters
    /// matter where CheckPostalCode asks for a check. The flag on IsMobileNumber controls whether
    /// the international dialing code is removed before the number is judged.
    /// </summary>
    public interface ICountryInfo
    {
        /// <summary>
        /// Bspw "Deutschland"
        /// ISO-3166-Alpha-2 Code:
        /// https://en.wikipedia.org/wiki/ISO_3166-2
        /// </summary>
        public string CountryNameGerman { get; }

        /// <summary>
        /// Bspw "DE"
        /// ISO-3166-Alpha-2 Code:
        /// https://en.wikipedia.org/wiki/ISO_3166-2
        /// </summary>
        public string CountryCode { get; }

        /// <summary>
        /// Numerical Code:
        /// https://en.wikipedia.org/wiki/ISO_3166-1_numeric
        /// </summary>
        public int NumericCountryCode { get; }

        /// <summary>
        /// Bspw "+49"
        /// </summary>
        public string InternationalDialingCode { get; }

        /// <summary>
        /// Muss man z.B. bei UK prüfen
        /// https://de.wikipedia.org/wiki/Postleitzahlen_in_Europa
        /// https://en.wikipedia.org/wiki/Postcodes_in_the_United_Kingdom#Validation
        /// </summary>
        public bool CheckPostalCode { get; }

        /// <summary>
        /// Bspw 5 in Deutschland, 6-8 in UK
        /// </summary>
        public int PostalCodeLength { get; }

        /// <summary>
        /// Siehe UK
        /// </summary>
        public char[] PostalCode_ValidChars { get; }

        /// <summary>
        /// Was zählt als mobile Nummer in diesem Land?
        /// </summary>
        public bool IsMobileNumber(string number, bool rmInternationalDailingCode);

        /// <summary>
        /// https://de.wikipedia.org/wiki/Telefonnummer_(Deutschland)
        /// https://en.wikipedia.org/wiki/Regional_code_(country)
        /// </summary>
        public string AddInternationalDailingCodeToPhoneNumber(string number);

        /// <summary>
        /// https://en.wikipedia.org/wiki/IETF_language_tag
        /// </summary>
        public string CultureInfoName { get; }
    }
}
