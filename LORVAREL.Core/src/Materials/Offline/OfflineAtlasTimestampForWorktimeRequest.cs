/*
 * Has the same layout as OfflineAtlasTimestamp without IsAutomatic, and is stored in its own
 * SQLite table for worktime requests. Time is kept as a UTC Timestamp plus an Offset, joined by
 * DateTimeOffset.
 */
using LORVAREL.Core.Connection;
using SQLite;
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineAtlasTimestampForWorktimeRequest : IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int AtlasID { get; set; }
        public bool IsRecording { get; set; }

        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public DateTime Timestamp { get; set; }
        [Obsolete("Use DateTimeOffset instead to get and set the correct timestamp")] public TimeSpan Offset { get; set; }
        public bool IsSynchronized { get; set; }
        public bool IgnoreUpload { get; set; }

        [Ignore]
        public DateTimeOffset DateTimeOffset
        {
            // Timestamp is read as UTC and shifted to Offset, so 08:00 stored with 1h returns
            // 09:00 +01:00.
            get => new DateTimeOffset(DateTime.SpecifyKind(Timestamp, DateTimeKind.Utc)).ToOffset(Offset);
            set
            {
                Timestamp = value.UtcDateTime;
                Offset = value.Offset;
            }
        }
    }
}
