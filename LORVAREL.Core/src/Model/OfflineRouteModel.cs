/*
 * Records a walked route as timestamped GPS waypoints and flyer drop points, and maps coordinates
 * onto a square route image. AddWayPoint accepts a point only if it is newer than the last
 * waypoint and its implied speed stays within an acceleration limit of the smoothed speed, then
 * raises WayPointAdded. AddFlyerPoint stamps the latest waypoint's location with the current time
 * and raises FlyerpointAdded. GetPixel projects with Web Mercator, offsets from the route center,
 * scales by zoom and route scale, and centers the result in an ImageSize-wide image, so ImageSize
 * must be set first.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.FlyerDistribution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LORVAREL.Core.Model
{
    public class OfflineRouteModel
    {
        public class WayPointAddedArgs : EventArgs
        {
            public GPSTime Point { get; }

            public WayPointAddedArgs(GPSTime point)
            {
                Point = point ?? throw new ArgumentNullException(nameof(point));
            }
        }

        public class FlyerpointAddedArgs : EventArgs
        {
            public GPSTime Point { get; }

            public FlyerpointAddedArgs(GPSTime point)
            {
                Point = point ?? throw new ArgumentNullException(nameof(point));
            }
        }

        /// <summary>
		/// Gibt die maximale Beschleunigung an die ein GPS Messpunkt haben darf.
		/// </summary>
		/// <remarks>
		/// Ein Messpunkt wird herausgefiltert, wenn der Wert die maximale Beschleunigung überschreitet.
		/// </remarks>
		private const double MaxAcceleration = 1.05;



        public class AddWaypointResult
        {
            public bool AddedToDatabase { get; set; }
            public bool ReachedCheckpoint { get; set; }
            public bool IsInsideAccelerationLimit { get; set; }
        }

        public event EventHandler<FlyerpointAddedArgs> FlyerpointAdded;
        public event EventHandler<WayPointAddedArgs> WayPointAdded;

        public OfflineRoute Route { get; }

        public Coordinate Center { get; }

        private const int TILE_SIZE = 256;

        public List<GPSTime> Flyers { get; } = new List<GPSTime>();
        public List<GPSTime> Waypoints { get; } = new List<GPSTime>();

        /// <summary>
        /// Null until the first waypoint has been accepted.
        /// </summary>
        public GPSTime LastWaypoint => Waypoints.LastOrDefault();


        public List<OfflineFlyerpoint> OldFlyers { get; set; }

        public double LastVelocity { get; private set; }

        public GPSTuple CurrentPosition { get; set; }

        public int ImageSize { get; set; }

        public struct Coordinate
        {
            public double X;
            public double Y;
        }

        public OfflineRouteModel(OfflineRoute route)
        {
            Route = route;
            // The center is projected once; GetPixel measures every point from it.
            Center = Project(Route.CenterLat, Route.CenterLon);
        }

        /// <summary>
        /// The first point is always accepted with speed 0; a later point that is not strictly
        /// newer than the last waypoint is rejected.
        /// </summary>
        public async Task<AddWaypointResult> AddWayPoint(GPSTime point, bool addToDatabase)
        {
            var result = new AddWaypointResult();

            if (LastWaypoint == null)
            {
                LastVelocity = 0;
                result.IsInsideAccelerationLimit = true;
            }
            else if (point.Time > LastWaypoint.Time)
            {
                // deltaTime is positive in this branch, so the speed below never divides by zero.
                var dist = GPSTuple.Distance(point.Location, LastWaypoint.Location);
                var deltaTime = (point.Time - LastWaypoint.Time).TotalSeconds;

                var newVelocity = dist / deltaTime;
                // The new speed may exceed the smoothed speed by at most 1.05 per elapsed second:
                // after 2 s at smoothed speed 1.0, up to 3.1 passes. Slower speeds always pass.
                if (newVelocity <= LastVelocity + MaxAcceleration * deltaTime)
                {
                    result.IsInsideAccelerationLimit = true;

                    var tau = 0.5;
                    // With tau 0.5, a 0.5 s gap gives alpha 0.75 and a 1 s gap gives 0.9375, so
                    // longer gaps trust the new speed more.
                    var alpha = 1 - Math.Pow(1.0 / 4, deltaTime / tau); // Weighting of the next point


                    LastVelocity = (1 - alpha) * LastVelocity + alpha * newVelocity;
                }
            }

            // Rejected points change neither the list nor the smoothed speed and raise no event.
            if (result.IsInsideAccelerationLimit)
            {
                Waypoints.Add(point);

                WayPointAdded?.Invoke(this, new WayPointAddedArgs(point));
            }

            return result;
        }


        public void AddFlyerPoint()
        {
            if (LastWaypoint != null)
            {
                // Uses the current clock time, not the waypoint's timestamp; without a waypoint
                // nothing is recorded.
                var flyerTime = new GPSTime(DateTime.Now, LastWaypoint.Location, LastWaypoint.Accuracy);
                Flyers.Add(flyerTime);

                FlyerpointAdded?.Invoke(this, new FlyerpointAddedArgs(flyerTime));
            }
        }

        #region Koordinaten holen
        public Coordinate GetPixel(GPSTime point)
        {
            return GetPixel(point.Location.Lat, point.Location.Lon);
        }

        /// <summary>
        /// The offset from the center in 256-unit world space is multiplied by 2^Zoom and Scale,
        /// then shifted by ImageSize / 2 (integer division), so the center lands at (ImageSize/2,
        /// ImageSize/2).
        /// </summary>
        public Coordinate GetPixel(double lat, double lon)
        {
            var worldCoordinates = Project(lat, lon);
            return new Coordinate
            {
                X = Route.Scale * ((worldCoordinates.X - Center.X) * Math.Pow(2, Route.Zoom)) + ImageSize / 2,
                Y = Route.Scale * ((worldCoordinates.Y - Center.Y) * Math.Pow(2, Route.Zoom)) + ImageSize / 2
            };
        }

        /// <summary>
        /// Maps longitude -180..180 linearly to X 0..256 and latitude to Y with north at smaller
        /// values; (0, 0) gives (128, 128).
        /// </summary>
        public Coordinate Project(double lat, double lon)
        {
            var sinY = Math.Sin(lat * Math.PI / 180);

            // Clamping keeps the logarithm finite; at ±90 degrees it would divide by zero or take
            // log of zero.
            sinY = Math.Min(Math.Max(sinY, -0.9999), 0.9999);

            return new Coordinate { X = TILE_SIZE * (0.5 + lon / 360), Y = TILE_SIZE * (0.5 - Math.Log((1 + sinY) / (1 - sinY)) / (4 * Math.PI)) };
        } 
        #endregion
    }
}
