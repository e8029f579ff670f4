/*
 * Tests the flyer-distribution calls against the stub server, and the OfflineRouteModel math,
 * which needs no server. The upload tests pass lists whose items get their ServerID written back.
 * They then read the data through a second pseudonym to check what another distributor sees. The
 * model tests pin the projection from latitude and longitude to image pixels. They also pin the
 * filter that drops waypoints implying impossible motion.
 */
using System.Globalization;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.FlyerDistribution;
using LORVAREL.Core.Model;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.FlyerDistribution;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class FlyerTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();
        /// <summary>
        /// Fixed start time; every point is an offset from it, so expected times can be written as
        /// T0 plus a span.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2024, 5, 2, 8, 0, 0);

        public void Dispose() => server.Stop();

        [Fact]
        public async Task UploadedPointsOfOnePseudonymAreTheFriendDataOfAnother()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            // The asserts below rely on the second GetPseudonym(true) call returning a pseudonym
            // other than this one.
            var me = await LORVARELConnection.GetPseudonym(true);
            var waypoints = new List<WaypointDB>
            {
                new WaypointDB { PseudoID = me.ID, Time = T0, Lat = 53.075, Lon = 8.805, Accuracy = 5 },
                new WaypointDB { PseudoID = me.ID, Time = T0.AddMinutes(1), Lat = 53.076, Lon = 8.81, Accuracy = 4 },
            };
            await LORVARELConnection.UploadWaypoints(waypoints);
            var flyers = new List<FlyerpointDB> { new FlyerpointDB { PseudoID = me.ID, Area = 1, Time = T0.AddSeconds(30), Lat = 53.0755, Lon = 8.807, Accuracy = 3 } };
            await LORVARELConnection.UploadFlyerpoints(flyers);
            var offline = new List<OfflineFlyerpoint> { new OfflineFlyerpoint { Area = 1, Time = T0.AddSeconds(50), Lat = 53.0758, Lon = 8.808 } };
            await LORVARELConnection.UploadOfflineFlyerpoints(me, offline);
            // IDs are counted per kind: waypoints get 1 and 2, and flyer points start again at 1.
            // The offline flyer point follows as 2, so online and offline flyer points share one
            // sequence.
            Assert.Equal((1, 2, 1, 2), (waypoints[0].ServerID, waypoints[1].ServerID, flyers[0].ServerID, offline[0].ServerID));

            var friend = await LORVARELConnection.GetPseudonym(true);
            // The third argument is the last ID already seen. The second result is the highest ID
            // returned, here 2, which is passed back on the next call to get only newer points.
            var (points, last) = await LORVARELConnection.GetFriendDistributions(friend.ID, 1, 0);
            Assert.Equal(2, last);
            // points[0] is the online flyer point at T0 + 30 s.
            Assert.Equal((new GPSTuple(53.0755, 8.807), T0.AddSeconds(30)), (points[0].Location, points[0].Time));
            Assert.Empty((await LORVARELConnection.GetFriendDistributions(friend.ID, 1, last)).Item1);
            // A pseudonym does not receive its own points as friend data.
            Assert.Empty((await LORVARELConnection.GetFriendDistributions(me.ID, 1, 0)).Item1);

            var position = Assert.Single(await LORVARELConnection.GetFriendPositions(friend.ID, 1));
            // The position pairs the other pseudonym's name with its latest waypoint, the one at
            // T0 + 1 min, not the first.
            Assert.Equal((me.Name, new GPSTuple(53.076, 8.81), T0.AddMinutes(1)), (position.Item1, position.Item2.Location, position.Item2.Time));
        }

        [Fact]
        public async Task AreasRoutesDistributionsAndBlacklistAreRead()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            var areas = await LORVARELConnection.GetDistributionAreas();
            // The last tuple element is the number of points in each area's polygon.
            Assert.Equal(new[] { (1, "Bremen Mitte", true, true, 4), (2, "Bremen Rest", false, false, 3) }, areas.Select(a => (a.ID, a.Name, a.IsActive, a.IsFallback, a.Polygon.Count)));

            var own = Assert.Single(await LORVARELConnection.GetDistributions(areas, false, false));
            Assert.Equal((301, "Jonas Krüger", 1, "Nur Briefkästen ohne Aufkleber"), (own.ID, own.Employee.Name, own.Area.ID, own.Notes));
            // With both flags false only distribution 301 comes back; with both true, 301 and 302.
            Assert.Equal(new[] { 301, 302 }, (await LORVARELConnection.GetDistributions(areas, true, true)).Select(d => d.ID));

            var route = Assert.Single(await LORVARELConnection.GetDistributionRoutes(1));
            Assert.Equal(("Obernstraße", 3, new GPSTuple(53.075, 8.805)), (route.Name, route.Path.Count, route.Path[0]));
            // The lookup is keyed by area ID, and area 2 holds one route.
            Assert.Equal("Neustadt", (await LORVARELConnection.GetDistributionRouteLookup())[2].Single().Name);

            var office = (await LORVARELConnection.GetOffices()).Single(o => o.Standortnummer == 2);
            // The blacklist is read per office, here only for office number 2.
            var blocked = Assert.Single(await LORVARELConnection.GetBlacklist(office));
            Assert.Equal((53.0771, 8.8075), (blocked.GPS.Value.Lat, blocked.GPS.Value.Lon));
        }

        [Fact]
        public async Task OfflineRoutesSinceATimeAndTheirImages()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            // The time bounds the list: one route for the later bound, two for the earlier one.
            var route = Assert.Single(await LORVARELConnection.GetOfflineRoutes(new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
            Assert.Equal((11, 1, 53.076f, 8.81f, 2, 15), (route.ID, route.Area, route.CenterLat, route.CenterLon, route.Scale, route.Zoom));
            Assert.Equal(2, (await LORVARELConnection.GetOfflineRoutes(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc))).Count);

            var image = await LORVARELConnection.GetOfflineRouteImage(11);
            // The image is 374 bytes long and starts with the ASCII letters B and M.
            Assert.Equal((374, (byte)'B', (byte)'M'), (image.Length, image[0], image[1]));
            // Route 12 has no image: the short refusal is not taken for a file.
            await Assert.ThrowsAsync<FileTooShortException>(() => LORVARELConnection.GetOfflineRouteImage(12));
        }

        [Fact]
        public async Task ManualDistributionIsUploadedWithItsSectionsPointsAndBatteryStates()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            // Section 4 spans 60 minutes from T0 + 5 min, and its point refers to it by section
            // ID.
            var section = new ManualSection { ID = 4, FlyerCount = 120, Created = T0, Start = T0.AddMinutes(5), End = T0.AddMinutes(65) };
            var point = new ManualPoint { Section = 4, Lat = 53.0751, Lon = 8.8061 };
            section.Points.Add(point);
            var dist = new ManualDistribution { Distribution = 301, Area = 1, Created = T0 };
            dist.Sections.Add(section);
            // A section that is not part of the distribution; it is expected to stay
            // unsynchronized after the section upload.
            var loose = new ManualSection { ID = 5 };

            await LORVARELConnection.UploadManualDistribution(dist);
            await LORVARELConnection.UploadManualSections(section, loose);
            // Switching to German culture before the point upload checks that coordinates still go
            // out with a dot, as the stored 53.0751 shows.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            await LORVARELConnection.UploadManualPoints(point);
            await LORVARELConnection.UploadBatteryStates(new[] { new BatteryState { Distribution = 301, Level = 80, Scale = 100, Timestamp = T0 } });

            // All three show server ID 1: sections and points carry the server ID of their
            // distribution, not one of their own.
            Assert.Equal((1, 1, 1), (dist.ServerID, section.ManualDistributionServerID, point.ManualDistributionServerID));
            Assert.Equal((true, true, false), (section.IsSynchronized, point.IsSynchronized, loose.IsSynchronized));
            // Times go out in UTC with minute precision, so the expected values convert T0 the
            // same way.
            string Utc(DateTime t) => t.ToUniversalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            // A stored section row holds the distribution server ID, section ID and flyer count,
            // then the created, start and end times.
            Assert.Equal(new[] { "1", "4", "120", Utc(T0), Utc(T0.AddMinutes(5)), Utc(T0.AddMinutes(65)) }, Assert.Single(server.Data.ManualSections));
            Assert.Equal(new[] { "1", "4", "53.0751", "8.8061" }, Assert.Single(server.Data.ManualPoints));
            Assert.Equal(80, (int)Assert.Single(server.Data.BatteryStates)["Level"]);
        }

        [Fact]
        public void ProjectionIsWebMercatorAndPixelsCountFromTheImageCentre()
        {
            // A 512-pixel image at Scale 2 and Zoom 15 around the given centre.
            var model = new OfflineRouteModel(new OfflineRoute { CenterLat = 53.076f, CenterLon = 8.81f, Scale = 2, Zoom = 15 }) { ImageSize = 512 };
            var origin = model.Project(0, 0);
            // Project maps onto a 256-unit Web Mercator world: latitude 0, longitude 0 falls on
            // the centre at 128,128, and longitude 180 on the east edge at 256.
            Assert.Equal((128.0, 128.0), (origin.X, origin.Y));
            Assert.Equal(256.0, model.Project(0, 180).X, 9);
            // At 85.0511287798° y reaches 0; 89.9° and 90° give the same y.
            Assert.Equal(0.0, model.Project(85.0511287798, 0).Y, 6);
            Assert.Equal(model.Project(89.9, 0).Y, model.Project(90, 0).Y);

            var centre = model.GetPixel(53.076f, 8.81f);
            // The route centre lands on the image centre, 512 / 2 = 256.
            Assert.Equal((256.0, 256.0), (centre.X, centre.Y));
            // One world unit east is 2^Zoom map pixels, times Scale.
            var east = model.GetPixel(53.076f, 8.81f + 360.0 / 256 / Math.Pow(2, 15));
            // 360/256 degrees is one world unit, and dividing by 2^15 makes it one map pixel;
            // times Scale 2 that is 2 image pixels, so x goes from 256 to 258.
            Assert.Equal(258.0, east.X, 6);
            Assert.Equal(256.0, east.Y, 6);
        }

        [Fact]
        public async Task WaypointsBeyondTheAccelerationLimitOrOutOfOrderAreDropped()
        {
            // A Scale 1 model with no image size; only the waypoint filter is used here.
            var model = new OfflineRouteModel(new OfflineRoute { CenterLat = 53.076f, CenterLon = 8.81f, Scale = 1, Zoom = 15 });
            int added = 0;
            model.WayPointAdded += (_, _) => added++;
            // With no waypoint yet, AddFlyerPoint adds nothing.
            model.AddFlyerPoint();
            Assert.Empty(model.Flyers);

            var start = new GPSTime(T0, new GPSTuple(53.0, 8.0));
            var walk = new GPSTime(T0.AddSeconds(10), new GPSTuple(53.0001, 8.0));
            // The first fix has nothing to compare against and is accepted.
            Assert.True((await model.AddWayPoint(start, false)).IsInsideAccelerationLimit);
            // LastVelocity is distance over time: 11.12 m in 10 s gives 1.112 m/s.
            Assert.True((await model.AddWayPoint(walk, false)).IsInsideAccelerationLimit);
            // 0.0001° of latitude is 11.12 m on the great circle.
            Assert.Equal(1.112, model.LastVelocity, 3);
            // 1 km in one second, and a fix older than the last one.
            Assert.False((await model.AddWayPoint(new GPSTime(T0.AddSeconds(11), new GPSTuple(53.01, 8.0)), false)).IsInsideAccelerationLimit);
            // Fixes rejected by the filter are not stored and do not raise WayPointAdded.
            Assert.False((await model.AddWayPoint(new GPSTime(T0.AddSeconds(5), new GPSTuple(53.0, 8.0)), false)).IsInsideAccelerationLimit);
            // After the two rejections, the list and the event count are still at two, and the
            // last waypoint is still walk.
            Assert.Equal((2, 2, walk), (model.Waypoints.Count, added, model.LastWaypoint));

            model.AddFlyerPoint();
            // The flyer point takes the location of the last accepted waypoint.
            Assert.Equal(walk.Location, Assert.Single(model.Flyers).Location);
        }
    }
}
