using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Values.Employee;
using Xunit;
using Obstacle = LORVAREL.Core.Materials.WorkTime.TimeRecordingObstacle.ObstacleType;

namespace LORVAREL.Core.Tests
{
    public class RankAndCheckerTests
    {
        // Login and Mitarbeiter.RangVonString parse the rank name the server sends.
        static UserRank FromLogin(string text) => (UserRank)Enum.Parse(typeof(UserRank), text.Trim());

        [Fact]
        public void LoginRankPassesOrStopsTheGates()
        {
            var office = FromLogin("Sekretär ");
            Assert.False(office < UserRank.Buero);          // UpdateAssignmentStateAsync, GetCallLog
            Assert.False(office < UserRank.Advanced);       // GetCustomerData
            Assert.True(office < UserRank.SG_LL);           // GetEmployeeData stops it
            Assert.False(office >= UserRank.Mitarbeiterführend);

            var gardener = FromLogin("Gartenpfleger");
            Assert.False(gardener < UserRank.Mitarbeiter);  // CreateAssignment
            Assert.False(gardener < UserRank.user);         // SetQuoteToServiceCentral
            Assert.True(gardener < UserRank.Sekretär);      // GetCallLog stops it
            Assert.True(FromLogin("Gast") < UserRank.user);
            Assert.Equal("Gartenpfleger", FromLogin("Mitarbeiter").ToString());
        }

        static readonly DateTimeOffset Day = new DateTimeOffset(2024, 3, 4, 8, 0, 0, TimeSpan.FromHours(1));

        [Fact]
        public void SixHoursWithoutBreakRequireABreakThatPauses()
        {
            var algo = new TimeRecordingChecker_Algorithm(TimeRecordingChecker_DataSet.ArbZG);
            var obstacle = algo.IsBreakOrStopRequired(new TimeRecording(new[] { Day }), Day.AddHours(7), out var at);

            // TimeRecorder pauses on ShortBreak.
            Assert.Equal(Obstacle.ShortBreak, obstacle.CauseType);
            Assert.Equal(Day.AddHours(6), at);
        }

        [Fact]
        public void TenHoursOfWorkStopTheDayBeforeAnyBreakRule()
        {
            var algo = new TimeRecordingChecker_Algorithm(TimeRecordingChecker_DataSet.ArbZG);
            var worked = new TimeRecording(new[] { Day, Day.AddHours(10.5) });
            var obstacle = algo.IsAllowedToStartRecording(worked, Day.AddHours(11), null, out var next);

            // TimeRecorder finishes and AssignmentModel reports on LongWorkDay.
            Assert.Equal(Obstacle.LongWorkDay, obstacle.CauseType);
            Assert.Equal(DateTimeOffset.MaxValue, next);
        }
    }
}
