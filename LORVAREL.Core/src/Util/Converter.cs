using System;
using System.Globalization;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Util
{
    /// <summary>
    /// Reads and writes the text forms the server uses: MySQL dates ("yyyy-MM-dd"), date times
    /// ("yyyy-MM-dd HH:mm:ss"), times ("HH:mm:ss", also negative or above 24 hours), Unix time
    /// stamps, invariant decimals, enum names and comma-separated flag names.
    /// </summary>
    public static class Converter
    {
        private const string MySQLDateFormat = "yyyy-MM-dd";
        private const string MySQLDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        private static readonly string[] MySQLDateFormats =
        {
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm",
        };

        #region Datum und Zeit

        public static string DateTimeToMySQLDate(this DateTime date)
            => date.ToString(MySQLDateFormat, CultureInfo.InvariantCulture);

        public static string DateTimeToMySQLDateTime(DateTime date)
            => date.ToString(MySQLDateTimeFormat, CultureInfo.InvariantCulture);

        /// <summary>
        /// Reads a MySQL date or date time. The kind stays unspecified, i.e. the value is taken as
        /// local time. MySQL's zero date "0000-00-00" gives DateTime.MinValue.
        /// </summary>
        public static DateTime MySQLDateToDateTime(string date)
        {
            if (date == null)
                throw new ArgumentNullException(nameof(date));
            date = date.Trim();
            if (date.StartsWith("0000-00-00"))
                return DateTime.MinValue;
            return DateTime.ParseExact(date, MySQLDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// Like <see cref="MySQLDateToDateTime"/>, but an empty field or the zero date gives null.
        /// </summary>
        public static DateTime? MySQLDateToDateTimeNull(string date)
        {
            if (string.IsNullOrWhiteSpace(date) || date.Trim().StartsWith("0000-00-00"))
                return null;
            return MySQLDateToDateTime(date);
        }

        /// <summary>
        /// Reads a MySQL date time that the server stores in UTC.
        /// </summary>
        public static DateTime MySQLDateToDateTimeUTC(string date)
            => DateTime.SpecifyKind(MySQLDateToDateTime(date), DateTimeKind.Utc);

        /// <summary>
        /// Reads a point in time written as its UTC date time and its offset, the pair that
        /// <see cref="DateTimeToMySQLDateTime"/>(point.UtcDateTime) and
        /// <see cref="TimeSpanToMySQLTime"/>(point.Offset) write.
        /// </summary>
        public static DateTimeOffset MySQLDateToDateTimeOffset(string date, string time)
        {
            var utc = MySQLDateToDateTimeUTC(date);
            var offset = MySQLTimeToTimeSpan(time);
            return new DateTimeOffset(utc).ToOffset(offset);
        }

        /// <summary>
        /// Writes a MySQL TIME: hours may exceed 23, a negative span gets a leading '-'.
        /// Example: 1 day 2 hours 3 minutes gives "26:03:00", -90 minutes gives "-01:30:00".
        /// </summary>
        public static string TimeSpanToMySQLTime(TimeSpan span)
        {
            var abs = span.Duration();
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}:{3:00}",
                span < TimeSpan.Zero ? "-" : "", (long)abs.TotalHours, abs.Minutes, abs.Seconds);
        }

        /// <summary>
        /// Reads a MySQL TIME ("[-]H:mm[:ss[.fff]]", hours may exceed 23).
        /// </summary>
        public static TimeSpan MySQLTimeToTimeSpan(string time)
        {
            if (time == null)
                throw new ArgumentNullException(nameof(time));
            time = time.Trim();
            bool negative = time.StartsWith("-");
            string[] parts = time.TrimStart('-', '+').Split(':');
            if (parts.Length < 2 || parts.Length > 3)
                throw new FormatException(nameof(time) + " hat das falsche Format.");

            TimeSpan result = TimeSpan.FromHours(int.Parse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture))
                + TimeSpan.FromMinutes(int.Parse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture));
            if (parts.Length == 3)
                result += TimeSpan.FromSeconds(double.Parse(parts[2], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
            return negative ? result.Negate() : result;
        }

        /// <summary>
        /// Like <see cref="MySQLTimeToTimeSpan"/>, but an empty field gives null.
        /// </summary>
        public static TimeSpan? MySQLTimeToTimeSpanNull(string time)
            => string.IsNullOrWhiteSpace(time) ? (TimeSpan?)null : MySQLTimeToTimeSpan(time);

        /// <summary>
        /// Seconds since 1970-01-01 UTC, returned in local time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
            => DateTime.UnixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();

        /// <summary>
        /// Drops everything below a whole second, keeping the offset.
        /// </summary>
        public static DateTimeOffset CutOffAfterSeconds(this DateTimeOffset time)
            => time.AddTicks(-(time.Ticks % TimeSpan.TicksPerSecond));

        #endregion

        #region Zahlen

        /// <summary>
        /// Reads a decimal in the database format: invariant, point as separator, as
        /// WebClient.Encode and Money.ToDatenbankString write it (also the exponent form
        /// WebClient.Encode gives small doubles, e.g. "1E-05").
        /// </summary>
        public static decimal ParseDecimal_DB(this string value)
            => decimal.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

        public static decimal? ParseDecimalNull_DB(string value)
            => string.IsNullOrWhiteSpace(value) ? (decimal?)null : ParseDecimal_DB(value);

        /// <summary>
        /// Reads a decimal typed by the user, under the current country settings like
        /// <see cref="Money.Parse_UI(string)"/>.
        /// </summary>
        public static decimal ParseDecimal_UI(this string value)
            => Money.GibDezimal(Money.Parse_UI(value));

        /// <summary>
        /// An empty or non-numeric field gives null.
        /// </summary>
        public static int? ParseInt(string value)
            => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : (int?)null;

        /// <summary>
        /// "3,5,8" gives { 3, 5, 8 }; empty entries are skipped.
        /// </summary>
        public static int[] SplitIntList(char separator, string list)
            => Array.ConvertAll(StringHelper.SplitExceptEmpty(list ?? "", separator), x => int.Parse(x.Trim(), CultureInfo.InvariantCulture));

        #endregion

        #region Enums

        /// <summary>
        /// Reads an enum member by its exact name or its number.
        /// </summary>
        public static T ParseEnum<T>(this string value) where T : struct, Enum
            => Enum.Parse<T>(value.Trim());

        /// <summary>
        /// Reads a flags enum written as comma-separated member names (the form of
        /// SubBusinessLineHelper.ToDatenbankString and of a MySQL SET) or as its number; an empty
        /// field gives no flag.
        /// </summary>
        public static T ParseEnumFlags<T>(string value) where T : struct, Enum
            => string.IsNullOrWhiteSpace(value) ? default : Enum.Parse<T>(value.Trim());

        #endregion

        #region Casts

        /// <summary>
        /// Parses the value when check accepts it, otherwise gives null.
        /// </summary>
        public static T? NullableCast<T>(Func<string, bool> check, Func<string, T> parse, string value) where T : struct
            => check(value) ? parse(value) : (T?)null;

        public static T NullClassCast<T>(Func<string, bool> check, Func<string, T> parse, string value) where T : class
            => check(value) ? parse(value) : null;

        #endregion

        /// <summary>
        /// Reads a price list: entries "yyyy-MM-dd,price" separated by ';', each price valid from
        /// its date on (as LohndatenListe.Parse_DB reads its entries). Before the first date, and
        /// for an empty field, the price is zero.
        /// </summary>
        public static IntervallListe<DateTime, Money> GeldwertIntervallListeFromString(string value)
        {
            var liste = new IntervallListe<DateTime, Money>(Money.Zero);
            foreach (string entry in StringHelper.SplitExceptEmpty(value ?? "", ';'))
            {
                if (string.IsNullOrWhiteSpace(entry))
                    continue;
                string[] parts = entry.Split(',');
                liste[MySQLDateToDateTime(parts[0])] = Money.Parse_DB(parts[1]);
            }
            return liste;
        }
    }
}
