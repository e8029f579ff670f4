using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LORVAREL.Core.Values.CountryInfos;

namespace LORVAREL.Core.Values
{
    //Tipp: Zum debuggen der Werte von Geldwert-Variablen in den Tooltip-Info zu kopieren:
    //     "$" + g.ToFormatString()
    // oder eine Console.Writeline mit einem Geldwert...

    /// <summary>
    /// Diese Datenstruktur repräsentiert einen Geldbetrag in Euro. Die Genauigkeit entspricht der eines decimal-Werts.
    /// Die Datenstruktur erlaubt auch negative Geldbeträge. Sie kann z.B. verwendet werden, um Zinszahlungen oder eine Umsatzsteuer-Zahllast abzubilden.
    /// </summary>
    /// <remarks>
    /// Diese Struktur wird intern als decimal-Wert abgelegt.
    /// </remarks>
    public struct Money : IFormattable, IComparable, IComparable<Money>, IEquatable<Money>, IDBSerializable
    {
        /// <summary>
        /// Zero, MaxValue and MinValue are built once at type load; the decimal extremes make
        /// MaxValue + any positive amount throw OverflowException, since decimal arithmetic is
        /// always checked.
        /// </summary>
        public static Money Zero { get; } = FromDecimal(0.0M);
        public static Money MaxValue { get; } = FromDecimal(decimal.MaxValue);
        public static Money MinValue { get; } = FromDecimal(decimal.MinValue);
        /// <summary>
        /// Der interne Wert des Geldwert-Datentyps. Er entspricht dem Betrag in Euro. 
        /// </summary>
        private readonly decimal value;
        /// <summary>
        /// Gibt true zurück, falls der aktuelle Geldbetrag genau 0 EUR beträgt.
        /// </summary>
        public bool IsZero => value == 0.0M;

        /// <summary>
        /// Gibt true zurück, falls der aktuelle Geldbetrag negativ ist. (Also weniger als 0 EUR und nicht "0 EUR").
        /// </summary>
        public bool IsNegative => value < 0;

        /// <summary>
        /// Gibt true zurück, falls der aktuelle Geldbetrag positiv ist. (Also größer als 0 EUR und nicht "0 EUR").
        /// </summary>
        public bool IsPositive => value > 0;

        /// <summary>
        /// Konvertiert den aktuellen Geldbetrag in einen normalen decimal-Wert.
        /// </summary>
        /// <remarks>Dies liefert den internen Wert des Geldbetrags. Es ist eine explizite Konvertierung (Cast) verfügbar.
        /// Diese ist aber veraltet, da decimal keine Eigenschaften abbildet.</remarks>
        [Obsolete]
        public static explicit operator decimal(Money g)
        {
            return g.value;
        }

        /// <summary>
        /// Berechnet das negative von einem Geldbetrag.
        /// </summary>
        public static Money operator -(Money a)
        {
            return FromDecimal(-a.value);
        }

        /// <summary>
        /// Berechnet den Summe von zwei Geldbeträge.
        /// </summary>
        public static Money operator +(Money a, Money b)
        {
            return FromDecimal(a.value + b.value);
        }

        /// <summary>
        /// Subtrahiert einen Geldbetrage von einem anderen.
        /// </summary>
        public static Money operator -(Money a, Money b)
        {
            return FromDecimal(a.value - b.value);
        }

        /// <summary>
        /// Multipliziert einen Geldbetrag mit einer Zahl.
        /// </summary>
        public static Money operator *(decimal faktor, Money wert)
        {
            return FromDecimal(faktor * wert.value);
        }

        /// <summary>
        /// Multipliziert einen Geldbetrag mit einer Zahl.
        /// </summary>
        public static Money operator *(Money wert, decimal faktor)
        {
            return FromDecimal(faktor * wert.value);
        }

        /// <summary>
        /// Teilt einen Geldbetrag durch eine Zahl.
        /// </summary>
        public static Money operator /(Money wert, decimal divisor)
        {
            // Division by a zero factor throws DivideByZeroException, as does the Money-by-Money
            // division below.
            return FromDecimal(wert.value / divisor);
        }

        /// <summary>
        /// Divisiert einen Geldbetrag durch einen Geldbetrag.
        /// </summary>
        public static decimal operator /(Money a, Money b)
        {
            return a.value / b.value;
        }

