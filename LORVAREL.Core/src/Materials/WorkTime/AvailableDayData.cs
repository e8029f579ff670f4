/*
 * Stores one user's available working window for a date in an office as a SQLite row. It has Start
 * and End spans and flags for whether the entry is active and synchronized.
 */
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.WorkTime
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AvailableDayData: IDBObject
    {
        /// <summary>
        /// DB-ID
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        public bool IsSynchronized { get; set; }
        public bool IsActive { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }
}
