/*
 * Stores an SQLite row that records one timestamp for an AtlasID, with flags for recording and for
 * automatic generation. IsSynchronized and IgnoreUpload serve the ISyncObject sync handling. The
 * instant is kept as a UTC Timestamp plus an Offset, and only the DateTimeOffset property combines
 * them.
 */
using LORVAREL.Core.Connection;
using SQLite;
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineAtlasTimestamp : IDBObject, ISyncObject
    {
        /// <summary>
        /// The database assigns the ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int AtlasID { get; set; }
        public bool IsRecording { get; set; }
        /// <summary>
        /// Wird der Timestamp automatisch von der Pagerverwaltung generiert?
        /// </summary>
        public bool IsAutomatic { get; set; }

        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public DateTime Timestamp { get; set; }
        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public TimeSpan Offset { get; set; }
        public bool IsSynchronized { get; set; }
        public bool IgnoreUpload { get; set; }

        [Ignore]
        public DateTimeOffset DateTimeOffset
        {
            // SpecifyKind marks the stored value as UTC whatever Kind it was read back with. For
            // example, Timestamp 12:00 with Offset 2h yields 14:00 +02:00.
            get => new DateTimeOffset(DateTime.SpecifyKind(Timestamp, DateTimeKind.Utc)).ToOffset(Offset);
            set
            {
                Timestamp = value.UtcDateTime;
                Offset = value.Offset;
            }
        }
    }
}