        /// <summary>
        /// Prüft ob zwei Geldbeträge den gleichen Wert haben.
        /// </summary>
        public static bool operator ==(Money a, Money b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Prüft ob zwei Geldbeträge sich unterscheiden.
        /// </summary>
        public static bool operator !=(Money a, Money b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// Prüft ob der erste Geldbetrag kleiner-als der zweite Geldbetrag ist.
        /// </summary>
        public static bool operator <(Money a, Money b)
        {
            return a.value < b.value;
        }

        /// <summary>
        /// Prüft ob der erste Geldbetrag kleiner oder gleich einem zweiten Geldbetrag ist.
        /// </summary>
        public static bool operator <=(Money a, Money b)
        {
            return a.value <= b.value;
        }

        /// <summary>
        /// Prüft ob der erste Geldbetrag größer als der zweite Geldbetrag ist.
        /// </summary>
        public static bool operator >(Money a, Money b)
        {
            return a.value > b.value;
        }

        /// <summary>
        /// Prüft ob der erste Geldbetrag größer oder gleich einem zweiten Geldbetrag ist.
        /// </summary>
        public static bool operator >=(Money a, Money b)
        {
            return a.value >= b.value;
        }

        /// <summary>
        /// Gibt einen neuen Geldbetrag mit dem angegebenen Wert zurück.
        /// </summary>
        /// <param name="wert">Der Wert des Geldbetrags in Euro.</param>
        public static Money FromDecimal(decimal wert)
        {
            return new Money(wert);
        }

        /// <summary>
        /// Wandelt die Textrepräsentation eines Geldwerts in den korrespondierenden Geldwert um. Diese Funktion ist gedacht für die Verwendung für die 
        /// Werte aus der Datenbank. Hierbei wird das dezimalen Trennzeichen verwendet und optional das Euro Zeichen. 
        /// Beispiel: "-12.34", "12.34", "-12.34€", "12.34 €". 
        /// Tausendertrennzeichen sind nicht zugelässig. 
        /// </summary>
        /// <param name="wert">Eine Zeichenkette, die den umzuwandelnden Wert enthält.</param>
        public static Money Parse_DB(string wert)
        {
            if (wert == null)
            {
                throw new ArgumentNullException(nameof(wert));
            }

            if (!CheckFormat_DB(wert))
            {
                throw new FormatException(nameof(wert) + " hat das falsche Format.");
            }

            // Trimming before the euro check matters: a value like "12.34 € " would otherwise keep
            // the sign, and the space between digits and sign is handled by the decimal parser.
            wert = wert.Trim();
            if (wert.Last() == '€')
            {
                wert = wert.Remove(wert.Length - 1); // Euro-Zeichen entfernen
            }

            decimal wertNeu = decimal.Parse(wert.Replace(',', '.'), CultureInfo.InvariantCulture); // Achtung! Die Culture ist für den Trennvorgang entscheidend.
            return FromDecimal(wertNeu);
        }

        /// <summary>
        /// Wandelt die Textrepräsentation eines Geldwerts in den korrespondierenden Geldwert um unter Berücksichtigung der aktuellen Spracheinstellungen. Diese Funktion ist gedacht für die Verwendung für die 
        /// Werte aus der Benutzerschnittstelle. So wird im deutschsprachigen beides als gültig zugelassig: " 1234,56 €" und "1234.56€" mit verschiedenen Leerzeichen.
        /// </summary>
        /// <param name="wert">Eine Zeichenkette, die den umzuwandelnden Wert enthält.</param>
        public static Money Parse_UI(string wert)
        {
            if (wert == null)
            {
                throw new ArgumentNullException(nameof(wert));
            }

            if (!CheckFormat_UI(wert))
            {
                throw new FormatException(nameof(wert) + " hat das falsche Format.");
            }

            // Kulturabhängig
            ICountryInfo ci = CountryInfo.CurrentCountryInfo_FallBack;
            wert = wert.Trim();
            // NumberStyles.Any lets currency symbols, group separators and surrounding whitespace
            // through, so both "1.234,56 €" and "1234,56" parse under German settings.
            CultureInfo culture = new CultureInfo(ci.CultureInfoName);
            decimal decWert = decimal.Parse(DotAsDecimalSeparator(wert, culture), NumberStyles.Any, culture);
            return new Money(decWert);
        }

        /// <summary>
        /// Without the culture's decimal separator, a last dot followed by one or two digits is the
        /// decimal separator, so "1234.56€" is 1234,56 under German settings while "1.234" stays a
        /// thousand.
        /// </summary>
        private static string DotAsDecimalSeparator(string wert, CultureInfo culture)
        {
            string separator = culture.NumberFormat.NumberDecimalSeparator;
            Match dot = Regex.Match(wert, @"\.\d{1,2}\D*$");
            return dot.Success && !wert.Contains(separator) ? wert.Remove(dot.Index, 1).Insert(dot.Index, separator) : wert;
        }

        /// <summary>
        /// Wandelt die Textrepräsentation eines Geldwerts in den korrespondierenden Geldwert um. Die angegebene Kultur wird nicht ausgewertet,
        /// es gelten die aktuellen Ländereinstellungen wie bei <see cref="Parse_UI(string)"/>.
        /// </summary>
        /// <param name="wert">Eine Zeichenkette, die den umzuwandelnden Wert enthält.</param>
        /// <param name="culture">Eine Kultur; sie wird nicht verwendet.</param>
        public static Money Parse_UI(string wert, CultureInfo culture)
        {
            return Parse_UI(wert);
        }

        /// <summary>
        /// Vergewissert sich, ob ein String im UI-Format ist. Also inklusive möglicher Tausendertrennzeichen und Euro-Zeichen.
        /// </summary>
        /// <param name="wert">Der Wert.</param>
        public static bool CheckFormat_UI(string wert)
        {
            if (wert == null)
            {
                throw new ArgumentNullException(nameof(wert), @"Der zu prüfende Wert darf nicht null sein");
            }

            ICountryInfo ci = CountryInfo.CurrentCountryInfo_FallBack;
            CultureInfo culture = new CultureInfo(ci.CultureInfoName);
            // The same culture and styles as Parse_UI are used, so a true result here guarantees
            // Parse_UI will not throw a FormatException for the same string.
            return
                (true &&
                 decimal.TryParse(DotAsDecimalSeparator(wert.Trim(), culture), NumberStyles.Any, culture, out decimal _));
        }

        /// <summary>
        /// Vergewissert sich, ob ein String im Datenbankformat ist. Also nicht kulturabhängig und mit Punkt-Trenner
        /// </summary>
        /// <param name="wert">Der Wert.</param>
        public static bool CheckFormat_DB(string wert)
        {
            if (wert == null)
            {
                throw new ArgumentNullException(nameof(wert), @"Der zu prüfende Wert darf nicht null sein");
            }

            // The pattern allows an optional sign, digits, an optional comma or dot fraction and
            // an optional trailing euro sign; a thousands separator such as "1.234,56" fails the
            // match.
            Regex compiledRegex = new Regex(@"^(([+-]?[0-9]+([,.][0-9]+)?\s*[€]?))$");
            // A comma fraction passes the pattern; Parse_DB reads "12,34" as 12.34.
            return (
                compiledRegex.IsMatch(wert.Trim()) &&
                decimal.TryParse(wert.Trim().Trim('€'), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal _));
        }

        /// <summary>
        /// Versucht den im UI-Format angegeben Geldwert zu parsen. Bei Misserfolg wird der Wert Zero zurückgegeben und kein Fehler geworfen.
        /// </summary>
        /// <param name="wert">Der Wert der zu parsen ist.</param>
        /// <param name="result">Der Wert der geparst wurde.</param>
        public static bool TryParse_UI(string wert, out Money result)
        {
            // A null argument reaches CheckFormat_UI and throws ArgumentNullException instead of
            // returning false.
            if (CheckFormat_UI(wert))
            {
                result = Parse_UI(wert);
                return true;
            }

            result = Zero;
            return false;
        }

        /// <summary>
        /// Initialisiert die Value Type Geldwert.
        /// </summary>
        /// <param name="wert"></param>
        private Money(decimal wert)
        {
            value = wert;
        }

        /// <summary>
        /// Rundet einen Geldbetrag auf die angegebene Anzahl von Nachkommastellen.
        /// </summary>
        /// <param name="digits">Die auf i vorhandene Nachkommastellen zu rundende Genauigkeit im Bereich von 0 bis 2.</param>
        public Money Round(int digits)
        {
            return Round(this, digits);
        }

        /// <summary>
        /// Gibt den absoluten Wert des Geldbetrags zurück.
        /// </summary>
        public Money Abs()
        {
            return Abs(this);
        }

        /// <summary>
        /// Gibt den Geldbetrag zurück, falls Null oder Positiv, falls Negativ 0.
        /// </summary>
        public Money AtLeastZero()
        {
            return FromDecimal(value < 0 ? 0.0M : value);
        }

        /// <summary>
        /// Berechnet aus einem Brutto-Geldbetrag und einem Steuersatz den dazugehörigen Netto-Geldbetrag.
        /// </summary>
        /// <param name="gross">Der gegebene Brutto-Geldbetrag.</param>
        /// <param name="taxfactor">Der Steuersatz.</param>
        /// <param name="decimals">Die Genauigkeit (in Nachkommastellen) des berechneten Geldbetrags.</param>
        /// <returns>Der berechnete Netto-Geldbetrag</returns>
        public static Money CalculateMatchingNet(Money gross, decimal taxfactor, int decimals)
        {
            // An Cent runden
            gross = gross.Round(decimals);

            // Brutto / Steuersatz: Brutto ist? 
            Money net = gross / taxfactor;

            // Ceiling and Floor bracket the exact quotient at the requested precision, so at most
            // two candidates exist; e.g. gross 10.00 at factor 1.19 gives 8.4033…, candidates 8.41
            // and 8.40.
            Money netCeiling = Ceiling(net, decimals); // 123.456
            Money netFloor = Floor(net, decimals); // 123.453

            // Formate als Netto auf Cent, falls Brutto == Netto*Steuer als Brutto auf Cent
            Money result;
            // The ceiling candidate is tried first, so when both candidates reproduce the rounded
            // gross amount, the larger net amount wins.
            if (Round(netCeiling * taxfactor, decimals) == gross)
            {
                result = netCeiling;
            }
            else if (Round(netFloor * taxfactor, decimals) == gross)
            {
                result = netFloor;
            }
            else
            {
                // When neither candidate reproduces the gross amount, the floor candidate is
                // returned; the result is then not guaranteed to round back to the given gross.
                result = netFloor;
            }

            return result;
        }

        /// <summary>
        /// Berechnet aus einem Brutto-Geldbetrag und einem Steuersatz den dazugehörigen Netto-Geldbetrag.
        /// </summary>
        /// <param name="taxfactor">Der Steuersatz.</param>
        /// <param name="decimals">Die Genauigkeit (in Nachkommastellen) des berechneten Geldbetrags.</param>
        /// <returns>Der berechnete Netto-Geldbetrag</returns>
        public Money CalculateMatchingNet(decimal taxfactor, int decimals)
        {
            return CalculateMatchingNet(this, taxfactor, decimals);
        }

        /// <summary>
        /// Prüft ob ein Argument gleich dem aktuelle Geldbetrag ist.
        /// </summary>
        /// <param name="obj">Das Argument, welches auf Gleichheit überprüft werden soll.</param>
        /// <returns>true, wenn ein gleicher Geldbetrag vorliegt. Ansonsten false.</returns>
        public override bool Equals(object obj)
        {
            // Only a boxed Money compares equal; a boxed decimal with the same value returns
            // false.
            return obj is Money && Equals((Money) obj);
        }

        /// <summary>
        /// Optimierte Methode für den schnelleren Vergleich ohne cast.
        /// </summary>
        /// <param name="other">Des zu vergleichende Wert.</param>
        public bool Equals(Money other)
        {
            // Decimal equality ignores scale, so 1.0 and 1.00 are equal, matching
            // value.GetHashCode.
            return value == other.value;
        }

        /// <summary>
        /// Gibt den Hash Code für den Geldwert zurück.
        /// </summary>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Vergleicht den aktuellen Geldwert mit einem anderen Geldwert.
        /// </summary>
        /// <param name="other">Der mit dem aktuellen Geldwert zu vergleichende Geldwert.</param>
        /// <returns>Ein Ganzzahliger Wert, der den größeren Wert anzeigt: Kleiner 0: Wert (this) &lt; other, 0: Wert (this) == other, Größer 0: Wert (this) &gt; other.</returns>
        public int CompareTo(Money other)
        {
            return value.CompareTo(other.value);
        }

        /// <summary>
        /// Vergleicht den aktuellen Geldwert mit einem anderen Objekt unter Verwendung von CompareTo(Geldwert).
        /// </summary>
        /// <param name="obj">Das zu vergleichende Objekt.</param>
        public int CompareTo(object obj)
        {
            if (!(obj is Money))
            {
                throw new ArgumentException(@"obj muss vom Typ Geldwert sein");
            }

            return CompareTo((Money) obj);
        }

        /// <summary>
        /// Gibt den Geldbetrag mit den angegebenen Formatierungsangaben als Zeichenkette zurück unter Berücksichtigung einer vorgegebenen Ziffernformatierung.
        /// </summary>
        /// <param name="format">Einen numerischen Formatierungs-String.</param>
        /// <param name="formatProvider">Gibt die aktuellen sprachkulturabhängigen Angaben. Es kann NULL sein.</param>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }

        /// <summary>
        /// Gibt den Geldbetrag in deutscher Formatierung als Zeichenkette zurück unter Berücksichtigung einer vorgegebenen Ziffernformatierung.
        /// </summary>
        /// <param name="format">Einen numerischen Formatierungs-String.</param>
        public string ToString(string format)
        {
            return value.ToString(format, formatProvider);
        }

        /// <summary>
        /// Declared after its first use, but as a static field it is initialised before any
        /// instance method runs.
        /// </summary>
        private static readonly IFormatProvider formatProvider = new CultureInfo("de-DE");

        /// <summary>
        /// Gibt den Geldbetrag in deutscher Formatierung mit zwei Nachkommastellen als Zeichenkette zurück.
        /// </summary>
        /// <returns>Der geldwert als formatierter String in deutscher Formatierung</returns>
        public override string ToString()
        {
            // Always de-DE with exactly two decimals, independent of the current culture; e.g.
            // 1234.5 becomes "1234,50" with no thousands separator.
            return String.Format(formatProvider, "{0:0.00}", value);
        }

        /// <summary>
        /// Gibt den Geldbetrag in Abhängigkeit der aktuellen Sprachkultur formatiert als Zeichenkette zurück.
        /// </summary>
        /// <example>" 123,45 €" für deutsch</example>
        public string ToFormatString()
        {
            return ToFormatString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gibt den Geldbetrag in der angegebenen Sprachkultur formatiert als Zeichenkette zurück.
        /// </summary>
        /// <remarks>
        /// Beispiel: " 123,45 €" für deutsch
        /// </remarks>
        public string ToFormatString(CultureInfo culture)
        {
            return ToString("C2", culture);
        }

        /// <summary>
        /// Gibt den Geldbetrag in der aktuellen Sprachkultur, ohne Nachkommastellen formatiert als Zeichenkette zurück.
        /// </summary>
        /// <remarks>
        /// Beispiel: " 123 €" für deutsch
        /// </remarks>
        public string ToFormatStringGanzzahl()
        {
            // The cast to int truncates towards zero before formatting, so 123.99 shows as 123 €
            // and amounts beyond the int range throw OverflowException.
            return String.Format(CultureInfo.CurrentCulture, "{0:C0}", (int)value);
        }

        /// <summary>
        /// Konvertiert den aktuellen Geldbetrag in eine Datenbank-Zeichenkette. Diese ist kulturunabhängig im Format
        ///  Beispiel: "-123.45" bzw "123.45"  
        /// Anzahl der Nachkommstellen 2-6, 2 für Ausgabe von ct/kwh, 3 für Währung
        /// </summary>
        public string ToDatenbankString(int nachkommastellen)
        {
            if (nachkommastellen < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(nachkommastellen));
            }

            if (nachkommastellen == 0)
            {
                // With zero decimals the amount is truncated via int rather than rounded, e.g.
                // 12.9 gives "12".
                return string.Format(CultureInfo.InvariantCulture, "{0:0}", (int)value);
            }

            string pre = new string('0', nachkommastellen);
            // The custom format rounds to the given digit count; e.g. 3 digits turn -123.45 into
            // "-123.450".
            return string.Format(CultureInfo.InvariantCulture, "{0:0." + pre + "}", value);
        }

        /// <summary>
        /// Konvertiert den aktuellen Geldbetrag in eine Datenbank-Zeichenkette. Diese ist kulturunabhängig mit drei Nachkommastellen im Format
        /// Format: "-123.450" bzw "123.450"  
        /// </summary>
        public string ToDatenbankString()
        {
            return ToDatenbankString(3);
        }

        /// <summary>
        /// Rundet einen Geldbetrag auf die angegebene Anzahl von Nachkommastellen.
        /// </summary>
        /// <param name="wert">Der Wert, welcher gerundet werden soll.</param>
        /// <param name="stellen">Die auf i vorhandene Nachkommastellen zu rundende Genauigkeit im Bereich von 0 bis 2.</param>
        public static Money Round(Money wert, int stellen)
        {
            // AwayFromZero gives commercial rounding: 2.345 becomes 2.35 and -2.345 becomes -2.35,
            // unlike the default banker's rounding.
            return FromDecimal(Math.Round(wert.value, stellen, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Rundet einen Geldbetrag auf die angegebene Anzahl von Nachkommastellen auf.
        /// </summary>
        /// <param name="wert">Der Wert, welcher gerundet werden soll.</param>
        /// <param name="stellen">Die auf i vorhandene Nachkommastellen zu rundende Genauigkeit im Bereich von 0 bis 2.</param>
        public static Money Ceiling(Money wert, int stellen = 0)
        {
            // The factor is an int, so stellen above 9 overflows; the scaled value times mul must
            // also stay within the decimal range.
            int mul = Pow(10, stellen);
            return FromDecimal(Math.Ceiling(wert.value * mul) / mul);
        }

        /// <summary>
        /// Rundet einen Geldbetrag auf die angegebene Anzahl von Nachkommastellen ab.
        /// </summary>
        /// <param name="wert">Der Wert, welcher gerundet werden soll.</param>
        /// <param name="stellen">Die auf i vorhandene Nachkommastellen zu rundende Genauigkeit im Bereich von 0 bis 2.</param>
        public static Money Floor(Money wert, int stellen = 0)
        {
            int mul = Pow(10, stellen);
            return FromDecimal(Math.Floor(wert.value * mul) / mul);
        }

        /// <summary>
        /// Gibt den internen Wert zurück / Konvertiert Geldwert in decimal.
        /// </summary>
        /// <param name="wert">Der zu konvertierende Wert.</param>
        public static decimal GibDezimal(Money wert)
        {
            return wert.value;
        }

        /// <summary>
        /// Gibt den kleinsten Wert der Geldwert-Argumenten zurück.
        /// </summary>
        /// <param name="werte">Die vergleichenden Geldbeträge</param>
        public static Money Min(params Money[] werte)
        {
            // An empty argument list throws InvalidOperationException from Enumerable.Min; Max
            // behaves the same way.
            return werte.Min();
        }

        /// <summary>
        /// Gibt den größten Wert der Geldwert-Argumenten zurück.
        /// </summary>
        /// <param name="werte">Die vergleichenden Geldbeträge</param>
        public static Money Max(params Money[] werte)
        {
            return werte.Max();
        }

        /// <summary>
        /// Gibt den als absolut geltenden Wert der Geldwert-Argumenten zurück.
        /// </summary>
        /// <param name="geldwert">Der Wert zum bestimmen des absoluten Betrags.</param>
        public static Money Abs(Money geldwert)
        {
            return FromDecimal(Math.Abs(geldwert.value));
        }

        /// <summary>
        /// Berechnet die Zahl hoch eine andere Zahl.
        /// </summary>
        /// <param name="x">Die zu multiplizierende Zahl.</param>
        /// <param name="n">Der anzuhebende Exponent.</param>
        private static decimal Pow(decimal x, int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(n));
            }

            // Square-and-multiply: n = 5 (binary 101) multiplies result by x and x^4, giving x^5
            // in three loop passes.
            decimal result = 1.0M;
            decimal pow = x;
            while (n > 0)
            {
                // Wenn das letzte Bit von n 1 ist, multipliziere das Ergebnis mit der aktuellen Potenz
                if ((n & 1) > 0)
                {
                    result *= pow;
                }

                // Quadriere die aktuelle Potenz
                pow *= pow;

                // Verschiebe n binär nach rechts
                n >>= 1;
            }

            return result;
        }

        /// <summary>
        /// Berechnet die Zahl hoch eine andere Zahl.
        /// </summary>
        /// <param name="x">Die zu multiplizierende Zahl.</param>
        /// <param name="n">Der anzuhebende Exponent.</param>
        private static int Pow(int x, int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(n));
            }

            // The int overflow is unchecked by default, so large exponents wrap silently instead
            // of throwing.
            int result = 1;
            int pow = x;
            while (n > 0)
            {
                // Wenn das letzte Bit von n 1 ist, multipliziere das Ergebnis mit der aktuellen Potenz
                if ((n & 1) > 0)
                {
                    result *= pow;
                }

                // Quadriere die aktuelle Potenz
                pow *= pow;

                // Verschiebe n binär nach rechts
                n >>= 1;
            }

            return result;
        }
    }
}
