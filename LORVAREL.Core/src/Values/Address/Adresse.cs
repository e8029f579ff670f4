using LORVAREL.Core.Values.CountryInfos;
using System;

#nullable enable

namespace LORVAREL.Core.Values.Address
{
    /// <summary>
    /// Immutable postal address. All fields are set only in the constructors, so equal values stay
    /// equal and the hash code stays stable for use as a dictionary key.
    /// </summary>
    public sealed class Adresse : IEquatable<Adresse>, IFormattable
    {    
        public const string DEFAULT_LAND_CODE = "D";
        private readonly string _straße;
        private readonly string _ort;
        private readonly Postleitzahl _plz;
        /// <summary>
        /// The constructor that takes only a postal code overwrites this default with the postal
        /// code's country code.
        /// </summary>
        private readonly string _land = DEFAULT_LAND_CODE;
        /// <summary>
        /// Stays empty unless the constructor with an extra line is used. Alles, AllWithCountry and
        /// AllesLines test for the empty string to decide whether to print it.
        /// </summary>
        private readonly string _zusatz = "";

        public static bool operator ==(Adresse? a, Adresse? b )
        {
            // Checking the reference first means two nulls compare as equal before the null test
            // below runs.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is null || b is null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(Adresse? a, Adresse? b)
        {
            if (ReferenceEquals(a, b))
            {
                return false;
            }
            if (a is null || b is null)
            {
                return true;
            }
            return !(a.Equals(b));
        }



        /// <summary>
        /// Straße mit Hausnummern
        /// </summary>
        public string Straße => _straße;

        /// <summary>
        /// Ort, z.B. Essen
        /// </summary>
        public string Ort => _ort;

        /// <summary>
        /// Postleitzahl, z.B. 45130
        /// Beachte: nicht alle Länder haben sinnvolle PLZ!
        /// </summary>
        public Postleitzahl PLZ => _plz;

        /// <summary>
        /// Ländercode, z.B. D für Deutschland
        /// </summary>
        public string Land => _land;

        /// <summary>
        /// Zusatz bei der Hausangabe, z.B. "1. OG links"
        /// Hier gespeicherte Texte werden in der Darstellung in Listen nicht berücksichtigt!
        /// Dieser Eintrag ermöglich Zusatzinformation, die nicht in der normalen Adresszeile
        /// angezeigt werden sollen.
        /// Vorsicht bei Vergleichen von Adressen mit und ohne Zusatz!
        /// </summary>
        public string Zusatz => _zusatz;

      


        /// <summary>
        /// Druckformat mit Straße und Ort mit PLZ getrennt durch ein Leerzeichen
        /// Form: Straße, PLZ Ort
        /// </summary>
        public string AdressZeile
        {
            get
            {
                // Example: "Hauptstr. 1, 45130 Essen". The extra line is never part of this.
                return String.Format("{0}, {1} {2}", _straße, _plz, _ort);
            }
        }

        /// <summary>
        /// Druckformat für die Kurzanzeige: Ort PLZ
        /// </summary>
        public string OrtPLZ
        {
            get
            {
                return String.Format("{0} {1}", _ort, _plz);
            }
        }

        /// <summary>
        /// Druckformat für die Kurzanzeige: PLZ Ort. Wird besser sortiert.
        /// </summary>
        public string PLZOrt
        {
            get
            {
                // The arguments are swapped so the postal code comes first: "45130 Essen".
                return String.Format("{1} {0}", _ort, _plz);
            }
        }


        /// <summary>
        /// Kurzform der Adresse für Transportbeschriftungen, Adressdrucke etc.
        /// Wegen Kompaktheit ohne Zeilenumbrüche.
        /// Form: Straße, Zusatz, PLZ Ort
        /// </summary>
        public string Alles
        {
            get
            {
                if (_zusatz != "")
                    return String.Format("{0}, {1}, {2} {3}", _straße, _zusatz, _plz, _ort);
                else
                    return AdressZeile;
            }
        }

        /// <summary>
        /// Kurzform der Adresse mit Ländercode
        /// </summary>
        public string AllWithCountry
        {
            get
            {
                // Example: "Hauptstr. 1, 1. OG links, 45130 Essen, D".
                return (_zusatz != "" ? String.Format("{0}, {1}, {2} {3}", _straße, _zusatz, _plz, _ort) : AdressZeile) + ", " + Land;
            }
        }

        /// <summary>
        /// Kurzform der Adresse mit Zeilenumbrüchen für Transportbeschriftungen, Adressdrucke etc.
        /// </summary>
        public string[] AllesLines
        {
            get
            {
                if (_zusatz != "")
                    return new string[] { _straße, _zusatz, PLZOrt, };
                else
                    return new string[] { _straße, PLZOrt };
            }
        }

        /// <summary>
        /// Erstellen einer Produktionsstandortadresse
        /// <exception cref="ArgumentNullException">straße or ort is null</exception>
        /// </summary>
        public Adresse(string straße, string ort, Postleitzahl plz)
        {
            // Parameter names are kept in German so the exception names the argument of this
            // constructor.
            if (straße is null) throw new ArgumentNullException("straße");
            if (ort is null) throw new ArgumentNullException("ort");
            _straße = straße.Trim();
            _ort = ort.Trim();
            _plz = plz;
            // The country comes from the postal code and is not trimmed or upper-cased. The other
            // constructors normalise it instead.
            _land = plz.CountryCode;
        }

        /// <summary>
        /// Erstellen einer Produktionsstandortadresse im Ausland
        /// <exception cref="ArgumentNullException">straße, ort or land is null</exception>    
        /// </summary>
        public Adresse(string straße, string ort, Postleitzahl plz, string land)
        {
            if (straße is null) throw new ArgumentNullException("straße");
            if (ort is null) throw new ArgumentNullException("ort");
            if (land is null) throw new ArgumentNullException("land");
            // The country code is upper-cased with the invariant culture, so "d " becomes "D".
            // Equality compares ordinally, so this normalisation is what makes "d" and "D" compare
            // as equal.
            land = land.Trim().ToUpperInvariant();            
            _straße = straße.Trim();
            _ort = ort.Trim();
            _plz = plz;
            _land = land.Trim();
        }

        /// <summary>
        /// Erstellen einer kompletten Standortadresse im Ausland
        /// </summary>
        /// <exception cref="ArgumentNullException">straße, zusatz, ort or land is null</exception>
        public Adresse(string straße, string ort, Postleitzahl plz, string land, string zusatz) : this(straße, ort, plz, land)
        {            
            if (zusatz is null) throw new ArgumentNullException("zusatz");
            // Unlike street and town, the extra line is stored untrimmed. Any non-empty text, even
            // a single space, makes it appear in the printed forms and count in Equals.
            _zusatz = zusatz;
        }

        /// <summary>
        /// Erstellet eine Adresse aus den Angaben
        /// </summary>
        /// <param name="street">Straße</param>
        /// <param name="zipLoc">PLZ und Ort, z.B. 99092 Erfurt oder 74177 Bad Friedrichshall</param>
        /// <param name="countryCode">Coutry Code of the country</param>
        /// <returns>Adresse object</returns>
        public static Adresse FromStreetPostalCodeLocationCountry(string street, string zipLoc,  string countryCode)
        {
            if (street is null) throw new ArgumentNullException("street");
            if (zipLoc is null) throw new ArgumentNullException("zipLoc");
            // Whitespace-only input is rejected here rather than left for Split_PLZOrt, so callers
            // get the same exception type as for the other null checks.
            if (string.IsNullOrWhiteSpace(zipLoc)) throw new ArgumentException("zipLoc");
            if (countryCode is null) throw new ArgumentNullException("countryCode");
            Postleitzahl plz;
            string ort;
            // The country info is looked up from the raw code, while the constructor stores the
            // trimmed, upper-cased code.
            Split_PLZOrt(zipLoc, CountryInfo.GetCountryInfoFromCode(countryCode), out plz, out ort);
            return new Adresse(street, ort, plz, countryCode);            
        }

        /// <summary>
        /// Erstellet eine Adresse aus den Angaben
        /// </summary>
        /// <param name="street">Straße</param>
        /// <param name="zipLoc">PLZ und Ort, z.B. 99092 Erfurt oder 74177 Bad Friedrichshall</param>
        /// <param name="countryCode">Coutry Code of the country</param>
        /// <param name="extra">Zusatz, z.B. EG</param>
        /// <returns>Adresse object</returns>
        public static Adresse FromStreetPostalCodeLocationCountryExtra(string street, string zipLoc, string countryCode, string extra)
        {
            if (street is null) throw new ArgumentNullException("street");
            if (zipLoc is null) throw new ArgumentNullException("zipLoc");
            if (string.IsNullOrWhiteSpace(zipLoc)) throw new ArgumentException("zipLoc");
            if (countryCode is null) throw new ArgumentNullException("countryCode");
            if (extra is null) throw new ArgumentNullException("extra");
            Postleitzahl plz;
            string ort;
            Split_PLZOrt(zipLoc, CountryInfo.GetCountryInfoFromCode(countryCode), out plz, out ort);
            return new Adresse(street, ort, plz, countryCode, extra);
        }



        /// <summary>
        /// Alternativer Konstruktor, um eine neue Produktionsstätte entweder aus der Datenbank
        /// oder von einer GUI-Eingabe initialisieren zu können.
        /// </summary>
        /// <exception cref="ArgumentNullException">straße, ort, land or plz is null</exception>
        /// <exception cref="ArgumentException">land undefined</exception>
        public static Adresse FromStringsStreetLocationPostalCodeCountry(string straße, string ort, string plz, string land)
        {
            if (straße is null) throw new ArgumentNullException("straße");
            if (ort is null) throw new ArgumentNullException("ort");
            if (land is null) throw new ArgumentNullException("land");
            // The code is normalised before GibPLZ sees it, so the postal code is parsed for the
            // upper-case country.
            land = land.Trim().ToUpperInvariant();            
            return new Adresse(straße, ort, Postleitzahl.GibPLZ(plz, land), land);
        }

        public static Adresse FromStringsStreetLocationPostalCodeCountryExtra(string straße, string ort, string plz, string land, string extra)
        {
            if (straße is null) throw new ArgumentNullException("straße");
            if (ort is null) throw new ArgumentNullException("ort");
            if (land is null) throw new ArgumentNullException("land");
            land = land.Trim().ToUpperInvariant();
            
            // A null extra line is rejected by the constructor, with the parameter name "zusatz".
            return new Adresse(straße, ort, Postleitzahl.GibPLZ(plz, land), land, extra);
        }

        /// <summary>
        /// Logik zum Aufteilen des PLZOrt-Eintrags in PLZ und ORT
        /// </summary>
        /// <exception cref="ArgumentNullException">plzOrt is null</exception>
        /// <exception cref="ArgumentException">plzOrt is whitespace</exception>
        /// <exception cref="FormatException">no separator found to split</exception>
        public static void Split_PLZOrt(string plzOrt, ICountryInfo countryInfo, out Postleitzahl plz, out string ort)
        {
            if (plzOrt is null) throw new ArgumentNullException("plzOrt");
            if (string.IsNullOrWhiteSpace(plzOrt)) throw new ArgumentException("plzOrt");
            plzOrt = plzOrt.Trim();
            // Only the first space splits the text. Everything after it, including further spaces,
            // is the town: "74177 Bad Friedrichshall" gives "74177" and "Bad Friedrichshall".
            int pos = plzOrt.IndexOf(' ');
            if (pos == -1)
            {
                // Text without a space is accepted only if it is a complete postal code. The town
                // is then empty.
                if (Postleitzahl.FormatPrüfen(plzOrt, countryInfo))
                {
                    plz = Postleitzahl.GibPLZ(plzOrt, countryInfo);
                    ort = "";
                }
                else
                {
                    throw new FormatException("Der Parameter ortPLZ enthält keine PLZ Angabe, die durch ein Leerzeichen ' ' vom Ort getrennt ist!");
                }
            }
            else
            {
                plz = Postleitzahl.GibPLZ(plzOrt.Substring(0, pos), countryInfo);
                // Substring starts at the space itself, so Trim removes it along with any extra
                // spaces.
                ort = plzOrt.Substring(pos).Trim();
            }
        }


        /// <summary>
        /// Prüfung, ob zwei Adressen identisch sind. Der Zusatz darf sich unterscheiden
        /// </summary>
        /// <param name="a">First address</param>
        /// <param name="b">Second address</param>
        /// <returns>true if both addresses are equal from street to country, but allow different extra information fields</returns>
        public static bool EqualsExceptExtra(Adresse? a, Adresse? b)
        {            
            if (ReferenceEquals(a, b)) return true;
            if (a is null) return false;
            if (b is null) return false;
            // Same comparison as Equals but without _zusatz, so "EG" and "1. OG" at the same
            // street count as one address here.
            return a._straße == b._straße && a._ort == b._ort && a._plz == b._plz && a._land == b._land;
        }
    

        public override bool Equals(object? obj)
        {
            if (!(obj is Adresse adr))
            {
                return false;
            }

            return Equals(adr);
        }

        public bool Equals(Adresse? adr)
        {
            return adr is not null &&
                _straße == adr._straße && _zusatz == adr._zusatz && _ort == adr._ort && _plz == adr._plz && _land == adr._land;
        }

        public override int GetHashCode()
        {
            // Built from the same fields Equals compares, so equal addresses always produce equal
            // hashes.
            return (_straße + _zusatz + _ort + _plz + _land).GetHashCode();
        }



        public override string ToString()
        {
            return base.ToString();
        }

        public string ToString(string? format, IFormatProvider? formatProvider)
        {
            // Format characters: s street, o town, p postal code, l country, z extra line. A
            // backslash copies the next character literally, and any other character is copied as
            // is. Example: "p o" gives "45130 Essen".
            if (format is null) return ToString();
            // An empty format ends the recursion below.
            if (string.IsNullOrEmpty(format)) return "";
            string result = "";
            switch (format[0])
            {
                case 's':
                    result = _straße;
                    break;
                case 'o':
                    result = _ort;
                    break;
                case 'p':
                    result = _plz.ToString();
                    break;
                case 'l':
                    result = _land;
                    break;
                case 'z':
                    result = _zusatz;
                    break;
                case '\\':
                    if (format.Length == 1) throw new FormatException("Auf ein '\\' muss ein Zeichen folgen");
                    // Escaped characters are emitted without lookup, so "\\s: s" gives "s:
                    // Hauptstr. 1".
                    return $"{format[1]}{ToString(format.Substring(2), formatProvider)}";
                default:
                    result = format[0].ToString();
                    break;
            }
            // Each call handles one format character, so the recursion depth equals the format
            // length.
            return $"{result}{ToString(format.Substring(1), formatProvider)}";
        }
    }
}
