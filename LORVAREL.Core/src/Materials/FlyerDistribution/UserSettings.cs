/*
 * Per-employee flyer-distribution settings stored as one SQLite table row, keyed by employee
 * number; property initializers supply the defaults for any new instance.
 */
using SQLite;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution {
    public class UserSettings {
        /// <summary>
        /// Primary key, so the table holds at most one settings row per employee.
        /// </summary>
        [PrimaryKey] public int Employee { get; set; }
        public string EmployeeName { get; set; }
        public bool UsePseudonyms { get; set; } = false;
        public bool UploadLive { get; set; } = true;
        public int SyncPeriod { get; set; } = 25000;
        public bool NotifyAccelerationLimit { get; set; } = true;
        public bool RotateMap { get; set; } = true;
        public bool NotifyNextRoutePoint { get; set; } = true;
        public bool AtlasRunning { get; set; } = true;
        public bool WarnBeforeBreak { get; set; } = true;
        public int WarnBeforeBreakMinutes { get; set; } = 10;
        [Obsolete] public bool NotifyStatistics { get; set; } = true;
        public bool PlayLoginSound { get; set; } = true;
        public bool SpeakWelcomeMessage { get; set; } = true;
        public bool UseGeofencing { get; set; } = true;

        /// <summary>
        /// Parameterless constructor lets SQLite create objects when reading rows, with initializer
        /// defaults set before stored values are assigned.
        /// </summary>
        public UserSettings() {

        }

        /// <summary>
        /// Sets only the identity; every other setting keeps its initializer default.
        /// </summary>
        public UserSettings(int employee, string name) {
            Employee = employee;
            EmployeeName = name;
        }
    }
}
