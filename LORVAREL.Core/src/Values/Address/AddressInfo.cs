/*
 * Maps telephone area prefixes and postal codes to place names, dispatching by country code to the
 * German and Swiss lookups. A raw number first goes through OrteVonVorwahl_fromTelephonePrefix,
 * which cleans it and picks a country from its international prefix or from a fallback.
 * OrteVonVorwahl then strips that country's dialing code and hands the rest to AddressInfo_DE or
 * AddressInfo_CH. The Swiss class fills a fixed-size prefix table and its postal map once in its
 * static constructor, so every later call reads shared static state. Countries other than DE and
 * CH get their own code back for prefixes and an empty list for postal codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Values.Address
{
    using CountryInfos;
    using SQLite;
    using Util;

    public static class AddressInfo
    {
        /// <summary>
        /// Returns place names for a dialed prefix, or an empty sequence when no country can be
        /// resolved for it.
        /// </summary>
        public static IEnumerable<string> OrteVonVorwahl_fromTelephonePrefix(
            string vorwahl, string countryCodeFallBack = null)
        {
            vorwahl = Telefonnummer.RemoveNonNumberChars(vorwahl);
            // The country comes from the number's own prefix when it has one, otherwise from
            // countryCodeFallBack, otherwise from the current country.
            var ci = GetCountryInfoFromTelephoneNumberWithFallBack(vorwahl, countryCodeFallBack);
            if (ci != null)
            {
                return OrteVonVorwahl(vorwahl, ci.CountryCode);
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Reads a two-digit country prefix after a leading "00" or "+", so "004144" and "+4144"
        /// both give "41". Without such a start the prefix stays empty, and the fallback code
        /// decides; when that is null, the current country decides.
        /// </summary>
        private static ICountryInfo GetCountryInfoFromTelephoneNumberWithFallBack(string vorwahl, string countryCodeFallBack)
        {
            
            var prefix = "";
            if (vorwahl.StartsWith("00", StringComparison.OrdinalIgnoreCase))
            {
                // A number this short cannot hold two digits after "00", so an ArgumentException
                // is thrown before Substring would fail.
                if (vorwahl.Length < 4)
                {
                    throw new ArgumentException();
                }
                prefix = vorwahl.Substring(2, 2);
            } else if (vorwahl.StartsWith("+", StringComparison.OrdinalIgnoreCase))
            {
                // Two digits must follow the plus sign, for the same reason.
                if (vorwahl.Length < 3)
                {
                    throw new ArgumentException();
                }
                prefix = vorwahl.Substring(1, 2);
            }

            ICountryInfo ci;
            if (prefix == "")
            {
                if(countryCodeFallBack != null){
                    ci = CountryInfo.GetCountryInfoFromCode(countryCodeFallBack);
                }
                else
                {
                    ci = CountryInfo.CurrentCountryInfo;
                }
            }
            else
            {
                ci = CountryInfo.GetCountryInfoFromTelephonePrefix(prefix);
            }

            return ci;
        }

        public static IEnumerable<string> OrteVonVorwahl(string vorwahl, string countryCode)
        {
            // Take away international dialing code
            var ci = CountryInfo.GetCountryInfoFromCode(countryCode);
            // A number the country classifies as mobile has no place, so only a "Mobil" label with
            // the country code is returned.
            if (ci != null && ci.IsMobileNumber(vorwahl, false))
            {
                return new[] {"Mobil, "+countryCode};
            }
            if (ci != null)
            {
                // Strips the dialing code with or without "00": with code "41", both "004144" and
                // "4144" become "44"; other numbers are left unchanged.
                vorwahl = vorwahl.StartsWith("00" + ci.InternationalDialingCode, StringComparison.Ordinal) ? vorwahl.Substring(2 + ci.InternationalDialingCode.Length)
                    : vorwahl.StartsWith(ci.InternationalDialingCode, StringComparison.Ordinal) ? vorwahl.Substring(ci.InternationalDialingCode.Length) : vorwahl;
            }
            // When ci is null no stripping happens, but DE and CH still dispatch on the code
            // string.
            switch (countryCode)
            {
                case "DE":
                    return AddressInfo_DE.OrteVonVorwahl(vorwahl);
                case "CH":
                    return AddressInfo_CH.OrteVonVorwahl(vorwahl);
            }

            // Any other country yields its code as the only entry.
            return new[] {countryCode}; 
        }

        public static IEnumerable<string> LocationsFromPostalCode(Postleitzahl postalCode,
            ICountryInfo countryInfo)
        {
            // Only DE and CH have postal lookups; every other country gets an empty sequence.
            switch (countryInfo.CountryCode)
            {
                case "DE":
                    return AddressInfo_DE.LocationsFromPostalCode(postalCode);
                case "CH":
                    return AddressInfo_CH.LocationsFromPostalCode(postalCode);
                default:
                    return Enumerable.Empty<string>();
            }
        }
    }

    /// <summary>
    /// Swiss lookups: a table from two-digit area prefixes to region names, and a map from postal
    /// code to CH_ZipInfo entries.
    /// </summary>
    static class AddressInfo_CH
    {
        /// <summary>
        /// Immutable row of Swiss postal data: the place, the canton in German, French and Italian,
        /// Abbr, and the country in those three languages.
        /// </summary>
        class CH_ZipInfo
        {
            public string ZipCodeString { get; }
            public string Place { get; }
            public string Canton_de { get; }
            public string Canton_fr { get; }
            public string Canton_it { get; }
            public string Abbr { get; }
            public string Contry_de { get; }
            public string Contry_fr { get; }
            public string Contry_it { get; }

            public CH_ZipInfo(string zipCodeString, string place, string canton_de, string canton_fr, string canton_it,
                string abbr, string contry_de, string contry_fr, string contry_it)
            {
                this.ZipCodeString = zipCodeString;
                this.Place = place;
                this.Canton_de = canton_de;
                this.Canton_fr = canton_fr;
                this.Canton_it = canton_it;
                this.Abbr = abbr;
                this.Contry_de = contry_de;
                this.Contry_fr = contry_fr;
                this.Contry_it = contry_it;
            }
        }

        private static TrieNode<Tuple<Postleitzahl, CH_ZipInfo>> _searchTree4Vorwahl;

        private static Dictionary<Postleitzahl, List<CH_ZipInfo>> _postalCodeMap;
        /// <summary>
        /// Indexed by prefix minus 21, so prefixes 21 through 91 fill 71 slots; slots with no entry
        /// in _data_tel stay null.
        /// </summary>
        private static string[] _telephonePrefixLookup;

        static AddressInfo_CH()
        {
                // _data_tel must be assigned before the loop below reads it; its declaration
                // further down has no initializer, so this is its only assignment.
                _data_tel = new[]
                {
                    Tuple.Create("021", "Waadt, Lausanne"),
                    Tuple.Create("022", "Genève"),
                    Tuple.Create("024", "Yverdon, Aigle"),
                    Tuple.Create("026", "Fribourg"),
                    Tuple.Create("027", "Wallis, Sion"),
                    Tuple.Create("031", "Bern"),
                    Tuple.Create("032", "Biel, Solothurn, Neuenburg, Jura"),
                    Tuple.Create("033", "Berner Oberland"),
                    Tuple.Create("034", "Bern-Emme"),
                    Tuple.Create("041", "Zentralschweiz"),
                    Tuple.Create("042", "Zentralschweiz"),
                    Tuple.Create("043", "Zürich"),
                    Tuple.Create("044", "Zürich"),
                    Tuple.Create("051", "Schwyz"),
                    Tuple.Create("052", "Winterthur, Schaffhausen"),
                    Tuple.Create("055", "Rapperswil"),
                    Tuple.Create("056", "Baden"),
                    Tuple.Create("058", "Firmennummer-Vorwahl"),
                    Tuple.Create("061", "Basel"),
                    Tuple.Create("062", "Olten"),
                    Tuple.Create("071", "St.Gallen"),
                    Tuple.Create("074", "Funkrufdienste(Pager)"),
                    Tuple.Create("075", "Mobile Vorwahl"),
                    Tuple.Create("076", "Mobile Vorwahl"),
                    Tuple.Create("077", "Mobile Vorwahl"),
                    Tuple.Create("078", "Mobile Vorwahl"),
                    Tuple.Create("079", "Mobile Vorwahl"),
                    Tuple.Create("081", "Chur"),
                    Tuple.Create("091", "Tessin")    
                };

            _telephonePrefixLookup = new string[71];
            foreach (var dat in _data_tel)
            {
                // int.Parse drops the leading zero, so "044" lands at 44 - 21 = 23.
                _telephonePrefixLookup[int.Parse(dat.Item1)-21] = dat.Item2;
            }

            // LoadData also replaces _searchTree4Vorwahl with a new empty tree, and the dictionary
            // it returns is new and empty.
            _postalCodeMap = LoadData();
        }

        private static Tuple<string, string>[] _data_tel;
        
        public static IEnumerable<string> OrteVonVorwahl(string vorwahl)
        {

            // Leading zeros are dropped so that "044" and "44" both start with the two area
            // digits.
            vorwahl = vorwahl.TrimStart('0');
            if (vorwahl.Length < 2)
            {
                return Enumerable.Empty<string>();
            }

            // int.Parse throws FormatException when either of the first two characters is not a
            // digit.
            var pref = int.Parse(vorwahl.Substring(0, 2));
            // Outside 21..91 the index would fall outside the 71-slot table.
            if (pref < 21 || pref > 91)
            {
                return Enumerable.Empty<string>();
            }
            // Example: "0447..." gives 44, slot 23, "Zürich"; a prefix such as 23 hits an empty
            // slot and returns nothing.
            var p = _telephonePrefixLookup[pref-21];
            if (p == null)
            {
                return Enumerable.Empty<string>();
            }

            return new[] {p};
        }

        private static Dictionary<Postleitzahl, List<CH_ZipInfo>> LoadData()
        {
            LORVAREL.Core.Values.Address.AddressInfo_CH._searchTree4Vorwahl =
                new TrieNode<Tuple<Postleitzahl, CH_ZipInfo>>();


            var plzList = new Dictionary<Postleitzahl, List<CH_ZipInfo>>();

            return plzList;
        }

        internal static IEnumerable<string> LocationsFromPostalCode(Postleitzahl postalCode)
        {
            // Keyed by Postleitzahl, so the lookup relies on that type's equality and hash code.
            if (_postalCodeMap.ContainsKey(postalCode))
            {
                // For each place with this postal code, the place name is returned.
                return _postalCodeMap[postalCode].Select(x => x.Place);
            }
            return Enumerable.Empty<string>();
        }

    }
}
