/*
 * Defines two SQLite row types for extra work-time requests. The first holds a request with date,
 * start and end, category, subcategory, status, reason texts and change tracking. The second holds
 * its breaks. Enum-typed properties are views over int columns, and SQLite ignores the views, so
 * only the ints are stored. The Breaks list is ignored as well, and each break row refers back to
 * its request through WorkTimeID, so breaks are stored and loaded as separate rows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace LORVAREL.Core.Materials.WorkTime
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AdditionalTimeData: IDBObject
    {
        /// <summary>
        /// DB-ID
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        public int? ServerID { get; set; } = null;

        // Request date and end date.
        public DateTime RequestTime { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Start { get; set; } = TimeSpan.Zero;
        public TimeSpan End { get; set; } = TimeSpan.Zero;

        // Reason
        public int CategoryInt { get; set; }
        /// <summary>
        /// Casting an int that has no matching enum member gives an unnamed enum value rather than
        /// an error. The same holds for Subcategory and Status.
        /// </summary>
        [SQLite.Ignore]
        public Values.AtlasTimeRequestCategory Category { get => (Values.AtlasTimeRequestCategory)CategoryInt; set => CategoryInt = (int)value; }

        public int SubcategoryInt { get; set; }
        [SQLite.Ignore]
        public Values.AtlasTimeRequestSubcategory Subcategory { get => (Values.AtlasTimeRequestSubcategory)SubcategoryInt; set => SubcategoryInt = (int)value; }

        public string Reason { get; set; }
        public string Assignments { get; set; }
        public string Customers { get; set; }

        // Status
        public int StatusInt { get; set; }
        [SQLite.Ignore]
        public Values.AtlasTimeRequestStatus Status { get => (Values.AtlasTimeRequestStatus)StatusInt; set => StatusInt = (int)value; }
        
        // Entity modifications
        public DateTime? LastChangeTime { get; set; } = null;
        public int? LastChangeUser { get; set; } = null;
        public string Notes { get; set; }

        // Time breaks
        [SQLite.Ignore]
        public List<AdditionalTimeBreak> Breaks { get; set; } = new List<AdditionalTimeBreak>();


    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AdditionalTimeBreak: IDBObject
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int WorkTimeID { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }
}
