/*
 * Tests time recording on two servers: the Atlas time-recording service through the static
 * AtlasConnection, and the main server through LORVARELConnection. Before every test
 * InitializeAsync logs into a fresh server, points AtlasConnection at its Atlas URL and connects;
 * DisposeAsync stops the server. The same person is 127 on Atlas and 27 on the main server. The
 * tests cover stored days and undo, TimeRecorder and TimeRecorderSlim, the ArbZG and JArbSchG rule
 * checkers, available days, extra-time requests and device events.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Model;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using Stubs;
using Xunit;
using Obstacle = LORVAREL.Core.Materials.WorkTime.TimeRecordingObstacle.ObstacleType;
using State = LORVAREL.Core.Materials.WorkTime.TimeRecorder.RecordingStateSQ;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class WorkTimeTests : IAsyncLifetime
    {
        /// <summary>
        /// Set for each test by InitializeAsync; tests read and change its Data directly.
        /// </summary>
        LorvarelServer server;
        /// <summary>
        /// A fixed 08:00 at UTC+1; checkpoints below are given in hours after it.
        /// </summary>
        static readonly DateTimeOffset Day = new DateTimeOffset(2024, 3, 4, 8, 0, 0, TimeSpan.FromHours(1));
        /// <summary>
        /// Checkers built once from the two rule data sets and shared by all tests.
        /// </summary>
        static readonly TimeRecordingChecker_Algorithm ArbZG = new(TimeRecordingChecker_DataSet.ArbZG), JArbSchG = new(TimeRecordingChecker_DataSet.JArbSchG);

        public async Task InitializeAsync()
        {
            server = await TestServer.LoginAsync("jkrueger", "Hecke#7");
            // AtlasConnection is static, so its address must be set for every new server before
            // Connect.
            AtlasConnection.ServerAddress = server.AtlasUrl;
            await AtlasConnection.Connect("xunit");
        }

        public Task DisposeAsync()
        {
            server.Stop();
            return Task.CompletedTask;
        }

        static Checkpoint Point(int order, double hours) => new Checkpoint(order, Day.AddHours(hours), false);

        [Fact]
        public async Task AtlasStoresADayWithABreakAndUndoReopensIt()
        {
            var user = await AtlasConnection.Login("jkrueger", "Hecke#7");
            Assert.Equal((127, "Jonas Krüger"), (user.ID, user.Name));

            // ID -1 starts a new day and returns its ID. The two flags mark check-in and finish:
            // in at 8, out at 11, in at 11:30, and a finishing check-out at 13.
            var id = await AtlasConnection.SaveTimeRecording_LogCheckpoint(-1, 127, Day.Date, Point(0, 0), true, false);
            await AtlasConnection.SaveTimeRecording_LogCheckpoint(id, 127, Day.Date, Point(1, 3), false, false);
            await AtlasConnection.SaveTimeRecording_LogCheckpoint(id, 127, Day.Date, Point(2, 3.5), true, false);
            await AtlasConnection.SaveTimeRecording_LogCheckpoint(id, 127, Day.Date, Point(3, 5), false, true);

            var day = (await AtlasConnection.LoadTimeRecordingForEmployee(127, Day.Date, Day.Date))[Day.Date];
            Assert.Equal((id, true, true, false, true), (day.ID, day.IsFinished, day.IsNormalWorkday, day.IsVacation, day.IsDayPaid));
            // 3 + 1.5 hours of work, and the 30-minute gap as break.
            Assert.Equal((TimeSpan.FromHours(4.5), TimeSpan.FromMinutes(30)), (day.Recording.GetRecordedTime(), day.Recording.GetBreakTime()));
            Assert.Equal(Day.AddHours(3.5), day.Checkpoints[2].Point);

            // The main server plans with the same times.
            var planned = await LORVARELConnection.GetEstimatedWorkTime(Day.Date, 27);
            // The main server, asked with user 27, returns the same two work runs as planned time.
            Assert.Equal(new[] { (8.0, 11.0), (11.5, 13.0) }, planned.Select(p => (p.Start.TotalHours, p.End.TotalHours)));

            // Undo removes the finishing checkpoint, so the day reopens with three points and an
            // open check-in.
            await AtlasConnection.UndoLastTimeRecordedCheckpoint(id, 127, Day.Date, Point(3, 5), false);
            day = (await AtlasConnection.LoadTimeRecordingForEmployee(127, Day.Date, Day.Date))[Day.Date];
            Assert.Equal((false, 3, true), (day.IsFinished, day.Checkpoints.Length, day.Recording.IsRecording));

            await AtlasConnection.Logout();
            // After logout the load is refused.
            await Assert.ThrowsAsync<AccessDeniedException>(() => AtlasConnection.LoadTimeRecordingForEmployee(127, Day.Date, Day.Date));
        }

        [Fact]
        public async Task AtlasLoginRefusesAnEmployeeWithoutAtlas()
        {
            // An employee without an Atlas account cannot log in with main-server credentials.
            await Assert.ThrowsAsync<ServerException>(() => AtlasConnection.LoginFromLORVAREL("msander", "Rasen99"));
            Assert.Equal(127, (await AtlasConnection.LoginFromLORVAREL("jkrueger", "Hecke#7")).ID);
        }

        [Fact]
        public async Task RecorderKeepsADayAsTheServerHasIt() => await Task.Run(async () =>
        {
            await AtlasConnection.Login("jkrueger", "Hecke#7");
            // Early today: the time since the finish is no break.
            var start = new DateTimeOffset(DateTime.Today.AddMinutes(1));
            using var recorder = new TimeRecorder(ArbZG, 127, null);
            var updated = new TaskCompletionSource();
            // TrySetResult completes the task on the first update and ignores later ones.
            recorder.DataUpdated += (s, e) => updated.TrySetResult();

            recorder.StartNewRecording(DateTime.Today, start);
            recorder.PauseRecording(start.AddHours(3));
            recorder.ResumeRecording(start.AddHours(3.5));
            recorder.FinishRecoding(start.AddHours(5));
            // ReloadData returns false here and again below, while recorder and server hold the
            // same day.
            Assert.False(recorder.ReloadData());
            Assert.True(recorder.IsUndoPossible);
            // Undo takes back the finish, so the recorder runs again from the resume.
            recorder.Undo();
            Assert.Equal(State.Running, recorder.CurrentState);
            // A finish while paused is kept by the server too.
            recorder.PauseRecording(start.AddHours(5.5));
            recorder.FinishRecoding(start.AddHours(5.75));
            // Waits at most 5 seconds for the update before checking the server's view.
            await updated.Task.WaitAsync(TimeSpan.FromSeconds(5));

            Assert.False(recorder.ReloadData());
            // Work is 0–3 and 3.5–5.5, five hours; the break stays 30 minutes, so the paused
            // stretch before the finish is not counted.
            Assert.Equal((State.Finished, TimeSpan.FromHours(5), TimeSpan.FromMinutes(30)), (recorder.CurrentState, recorder.WorkTime, recorder.BreakTime));
            // A finished day cannot be started again.
            Assert.Throws<ArgumentException>(() => recorder.StartNewRecording(DateTime.Today, start.AddHours(6)));
        });

        [Fact]
        public async Task SixHoursTenWithoutBreakPauseTheRecorder() => await Task.Run(async () =>
        {
            await AtlasConnection.Login("jkrueger", "Hecke#7");
            // Start 370 minutes ago, that is 6 h 10 min, cut to whole seconds.
            var start = DateTimeOffset.Now.AddMinutes(-370).CutOffAfterSeconds();
            var recorder = new TimeRecorder(ArbZG, 127, 100);
            var checkOut = new TaskCompletionSource<TimeRecorder.RecordorObstacleEventArgs>();
            // The recorder raises AutomaticCheckOut on its own with no further call; the wait
            // allows 10 seconds.
            recorder.AutomaticCheckOut += (s, e) => checkOut.TrySetResult(e);

            recorder.StartNewRecording(DateTime.Today, start);
            var e = await checkOut.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // StopTimer halts the recorder's own timer before the checks.
            recorder.StopTimer();

            // The stop is placed at start + 6 h, not at the current time, and its cause is a
            // break.
            Assert.Equal((Obstacle.Break, start.AddHours(6)), (e.Obstacle.CauseType, e.BreakStopTime));
            Assert.Equal(State.Paused, recorder.CurrentState);
            var day = (await AtlasConnection.LoadTimeRecordingForEmployee(127, DateTime.Today, DateTime.Today)).Values.Single();
            Assert.Equal((start.AddHours(6), true), (day.Checkpoints[1].Point, day.Checkpoints[1].AutoGenerated));
        });

        [Fact]
        public async Task SlimRecorderStartsAndStopsOverTheStaticConnection()
        {
            await AtlasConnection.Login("jkrueger", "Hecke#7");
            // Reaches the server through the static AtlasConnection.
            var slim = new TimeRecorderSlim(ArbZG, 127, AtlasConnectionViaStaticClass.Instance);
            Assert.True((await slim.Start()).IsRecording);

            // A second instance learns the running state from the server, not from the first
            // instance.
            var other = new TimeRecorderSlim(ArbZG, 127, AtlasConnectionViaStaticClass.Instance);
            Assert.True(await other.IsRecording());
            Assert.False((await other.Stop()).IsRecording);
            // After the other instance stopped, Refresh returns true and slim then reports not
            // recording.
            Assert.True(await slim.Refresh());
            Assert.False(await slim.IsRecording());

            // After midnight the same recorder starts a new day instead of adding to yesterday's.
            var day = server.Data.AtlasDays.Single();
            // Moving the stored day and all its points back one day makes it yesterday's.
            day.Day = day.Day.AddDays(-1);
            day.Checkpoints.ForEach(c => c.Point = c.Point.AddDays(-1));
            Assert.True((await slim.Start()).IsRecording);
            // Yesterday keeps its two points, and a new day holds the single new check-in.
            Assert.Equal(new[] { 2, 1 }, server.Data.AtlasDays.Select(d => d.Checkpoints.Count));
        }

        [Fact]
        public async Task SlimRecorderInsertsAForgottenBreak()
        {
            await AtlasConnection.Login("jkrueger", "Hecke#7");
            DateTimeOffset At(double hours) => new DateTimeOffset(DateTime.Today.AddHours(hours));
            // A day from 8 to 16 with no break; this overload takes one more false flag.
            var id = await AtlasConnection.SaveTimeRecording_LogCheckpoint(-1, 127, DateTime.Today, new Checkpoint(0, At(8), false), true, false, false);
            await AtlasConnection.SaveTimeRecording_LogCheckpoint(id, 127, DateTime.Today, new Checkpoint(1, At(16), false), false, false, false);
            var slim = new TimeRecorderSlim(ArbZG, 127, AtlasConnectionViaStaticClass.Instance);

            // Points may come in any order: out at 12 and in at 12:30 cut a 30-minute break,
            // leaving 7.5 hours of work.
            var info = await slim.InsertPoints(new List<TimeRecorderSlim.InsertionPoint> { new(At(12.5), true), new(At(12), false) });

            Assert.Equal((TimeSpan.FromHours(7.5), TimeSpan.FromMinutes(30)), (info.WorkTime, info.BreakTime));
            // A further break from 13 to 14 is refused with InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => slim.InsertPoints(new List<TimeRecorderSlim.InsertionPoint> { new(At(13), true), new(At(14), false) }));
        }

        [Fact]
        public async Task SlimRecorderStopsAForgottenDayWhenTheBreakWasDue()
        {
            await AtlasConnection.Login("jkrueger", "Hecke#7");
            var now = DateTimeOffset.Now;
            // Start seven hours ago, cut to whole seconds.
            var start = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddHours(-7);
            await AtlasConnection.SaveTimeRecording_LogCheckpoint(-1, 127, DateTime.Today, new Checkpoint(0, start, false), true, false, false);

            // Reading the state of a day left running past six hours closes it: recording is off,
            // and the last stored point is at start + 6 h.
            Assert.False(await new TimeRecorderSlim(ArbZG, 127, AtlasConnectionViaStaticClass.Instance).IsRecording());
            Assert.Equal(start.AddHours(6), server.Data.AtlasDays.Single().Checkpoints.Last().Point);
        }

        [Fact]
        public void LastRecordedRunEndsAtAGapOfTheMinimumBreak()
        {
            // Runs 0–4 and 4:10–6, with a 10-minute gap.
            var day = new TimeRecording(new[] { Day, Day.AddHours(4), Day.AddHours(4).AddMinutes(10), Day.AddHours(6) });
            // With a 30-minute minimum the gap is no break, so the last run spans both parts: 4 h
            // + 1 h 50 = 5 h 50.
            Assert.Equal(new TimeSpan(5, 50, 0), day.GetLastRecordedTime(null, TimeSpan.FromMinutes(30)));
            // With a 10-minute minimum the gap counts as a break, and the last run is only 1 h 50.
            Assert.Equal(new TimeSpan(1, 50, 0), day.GetLastRecordedTime(null, TimeSpan.FromMinutes(10)));

            // A point is in the record between a check-in and its check-out, or after an open check-in.
            Assert.Equal(new[] { false, true, true, false, true }, new[] { -1, 0, 1, 4.1, 5 }.Select(h => day.PointInRecord(Day.AddHours(h))));
            // Above, hour 0 counted as inside and hour 4.1, in the gap, as outside. A lone open
            // check-in is inside only when the second argument gives an end: hour 1 with end hour
            // 2 is inside, without an end it is not.
            var open = new TimeRecording(new[] { Day });
            Assert.Equal((true, false), (open.PointInRecord(Day.AddHours(1), Day.AddHours(2)), open.PointInRecord(Day.AddHours(1))));
            // Spans that only touch have no overlap.
            Assert.Empty(TimeRecording.Intersection(day, new TimeRecording(new[] { Day.AddHours(4), Day.AddHours(4).AddMinutes(10) })));
        }

        // JArbSchG: a gap shorter than 15 minutes is no break, and a break still owed is at least 15 minutes.
        [Fact]
        public void YoungWorkersOweAWholeBreakPartAndStopAtEightHours()
        {
            // Work 0–2 and 2:20–5, with a 20-minute gap.
            var worked = new TimeRecording(new[] { Day, Day.AddHours(2), Day.AddHours(2).AddMinutes(20), Day.AddHours(5) });
            var obstacle = JArbSchG.IsAllowedToStartRecording(worked, Day.AddHours(5).AddMinutes(5), null, out var next);
            // A restart at 5:05 is refused as a break; the earliest start is 5:15, 15 minutes
            // after the check-out.
            Assert.Equal((Obstacle.Break, Day.AddHours(5).AddMinutes(15)), (obstacle.CauseType, next));

            // Runs 0–4 and an open run from hour 5.
            var running = new TimeRecording(new[] { Day, Day.AddHours(4), Day.AddHours(5) });
            obstacle = JArbSchG.IsBreakOrStopRequired(running, Day.AddHours(10.5), out var at);
            // 4 + 4 hours of work reach eight at hour 9, so at 10.5 the stop is due back at 9.
            Assert.Equal((Obstacle.Stop, Day.AddHours(9)), (obstacle.CauseType, at));
            // Ten hours of presence: the gap up to a restart counts toward it.
            Assert.Equal(Obstacle.Stop, JArbSchG.IsAllowedToStartRecording(new TimeRecording(new[] { Day, Day.AddHours(4) }), Day.AddHours(10.5), null, out _).CauseType);
        }

        [Fact]
        public void ArbZGWantsElevenHoursOfRestBetweenDays()
        {
            // The last stop was 10 hours before Day.
            var stop = Day.AddHours(-10);
            Assert.Equal(Obstacle.Break, ArbZG.IsAllowedToStartRecording(new TimeRecording(), Day, stop, out var next).CauseType);
            // Eleven hours of rest end at Day + 1 h.
            Assert.Equal(Day.AddHours(1), next);
            // One second later the start is allowed and no obstacle comes back.
            Assert.Null(ArbZG.IsAllowedToStartRecording(new TimeRecording(), Day.AddHours(1).AddSeconds(1), stop, out _));
        }

        [Fact]
        public async Task AvailableDaysAreStoredAndOnlyRealSpansAreActive()
        {
            // The loads below are made for office 2.
            var office = (await LORVARELConnection.GetOffices()).Single(o => o.Standortnummer == 2);
            var days = new[]
            {
                new AvailableDayData { User = 27, Date = Day.Date, Start = TimeSpan.FromHours(8), End = TimeSpan.FromHours(12) },
                new AvailableDayData { User = 27, Date = Day.Date.AddDays(1), Start = TimeSpan.FromHours(9), End = TimeSpan.FromHours(9) },
            };
            // Sending marks every passed day as synchronised.
            await LORVARELConnection.SendAvailableDays(days);
            Assert.All(days, d => Assert.True(d.IsSynchronized));

            // A day whose start equals its end is stored but not active.
            var loaded = await LORVARELConnection.GetAvailableDays(office, false);
            Assert.Equal(new[] { (Day.Date, 8.0, 12.0, true), (Day.Date.AddDays(1), 9.0, 9.0, false) },
                loaded.Select(d => (d.Date, d.Start.TotalHours, d.End.TotalHours, d.IsActive)));
        }

        [Fact]
        public async Task ExtraTimeRequestKeepsItsBreakAndCanBeWithdrawn()
        {
            var office = (await LORVARELConnection.GetOffices()).Single(o => o.Standortnummer == 2);
            var model = new AdditionalTimeModel();
            // After Reset a reason is needed until a subcategory such as Training is chosen.
            model.Reset();
            Assert.True(model.NeedsReason());
            model.Subcategory = AtlasTimeRequestSubcategory.Training;
            Assert.False(model.NeedsReason());
            model.Start = TimeSpan.FromHours(14);
            model.End = TimeSpan.FromHours(18.5);
            model.BreakInterval = new TimeInterval(TimeSpan.FromHours(16), TimeSpan.FromHours(16.5));
            // 14:00 to 18:30 is 4.5 hours, minus the 30-minute break: 4 hours.
            Assert.Equal(TimeSpan.FromHours(4), model.GetWorkDuration());

            var request = new AdditionalTimeData
            {
                User = 27, RequestTime = Day.DateTime, Date = Day.Date, Start = model.Start, End = model.End, Reason = "Schulung",
                Category = model.Category, Subcategory = model.Subcategory,
                Breaks = { new AdditionalTimeBreak { Start = model.BreakInterval.Start, End = model.BreakInterval.End } },
            };
            // The server fills ServerID and status on the passed request.
            await LORVARELConnection.SendAdditionalTimeRequest(request);
            Assert.Equal((1, AtlasTimeRequestStatus.Pending), (request.ServerID, request.Status));

            var loaded = (await LORVARELConnection.GetAdditionalTimeRequests(office, false)).Single();
            Assert.Equal((Day.Date, 14.0, 18.5, AtlasTimeRequestSubcategory.Training), (loaded.Date, loaded.Start.TotalHours, loaded.End.TotalHours, loaded.Subcategory));
            Assert.Equal((16.0, 16.5), (loaded.Breaks.Single().Start.TotalHours, loaded.Breaks.Single().End.TotalHours));

            var planned = await LORVARELConnection.GetEstimatedWorkTime(Day.Date, 27);
            // Planned time is the request split around its break, and each part carries type and
            // reason.
            Assert.Equal(new[] { (14.0, 16.0), (16.5, 18.5) }, planned.Select(p => (p.Start.TotalHours, p.End.TotalHours)));
            Assert.All(planned, p => Assert.Equal((PlannedTimeType.AdditionalTimeRequest, "Schulung"), (p.TimeType, p.Reason)));

            // Withdrawal changes the status, and the request still comes back on load.
            await LORVARELConnection.RevokeAdditionalTimeRequest(loaded);
            Assert.Equal(AtlasTimeRequestStatus.Withdrawn, (await LORVARELConnection.GetAdditionalTimeRequests(office, false)).Single().Status);
        }

        [Fact]
        public async Task DeviceStatesOfTheDayComeBackInUtc()
        {
            // The enter time is built with Kind Unspecified.
            server.Data.DeviceStates.Add(new DeviceState { Employee = 27, Asset = 5, PoiId = 9, PoiName = "Hof", EnterTime = new DateTime(2024, 3, 4, 7, 10, 0) });
            var events = await LORVARELConnection.GetDeviceStateEvents(Day.Date, 27);
            var e = Assert.Single(events);
            Assert.Equal((5, null, 9, "Hof", null), (e.Asset, e.Machina, e.Poi_id, e.Poi_name, e.ExitTimeUTC));
            // The same clock time comes back marked as UTC, not shifted.
            Assert.Equal((new DateTime(2024, 3, 4, 7, 10, 0), DateTimeKind.Utc), (e.EnterTimeUTC, e.EnterTimeUTC.Kind));
        }
    }
}
