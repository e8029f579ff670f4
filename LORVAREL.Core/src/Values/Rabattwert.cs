using LORVAREL.Core.Util;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LORVAREL.Core.Values
{
    /*
     * Ziel: Ein Rabattwert soll sowohl als festgelegter Preis
     * oder as prozentualer Anteil vom Grundpreis mit ggf. prozent- und festpreislichen Anteil gelten können.
     * Beim Vererben von GBPs auf Pos können diese z. B. 2 % Arbeitsrabatt haben.
     * beim Verbrauch soll noch eine Rabattierung entweder absolut oder relativ möglich sein.
     * Dabei wird nicht zwischen "Arbeitspreis" und "Preis" unterschieden, es handelt sich in
     * dem Fall immer um den Preis.
     * Würde der Rabatt jedoch absolut sein, dann nur auf den Arbeitspreis.
     * 
     * Es soll auch möglich sein, Rabatte miteinander zu verrechnen.
     * c = Konkatenieren(a, b)
     * - Wenn sowohl a und b als auch absolut sind, dann handelt es sich offentsichtlich um Absolut
     * - wenn sowohl a als auch b relativ sind, dann wie gehabt relativ
     * - Wenn a, b oder a und b jeweils relativ und absolut zugleich sind, dann wird das ähnlich wie bei relativen gelöst
     * 
     * Ablauf der Rabattberechnung
     * - y = x * rel; x2 = x - y
     * - x2 = x2 - abs;
     */

    /// <summary>
    /// Ein Rabattwert, der de facto aus einem Preis und einer Prozentzahl besteht.
    /// Da Prozent negativ und postiv sein kann, ist es 
    /// auch die Möglichkeit zum Speichern von Aufschlägen.
    /// </summary>
    public struct Rabattwert : IEquatable<Rabattwert>, IFormattable, IDBSerializable
    {
        /// <summary>
        /// Null has both parts zero. IstNull compares by value, so any discount with both parts
        /// zero counts as Null.
        /// </summary>
        private readonly static Rabattwert NULL = GibRabattwert(Money.Zero, 0.0m);

        /// <summary>
        /// Ein standardisierter Null-Rabattwert
        /// </summary>
        public static Rabattwert Null => NULL;

        private readonly Money _absolutWert;
        private readonly decimal _relativWert;

        /// <summary>
        /// This is the share of the base price that remains after the relative part. For example
        /// 0.02 gives 0.98, and a surcharge of -0.05 gives 1.05.
        /// </summary>
        private decimal RelativBrutto => 1 - _relativWert;

        /// <summary>
        /// Gibt an ob der Rabattwert nur relativ ist.
        /// </summary>
        public bool ReinRelativ => _absolutWert.IsZero;
        /// <summary>
        /// Gibt an ob der Rabattwert nur absolut ist.
        /// </summary>
        public bool ReinAbsolut => _relativWert == 0.0m;

        /// <summary>
        /// Gibt an, ob der Rabattwert Null ist.
        /// </summary>
        public bool IstNull => this == NULL;

        /// <summary>
        /// Gibt den Rabatttyp an.
        /// </summary>
        public RabattTyp Typ => IstNull ? RabattTyp.Null : ReinAbsolut ? RabattTyp.Abs : ReinRelativ ? RabattTyp.Rel : RabattTyp.Mixed;

        /// <summary>
        /// Der absolute Anteil des Rabatts.
        /// </summary>
        public Money AbsolutAnteil => _absolutWert;
        /// <summary>
        /// der Relative Anteil des Rabatts.
        /// </summary>
        public decimal RelativAnteil => _relativWert;

        /// <summary>
        /// Führt den Wert negativ (-1)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Rabattwert operator -(Rabattwert a) => GibRabattwert(-a._absolutWert, -a._relativWert);

        /// <summary>
        /// Scaling multiplies both parts linearly, so 10 % times 2 gives 20 %. Applying 10 % twice
        /// through Konkatenieren gives 19 % instead.
        /// </summary>
        public static Rabattwert operator *(decimal faktor, Rabattwert wert) => GibRabattwert(wert._absolutWert * faktor, wert._relativWert * faktor);
        public static Rabattwert operator *(Rabattwert wert, decimal faktor) => GibRabattwert(wert._absolutWert * faktor, wert._relativWert * faktor);
        /// <summary>
        /// The relative part is a decimal, so a zero divisor throws DivideByZeroException.
        /// </summary>
        public static Rabattwert operator /(Rabattwert wert, decimal divisor) => GibRabattwert(wert._absolutWert / divisor, wert._relativWert / divisor);

        /// <summary>
        /// Both parts must match exactly. Decimal equality ignores trailing zeros, so 0.1 equals
        /// 0.10.
        /// </summary>
        public static bool operator ==(Rabattwert a, Rabattwert b) => a.Equals(b);
        public static bool operator !=(Rabattwert a, Rabattwert b) => !(a.Equals(b));

        /// <summary>
        /// Gibt einen absoluten Rabattwert mit dem angegebenen Preis zurück.
        /// </summary>
        /// <param name="absolut"></param>
        /// <returns></returns>
        public static Rabattwert GibRabattwert(Money absolut) => GibRabattwert(absolut, 0.0m);
        /// <summary>
        /// Gibt einen relativen Rabattwert mit dem angegebenen prozenualen Anteil zurück.
        /// </summary>
        /// <param name="relativ"></param>
        /// <returns></returns>
        public static Rabattwert GibRabattwert(decimal relativ) => GibRabattwert(Money.Zero, relativ);
        /// <summary>
        /// Gibt einen gemischten Rabattwert mit den angegebenen absoluten Preis- und angegebenen prozenualen Anteil zurück.
        /// </summary>
        /// <param name="absolut"></param>
        /// <param name="relativ"></param>
        /// <returns></returns>
        public static Rabattwert GibRabattwert(Money absolut, decimal relativ) => new Rabattwert(absolut, relativ);

        /// <summary>
        /// Versucht den Rabatt aus einem UI String zu lesen.
        /// <para>Exceptions: Es gibt mit sehr vielen Exceptions zurück.</para>
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static Rabattwert Parse_UI(string rabatt)
        {
            // Empty or whitespace input is rejected here as well as null. Parse_DB rejects only
            // null.
            if (String.IsNullOrWhiteSpace(rabatt))
                throw new ArgumentNullException("rabatt darf nicht null sein");

            rabatt = rabatt.Trim();

            // The check runs the same split and parse as below. Only FormatException is turned
            // into false, so other exceptions from the parsers come out of this call.
            if (!CheckFormat_UI(rabatt, RabattTyp.Mixed))
                throw new FormatException("rabatt hat nicht das richtige Format");

            // The UI form uses ';' between the parts, in any order. The part containing '%' is the
            // relative one.
            string[] teile = rabatt.Split(';');
            if (teile.Length > 2)
                throw new FormatException("rabatt hat nicht das richtige Format");

            int indexRel = -1;
            int indexAbs = -1;

            // Each kind may appear at most once. "5;" splits into "5" and "", and the empty part
            // counts as a second absolute part, so it throws.
            for (int i = 0; i < teile.Length; i++)
                if (teile[i].Contains('%'))
                {
                    if (indexRel != -1)
                        throw new FormatException("rabatt hat nicht das richtige Format");
                    indexRel = i;
                }
                else
                {
                    if (indexAbs != -1)
                        throw new FormatException("rabatt hat nicht das richtige Format");
                    indexAbs = i;
                }

            Money abs = indexAbs != -1 ? Money.Parse_UI(teile[indexAbs]) : Money.Zero;
            // Whitespace and '%' are stripped from both ends, then the value is divided by 100.
            // For example "12 %" is stored as 0.12.
            decimal rel = indexRel != -1 ? teile[indexRel].Trim().Trim('%').Trim().ParseDecimal_UI() / 100.0m : 0.0m;

            return GibRabattwert(abs, rel);
        }

        /// <summary>
        /// Versucht den Rabatt aus einem Datenbank String zu lesen.
        /// /// <para>Exceptions: Es gibt mit sehr vielen Exceptions zurück.</para>
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static Rabattwert Parse_DB(string rabatt)
        {
            // Only null throws here. An empty string fails the format check below instead.
            if (rabatt == null)
                throw new ArgumentNullException("rabatt");

            rabatt = rabatt.Trim();

            if (!CheckFormat_DB(rabatt, Rabattwert.RabattTyp.Mixed))
                throw new System.FormatException("rabatt hat nicht das richtige Format");

            //so können 8.37%, 15.28 €, 8.37% 15,28 €, 15,28 € 8.37% richtig verarbeitet werden

            string[] teile = rabatt.Split(' ');
            // The DB form has at most one space, between the percentage and the amount, in either
            // order. The format check also allows whitespace before '%' or '€', but such strings
            // split into more parts here and throw.
            if (teile.Length > 2)
                throw new System.FormatException("rabatt hat zu viele Leerzeichen.");

            Rabattwert erg;

            if (teile.Length == 1)
            {
                // A single part ending in '%' is relative. Otherwise the whole part, including any
                // '€', goes to Money.Parse_DB.
                if (teile[0][teile[0].Length - 1] == '%')//relativ
                {
                    string prozentString = teile[0].Remove(teile[0].Length - 1);
                    erg = Rabattwert.GibRabattwert(Converter.ParseDecimal_DB(prozentString) / 100.0m);
                }
                else //absolut
                {
                    string preisString = teile[0];
                    erg = GibRabattwert(Money.Parse_DB(preisString));
                }
            }
            else
            {
                string prozentString, preisString;

                // If the first part does not end in '%', the second part is taken as the
                // percentage and its last character is dropped. For example "15.28 8.37%" gives
                // the amount "15.28" and the percentage "8.37".
                if (teile[0][teile[0].Length - 1] == '%')
                {
                    prozentString = teile[0].Remove(teile[0].Length - 1);
                    preisString = teile[1];
                }
                else
                {
                    prozentString = teile[1].Remove(teile[1].Length - 1);
                    preisString = teile[0];
                }

                // "8.370% 15.28" yields an absolute part of 15.28 and a relative part of 0.0837.
                erg = GibRabattwert(Money.Parse_DB(preisString), prozentString.ParseDecimal_DB() / 100.0m);
            }

            return erg;
        }

        /// <summary>
        /// No range check is made. Negative parts (surcharges) and relative parts above 1 are
        /// stored as given.
        /// </summary>
        private Rabattwert(Money absolut, decimal relativ)
        {
            _absolutWert = absolut;
            _relativWert = relativ;
        }

        /// <summary>
        /// Gibt an ob der übergebene String das richtige Format für einen Rabattwert hat.
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static bool CheckFormat_UI(string rabatt, RabattTyp typ = RabattTyp.Mixed)
        {
            // RabattTyp.Null is treated like an unknown type and returns false. Abs and Rel throw
            // on null, while Mixed returns false.
            switch (typ)
            {
                case RabattTyp.Abs:
                    return FormatPrüfen_Abs(rabatt);
                case RabattTyp.Rel:
                    return FormatPrüfen_Rel(rabatt, false);
                case RabattTyp.Mixed:
                    return FormatPrüfen_Mixed_UI(rabatt);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The format is validated by parsing on trial, and the parsed values are discarded. Only
        /// FormatException leads to false.
        /// </summary>
        private static bool FormatPrüfen_Mixed_UI(string rabatt)
        {
            if (string.IsNullOrWhiteSpace(rabatt))
                return false;

            try
            {
                string[] teile = rabatt.Split(';');
                if (teile.Length > 2)
                    throw new FormatException("rabatt hat nicht das richtige Format");

                int indexRel = -1;
                int indexAbs = -1;

                for (int i = 0; i < teile.Length; i++)
                    if (teile[i].Contains('%'))
                    {
                        if (indexRel != -1)
                            throw new FormatException("rabatt hat nicht das richtige Format");
                        indexRel = i;
                    }
                    else
                    {
                        if (indexAbs != -1)
                            throw new FormatException("rabatt hat nicht das richtige Format");
                        indexAbs = i;
                    }

                Money abs = indexAbs != -1 ? Money.Parse_UI(teile[indexAbs]) : Money.Zero;
                decimal rel = indexRel != -1 ? teile[indexRel].Trim().Trim('%').Trim().ParseDecimal_UI() / 100.0m : 0.0m;
            }
            catch (FormatException)
            {
                return false;
            }

            return true;
        }

        public static bool CheckFormat_DB(string rabatt, RabattTyp typ = RabattTyp.Mixed)
        {
            switch (typ)
            {
                case RabattTyp.Abs:
                    return FormatPrüfen_Abs(rabatt);
                case RabattTyp.Rel:
                    return FormatPrüfen_Rel(rabatt, false);
                case RabattTyp.Mixed:
                    return FormatPrüfen_Mixed(rabatt);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gibt an ob der übergebene String das Format für einen gemischten Rabattwert besitzt.
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static bool FormatPrüfen_Mixed(string rabatt)
        {
            if (rabatt == null)
                throw new ArgumentNullException("rabatt darf nicht null sein");

            // The string may hold a percentage and an amount in either order, separated by exactly
            // one space, or just one of the two. A sign, ',' or '.' as decimal separator and a
            // trailing '€' are optional. For example "8.37% 15,28 €" matches. The regex is built
            // on every call.
            Regex regEx = new Regex(@"^(((?<p>[+-]?[0-9]+([,.][0-9]+)?\s*[%][ ])(?<a>[+-]?[0-9]+([,.][0-9]+)?\s*[€]?))|((?<a>[+-]?[0-9]+([,.][0-9]+)?\s*[€]?[ ])(?<p>[+-]?[0-9]+([,.][0-9]+)?\s*[%]))|(?<p>[+-]?[0-9]+([,.][0-9]+)?\s*[%])|(?<a>[+-]?[0-9]+([,.][0-9]+)?\s*[€]?))$");
            bool erg = regEx.IsMatch(rabatt.Trim());
            return erg;
        }

        /// <summary>
        /// Gibt an ob der übergebene String das Format für einen absoluten Rabattwert besitzt.
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static bool FormatPrüfen_Abs(string rabatt)
        {
            if (rabatt == null)
                throw new ArgumentNullException("rabatt darf nicht null sein");

            return Money.CheckFormat_UI(rabatt);
        }

        /// <summary>
        /// Gibt an ob der übergebene String das Format für einen relativen Rabattwert besitzt.
        /// </summary>
        /// <param name="rabatt"></param>
        /// <returns></returns>
        public static bool FormatPrüfen_Rel(string rabatt, bool allowMissingPercent = false)
        {
            if (rabatt == null)
                throw new ArgumentNullException("rabatt darf nicht null sein");

            // With allowMissingPercent false, a bare number fails. No whitespace is allowed
            // between the number and '%', unlike the Mixed check.
            Regex regEx = new Regex(@"^(([+-]?[0-9]+([,.][0-9]+)?[%]" + (allowMissingPercent ? "?" : "") + "))$");
            bool erg = regEx.IsMatch(rabatt.Trim());
            return erg;
        }

        /// <summary>
        /// Konkatenierung zweier Rabattwerte. Das ==a-b-x== Konstrukt, wo a und b zuvor verrechnet werden.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Rabattwert Konkatenieren(Rabattwert a, Rabattwert b)
        {
            // The result equals applying b first and then a, so VerrechneRabatt(x) = x·ra·rb −
            // (b.abs·ra + a.abs). Take a = 10 % and b = 20 % plus 5 €. The result is relative 0.28
            // and absolute 4.5, and 100 becomes 67.5. Swapping the arguments gives 67, so the
            // order matters whenever absolute parts are present.
            return GibRabattwert(
                absolut: b._absolutWert * a.RelativBrutto + a._absolutWert,
                relativ: 1 - a.RelativBrutto * b.RelativBrutto
            );
        }

        /// <summary>
        /// Verrechnet den Rabattwert mit dem Grundbetrag und gibt den Rabattierten Betrag zurück.
        /// </summary>
        /// <param name="grundbetrag"></param>
        /// <returns></returns>
        public Money VerrechneRabatt(Money grundbetrag) => grundbetrag * RelativBrutto - _absolutWert;
        /// <summary>
        /// Gibt an, was der Rabatt bei dem derzeitigen Grundbetrag definitiv spart.
        /// </summary>
        /// <param name="grundbetrag"></param>
        /// <returns></returns>
        public Money BestimmeEffektivenRabatt(Money grundbetrag) => grundbetrag * _relativWert + _absolutWert;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is Rabattwert wert && Equals(wert);
        /// <inheritdoc />
        public bool Equals(Rabattwert other) => _relativWert == other._relativWert && _absolutWert == other._absolutWert;
        /// <inheritdoc />
        public override int GetHashCode() => _absolutWert.GetHashCode() ^ _relativWert.GetHashCode();
        /// <inheritdoc />
        public string ToDatenbankString()
        {
            // Null is written as "0" rather than as a percentage.
            if (IstNull)
                return "0";
            if (ReinAbsolut)
                return _absolutWert.ToDatenbankString();
            // "0.000%" multiplies by 100 and keeps three decimals with a '.' separator, so 0.0837
            // becomes "8.370%". Finer values are rounded when written.
            if (ReinRelativ)
                return string.Format(CultureInfo.InvariantCulture, "{0:0.000%}", _relativWert);
            // Percent comes first, then one space, then the amount. This is one of the two orders
            // Parse_DB accepts.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.000%} {1}", _relativWert, _absolutWert.ToDatenbankString());
        }
        /// <inheritdoc />
        public string ToDatenbankString(bool beidesAnzeigen)
        {
            // With beidesAnzeigen, both parts are written even if one is zero.
            if(!beidesAnzeigen)
            {
                return ToDatenbankString();
            }
            return string.Format(CultureInfo.InvariantCulture, "{0:0.000%} {1}", _relativWert, _absolutWert.ToDatenbankString());
        }
        /// <summary>
        /// This uses the current culture and one percent decimal, so it is meant for display, not
        /// storage.
        /// </summary>
        public override string ToString() => $"{_absolutWert.ToFormatString()}; {_relativWert:0.0%}";

        /// <summary>
        /// Gibt den anhand des Formats formatierten Rabattwert zurück.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // This is a small format language. 'a', 'r' and 'b' print the absolute part, the
            // relative part and RelativBrutto. "x:fmt;" passes fmt to that part. A backslash
            // escapes the next character, and any other character is copied. Literal text
            // therefore has to escape those three letters: in "Rabatt" every 'a' prints the
            // amount.
            if (format == null)
                return ToString();

            // The empty string ends the recursion, which goes one character or one sub-format per
            // call.
            if (string.IsNullOrEmpty(format))
                return "";

            string mittel = "";

            switch (format[0])
            {
                case 'a':
                    // A bare letter uses the parameterless ToString and ignores formatProvider.
                    if (format.Length == 1 || format[1] != ':')
                        mittel = _absolutWert.ToString();
                    else
                    {
                        // index is used as the position of the ';' that closes the sub-format.
                        // Everything after it is formatted recursively.
                        int index = StringHelper.IndexVonKlammernpaar(':', ';', '\\', format, 1);
                        mittel = _absolutWert.ToString(format.Substring(2, index - 2), formatProvider);
                        return mittel + ToString(format.Substring(index + 1), formatProvider);
                    }
                    break;
                case 'r':
                    if (format.Length == 1 || format[1] != ':')
                        mittel = _relativWert.ToString();
                    else
                    {
                        int index = StringHelper.IndexVonKlammernpaar(':', ';', '\\', format, 1);
                        mittel = _relativWert.ToString(format.Substring(2, index - 2), formatProvider);
                        return mittel + ToString(format.Substring(index + 1), formatProvider);
                    }
                    break;
                case 'b':
                    if (format.Length == 1 || format[1] != ':')
                        mittel = RelativBrutto.ToString();
                    else
                    {
                        int index = StringHelper.IndexVonKlammernpaar(':', ';', '\\', format, 1);
                        mittel = RelativBrutto.ToString(format.Substring(2, index - 2), formatProvider);
                        return mittel + ToString(format.Substring(index + 1), formatProvider);
                    }
                    break;
                case '\\':
                    if (format.Length == 1)
                        throw new FormatException("Auf ein '\\' muss ein Zeichen folgen");

                    // The escaped character is emitted literally, and formatting continues after
                    // it.
                    return format[1] + ToString(format.Substring(2), formatProvider);
                default:
                    mittel = format[0].ToString();
                    break;
            }

            return mittel + ToString(format.Substring(1), formatProvider);
        }

        /// <summary>
        /// Die Verschiedenen Rabatttypen
        /// </summary>
        [Flags]
        public enum RabattTyp
        {
            /// <summary>
            /// Gibt an, dass der Rabatt kein Rabatt ist.
            /// </summary>
            Null,
            /// <summary>
            /// Gibt an, dass der Rabatt nur absolut ist.
            /// </summary>
            Abs,
            /// <summary>
            /// Gibt an, dass der Rabatt nur relativ ist.
            /// </summary>
            Rel,
            /// <summary>
            /// Gibt an, dass der Rabatt weder nur absolut noch nur relativ ist.
            /// </summary>
            Mixed
        }
    }
}
