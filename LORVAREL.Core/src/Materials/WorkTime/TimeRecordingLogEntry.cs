using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.WorkTime
{
    /// <summary>
    /// Immutable: every property is get-only and set once in the constructor, so the hash stays
    /// stable while an entry is held in a set or used as a dictionary key.
    /// </summary>
    public class TimeRecordingLogEntry : IEquatable<TimeRecordingLogEntry>
    {
        public int LogGroupID {get;}
        public int RecordingID { get; }
        public int Invoker { get; }
        public DateTimeOffset LogTimeUTC { get; }
        public string Action { get; }
        public bool IsAutomaticEntry { get; }
        public int? OldOrder { get; }
        public DateTimeOffset? OldTime { get; }
        public int? NewOrder { get; }
        public DateTimeOffset? NewTime { get; }

        /// <summary>
        /// <para>Create an entry to log a change in the specified <paramref name="recordingID"/>.</para>
        /// <para />
        /// <para>Following invariants must be met:</para>
        /// <para>- reference times other than <paramref name="logTimeUTC"/> must have offset 0</para>
        /// <para>- <paramref name="oldOrder"/>, <paramref name="oldTime"/> are be non-null for changes and delete, and null for create</para>
        /// <para>- <paramref name="newOrder"/>, <paramref name="newTime"/> must be non-null for changes and create, and null for deletions</para>
        /// </summary>
        /// <param name="recordingID"> database id of recording</param>
        /// <param name="logTimeUTC"> recording time in UTC</param>
        /// <param name="action"> change action: one of ("CREATE", "UPDATE" or "DELETE")</param>
        /// <param name="oldOrder"> order number to sync after before updating </param>
        /// <param name="oldTime"> record time before udpate </param>
        /// <param name="newOrder"> order number to sync after before updating </param>
        /// <param name="newTime"> record time after update </param>
        public TimeRecordingLogEntry(
            int logGroupID,
            int recordingID,
            int invoker,
            DateTimeOffset logTimeUTC,
            string action,
            bool isAutomaticEntry,
            int? oldOrder,
            DateTimeOffset? oldTime,
            int? newOrder,
            DateTimeOffset? newTime)
        {
            LogGroupID = logGroupID;
            RecordingID = recordingID;
            Invoker = invoker;
            LogTimeUTC = logTimeUTC;
            Action = action;
            IsAutomaticEntry = isAutomaticEntry;
            OldOrder = oldOrder;
            OldTime = oldTime;
            NewOrder = newOrder;
            NewTime = newTime;
        }

        #region  custom Equality

        public override bool Equals(object obj)
        {
            return Equals(obj as TimeRecordingLogEntry);
        }

        public bool Equals(TimeRecordingLogEntry entry)
        {
            // The null test goes through the overloaded operator, and the default comparer checks
            // for null before calling Equals, so this does not recurse. Times compare by instant
            // and ignore the offset, so 12:00+02:00 equals 10:00+00:00. Action compares ordinally
            // and is case-sensitive, so "update" differs from "UPDATE".
            return  entry != null
                    && LogGroupID == entry.LogGroupID
                    && this.RecordingID == entry.RecordingID
                    && Invoker == entry.Invoker
                    && this.LogTimeUTC.Equals(entry.LogTimeUTC)
                    && this.Action == entry.Action
                    && IsAutomaticEntry == entry.IsAutomaticEntry
                    && EqualityComparer<int?>.Default.Equals(this.OldOrder, entry.OldOrder)
                    && this.OldTime.Equals(entry.OldTime)
                    && EqualityComparer<int?>.Default.Equals(this.NewOrder, entry.NewOrder)
                    && this.NewTime.Equals(entry.NewTime);
        }

        public override int GetHashCode()
        {
            // This must combine exactly the fields compared in Equals; a property added to one
            // must be added to the other. The multiplications rely on overflow wrapping in the
            // default unchecked context.
            int hashCode = 1081899728;
            hashCode = hashCode * -1521134295 + LogGroupID.GetHashCode();
            hashCode = hashCode * -1521134295 + this.RecordingID.GetHashCode();
            hashCode = hashCode * -1521134295 + Invoker.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<DateTimeOffset>.Default.GetHashCode(this.LogTimeUTC);
            // A null Action hashes to 0 rather than throwing.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Action);
            hashCode = hashCode * -1521134295 + IsAutomaticEntry.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<int?>.Default.GetHashCode(this.OldOrder);
            hashCode = hashCode * -1521134295 + EqualityComparer<DateTimeOffset?>.Default.GetHashCode(this.OldTime);
            hashCode = hashCode * -1521134295 + EqualityComparer<int?>.Default.GetHashCode(this.NewOrder);
            hashCode = hashCode * -1521134295 + EqualityComparer<DateTimeOffset?>.Default.GetHashCode(this.NewTime);
            return hashCode;
        }

        public static bool operator ==(TimeRecordingLogEntry entry1, TimeRecordingLogEntry entry2)
        {
            // Two null references compare equal; null against an entry compares unequal.
            return EqualityComparer<TimeRecordingLogEntry>.Default.Equals(entry1, entry2);
        }

        public static bool operator !=(TimeRecordingLogEntry entry1, TimeRecordingLogEntry entry2)
        {
            return !(entry1 == entry2);
        }

        #endregion
    }
}
