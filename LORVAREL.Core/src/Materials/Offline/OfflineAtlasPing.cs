/*
 * Stores an SQLite row for an AtlasID, keyed by Day. Its moment in time is split into two columns,
 * a UTC Timestamp and an Offset. The DateTimeOffset property joins them again and is marked
 * Ignore, so it is not a column of its own.
 */
using SQLite;
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineAtlasPing : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// Atlas Id. einer neuen Karteikarte.
        /// </summary>
        public int AtlasID { get; set; }

        /// <summary>
        /// Unterteilung des Datensatzes
        /// </summary>
        public DateTime Day { get; set; }

        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public DateTime Timestamp { get; set; }
        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public TimeSpan Offset { get; set; }

        [Ignore]
        public DateTimeOffset DateTimeOffset
        {
            // ToLocalTime treats a Utc or Unspecified Timestamp as UTC. The local value then keeps
            // the same instant when ToOffset shifts it to the stored Offset.
            get => new DateTimeOffset(Timestamp.ToLocalTime()).ToOffset(Offset);
            set
            {
                // Storing 14:00 +02:00 gives Timestamp 12:00 and Offset 2h, and the getter
                // rebuilds 14:00 +02:00.
                Timestamp = value.UtcDateTime;
                Offset = value.Offset;
            }
        }
    }


}
