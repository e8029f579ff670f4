using LORVAREL.Core.Connection;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void DatesAndTimesWrittenByEncodeReadBackTheSame()
        {
            var dt = new DateTime(2024, 2, 29, 23, 5, 7);
            var point = new DateTimeOffset(2024, 3, 31, 1, 30, 15, 499, TimeSpan.FromHours(2)).CutOffAfterSeconds();
            var split = WebClient.Encode(dt, new TimeSpan(1, 2, 3, 4), TimeSpan.FromMinutes(-90), point.UtcDateTime, point.Offset, dt.DateTimeToMySQLDate()).Split('|');

            Assert.Equal(dt, Converter.MySQLDateToDateTime(split[0]));
            Assert.Equal(new TimeSpan(1, 2, 3, 4), Converter.MySQLTimeToTimeSpan(split[1]));
            Assert.Equal(TimeSpan.FromMinutes(-90), Converter.MySQLTimeToTimeSpanNull(split[2]));
            var back = Converter.MySQLDateToDateTimeOffset(split[3], split[4]);
            Assert.Equal(point, back);
            Assert.Equal(point.Offset, back.Offset);
            Assert.Equal(0, point.Millisecond);
            Assert.Equal(dt.Date, Converter.MySQLDateToDateTime(split[5]));
            Assert.Null(Converter.MySQLDateToDateTimeNull(""));
            Assert.Null(Converter.MySQLDateToDateTimeNull("0000-00-00 00:00:00"));
            Assert.Null(Converter.MySQLTimeToTimeSpanNull(""));
        }

        [Fact]
        public void DecimalsWrittenByEncodeReadBackTheSame()
        {
            var split = WebClient.Encode(12.345m, -0.5m, 0.00001, "", 51.0504, 13.7373).Split('|');

            Assert.Equal(12.345m, split[0].ParseDecimal_DB());
            Assert.Equal(-0.5m, Converter.ParseDecimal_DB(split[1]));
            Assert.Equal(0.00001m, Converter.ParseDecimal_DB(split[2]));
            Assert.Null(Converter.ParseDecimalNull_DB(split[3]));
            Assert.Equal(new GPSTuple(51.0504, 13.7373), WebClient.ParseGPS(split, 4));
            Assert.Throws<FormatException>(() => Converter.ParseDecimal_DB("1.234,5"));
            Assert.Null(Converter.ParseInt(""));
            Assert.Equal(-42, Converter.ParseInt("-42"));
        }

        [Fact]
        public void EnumsAndFlagsReadNamesNumbersAndTheLibrarysFlagLists()
        {
            Assert.Equal(SubBusinessLine.All, Converter.ParseEnumFlags<SubBusinessLine>(SubBusinessLine.All.ToDatenbankString()));
            Assert.Equal(Tariff.Junior | Tariff.Profi, Converter.ParseEnumFlags<Tariff>("Junior,Profi"));
            Assert.Equal(Tariff.Senior, Converter.ParseEnumFlags<Tariff>("2"));
            Assert.Equal(Tariff.None, Converter.ParseEnumFlags<Tariff>(""));
            Assert.Equal(LORVAREL.Core.Materials.QuoteStatus.Accepted, Converter.ParseEnum<LORVAREL.Core.Materials.QuoteStatus>("2"));
            Assert.Throws<ArgumentException>(() => "out".ParseEnum<LORVAREL.Core.Materials.Phone.CallDirection>());
        }

        [Fact]
        public void PriceListHoldsEachPriceFromItsDateOn()
        {
            var prices = Converter.GeldwertIntervallListeFromString("2024-03-01,12.50;2024-01-01,10");

            Assert.Equal(Money.Zero, prices.FromKey(new DateTime(2023, 12, 31)));
            Assert.Equal(Money.FromDecimal(10m), prices.FromKey(new DateTime(2024, 2, 15)));
            Assert.Equal(Money.FromDecimal(12.5m), prices.FromKey(new DateTime(2024, 3, 1)));
            Assert.Empty(Converter.GeldwertIntervallListeFromString(""));
        }
    }
}
