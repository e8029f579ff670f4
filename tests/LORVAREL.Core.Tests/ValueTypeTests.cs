using LORVAREL.Core.Values;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class ValueTypeTests
    {
        [Fact]
        public void DistanceIsTheGreatCircleInMetres()
        {
            var berlin = new GPSTuple(52.5200m, 13.4050m);
            var munich = new GPSTuple(48.1351, 11.5820);

            Assert.InRange(GPSTuple.Distance(berlin, munich), 503_000, 506_000);
            Assert.Equal(0, GPSTuple.Distance(munich, munich));
            Assert.Equal(new GPSTuple(52.52, 13.405), berlin);
        }

        [Fact]
        public void CustomerNumberParsesFormatsAndRejectsBadInput()
        {
            var k = Kundennummer.Parse("04711");

            Assert.Equal(4711, k.Number);
            Assert.Equal("4711", k.AlsString());
            Assert.True(k == Kundennummer.Parse("4711"));
            Assert.Throws<ArgumentException>(() => Kundennummer.Parse("-3"));
            Assert.Throws<ArgumentException>(() => Kundennummer.Parse("K12"));
        }

        [Fact]
        public void CouponSurvivesTheAppRoundTrip()
        {
            Assert.True(Gutscheincode.TryGetCoupon("ab12 cd34-x", out var code));
            Assert.Equal("AB12CD34X", code.ReadableString);
            Assert.Equal("AB12-CD34-X", code.ToEasyToReadString('-'));
            Assert.Equal(code, Gutscheincode.FromString(code.ToEasyToReadString('-')));
            Assert.False(Gutscheincode.TryGetCoupon("AB!2", out _));
            Assert.Throws<FormatException>(() => Gutscheincode.FromString(" - "));
        }

        [Fact]
        public void MailAddressesIgnoreCaseAndNeedOneAt()
        {
            Assert.Equal(EMailAdresse.GibEMailAdresse(" Max@Web.de"), EMailAdresse.GibEMailAdresse("max@web.de"));
            Assert.Equal("Max@Web.de", EMailAdresse.GibEMailAdresse(" Max@Web.de ").ToInfoString());
            Assert.Throws<FormatException>(() => EMailAdresse.GibEMailAdresse("max.web.de"));
            Assert.Throws<FormatException>(() => EMailAdresse.GibEMailAdresse("a@b@c"));
        }
    }
}
