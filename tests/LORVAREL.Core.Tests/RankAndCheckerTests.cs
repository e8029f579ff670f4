/*
 * Checks, without a server, how rank names parse into UserRank and how LORVARELConnection's
 * privilege gates stop low ranks. It also checks two ArbZG rules of
 * TimeRecordingChecker_Algorithm: a break due after six hours without one, and the end of the day
 * after ten hours of work.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Values.Employee;
using Xunit;
using Obstacle = LORVAREL.Core.Materials.WorkTime.TimeRecordingObstacle.ObstacleType;

namespace LORVAREL.Core.Tests
{
    public class RankAndCheckerTests
    {
        // Login and Mitarbeiter.RangVonString parse the rank name the server sends; the gates check it
        // before anything is sent, so no server is needed to see them stop a rank.
        [Fact]
        public async Task LoginRankPassesOrStopsTheGates()
        {
            // Despite the trailing space, this name still maps to Repräsentant.
            var officeRank = Mitarbeiter.RangVonString("Sekretär ");
            Assert.Equal(UserRank.Repräsentant, officeRank);
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.GetEmployeeData(officeRank));
            Assert.False(officeRank >= User.RANK_MANAGER);

            var gardener = Mitarbeiter.RangVonString("Mitarbeiter");
            Assert.Equal("Gartenpfleger", gardener.ToString());
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.GetCallLog(gardener));
            // This gate throws synchronously when called rather than in a returned task, so
            // Assert.Throws is used instead of ThrowsAsync.
            Assert.Throws<PrivilegeException>(() => { _ = LORVARELConnection.GetCustomerData("x", gardener); });
            // An unknown rank name yields VOID rather than an exception.
            Assert.Equal(UserRank.VOID, Mitarbeiter.RangVonString("Hausmeister"));
        }

        /// <summary>
        /// The shared start instant, 08:00 at UTC+1, used by both checker tests.
        /// </summary>
        static readonly DateTimeOffset Day = new DateTimeOffset(2024, 3, 4, 8, 0, 0, TimeSpan.FromHours(1));

        [Fact]
        public void SixHoursWithoutBreakRequireABreakThatPauses()
        {
            var algo = new TimeRecordingChecker_Algorithm(TimeRecordingChecker_DataSet.ArbZG);
            // A single stamp is an open start. Asked at seven hours, the checker places the due
            // break at the six-hour mark.
            var obstacle = algo.IsBreakOrStopRequired(new TimeRecording(new[] { Day }), Day.AddHours(7), out var at);

            // TimeRecorder pauses on ShortBreak.
            Assert.Equal(Obstacle.ShortBreak, obstacle.CauseType);
            Assert.Equal(Day.AddHours(6), at);
        }

        [Fact]
        public void TenHoursOfWorkStopTheDayBeforeAnyBreakRule()
        {
            var algo = new TimeRecordingChecker_Algorithm(TimeRecordingChecker_DataSet.ArbZG);
            // A start stamp and an end stamp 10.5 hours apart make a closed day past the ten-hour
            // limit.
            var worked = new TimeRecording(new[] { Day, Day.AddHours(10.5) });
            var obstacle = algo.IsAllowedToStartRecording(worked, Day.AddHours(11), null, out var next);

            // TimeRecorder finishes and AssignmentModel reports on LongWorkDay.
            Assert.Equal(Obstacle.LongWorkDay, obstacle.CauseType);
            // With the day over, no next start time is offered, so MaxValue comes back.
            Assert.Equal(DateTimeOffset.MaxValue, next);
        }
    }
}
