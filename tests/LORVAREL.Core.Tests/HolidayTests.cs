/*
 * Checks the holiday list of one year for Sachsen: movable feasts derived from Easter, a day the
 * state does not keep, and that the list comes sorted by date.
 */
using LORVAREL.Core.Util.Holiday;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class HolidayTests
    {
        [Fact]
        public void HolidaysOfAYearFollowEasterAndAdvent()
        {
            var days = GermanHoliday.Hollidays(2024, GermanHoliday.FeiertageFürBundesland(GermanStateEnum.Sachsen)).ToList();

            Assert.Contains(days, d => d.Def == GermanHolidayEnum.Ostersonntag && d.Date == new DateTime(2024, 3, 31));
            Assert.Contains(days, d => d.Def == GermanHolidayEnum.Pfingstmontag && d.Date == new DateTime(2024, 5, 20));
            Assert.Contains(days, d => d.Def == GermanHolidayEnum.BussUndBettag && d.Date == new DateTime(2024, 11, 20));
            Assert.DoesNotContain(days, d => d.Def == GermanHolidayEnum.Fronleichnam);
            Assert.Equal(days.OrderBy(d => d.Date).Select(d => d.Date), days.Select(d => d.Date));
            // The two Easter methods must agree for another year as well.
            Assert.Equal(GermanHoliday.Gauß(2025), GermanHoliday.Ostersonntag(2025));
        }
    }
}
