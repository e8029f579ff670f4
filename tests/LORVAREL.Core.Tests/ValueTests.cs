using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class ValueTests
    {
        [Fact]
        public void IbanWithWrongCheckDigitIsRefused()
        {
            Assert.True(Kontodaten.CheckIBAN("DE89 3704 0044 0532 0130 00"));
            Assert.True(Kontodaten.CheckIBAN("mt84malt011000012345mtlcast001s"));
            Assert.False(Kontodaten.CheckIBAN("DE88 3704 0044 0532 0130 00"));
            Assert.False(Kontodaten.CheckIBAN("DE89 3704 0044 0532 0130 0X"));
            Assert.False(Kontodaten.CheckIBAN("8937040044"));
        }

        [Fact]
        public void WorkTimeIsSplitAroundBreaksAndBlocksMerge()
        {
            TimeInterval I(double a, double b) => new TimeInterval(TimeSpan.FromHours(a), TimeSpan.FromHours(b));
            var pieces = TimeIntervalHelper.Breakup(I(8, 16), new[] { I(12, 12.5), I(10, 10.25), I(17, 18) });
            Assert.Equal("08:00:00 - 10:00:00|10:15:00 - 12:00:00|12:30:00 - 16:00:00", string.Join("|", pieces));
            var merged = TimeIntervalHelper.MergeOverlapsFixed(new[] { I(9, 11), I(8, 10), I(11, 12), I(13, 14) });
            Assert.Equal("08:00:00 - 12:00:00|13:00:00 - 14:00:00", string.Join("|", merged));
            var blocks = TimeIntervalHelper.MergeBlocks(new[] { I(8, 10), I(10.1, 12), I(13, 14) }, TimeSpan.FromMinutes(15));
            Assert.Equal("08:00:00 - 12:00:00|13:00:00 - 14:00:00", string.Join("|", blocks));
        }
    }
}
