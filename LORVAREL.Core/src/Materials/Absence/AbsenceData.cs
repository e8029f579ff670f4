/*
 * SQLite row for the table Absence. It records that a user at an office is absent from Start to
 * End, with a reason, notes, an employer notice and a path.
 */
using System;
using System.Reflection;
using LORVAREL.Core;
using SQLite;

namespace LORVAREL.Core.Materials.Absence
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    [Table("Absence")]
    public class AbsenceData : IDBObject
    {
        /// <summary>
        /// ID has no AutoIncrement, so the caller must assign a unique key before inserting.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }

        public int Office { get; set; }

        public int User { get; set; }

        /// <summary>
        /// Obsolete makes the compiler warn on each use; its message names User as the property to
        /// set instead.
        /// </summary>
        [Obsolete("Set user property instead. Remove with next update when no unsync data relies on this property.")]
        public int EmployeeID { get; set; }


        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Reason { get; set; }

        public string Notes { get; set; }

        public string EmployerNotice { get; set; }

        public string Path { get; set; }

        public AbsenceData()
        {

        }
    }
}
