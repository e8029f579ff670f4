/*
 * SQLite row that links one stored picture path to an absence through AbsenceID. It also holds the
 * office, the user and the ISyncObject flags for upload state. SQLite generates ID on insert.
 */
using System;
using System.Reflection;
using LORVAREL.Core.Connection;
using SQLite;

namespace LORVAREL.Core.Materials.Absence
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AbsencePicture : IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int AbsenceID { get; set; }

        public int Office { get; set; }

        public int User { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Defaults to local time, not UTC, at the moment the object is constructed.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;

        public bool IsSynchronized { get; set; }

        public DateTime SyncTime { get; set; }

        public bool IgnoreUpload { get; set; } = false;

        public AbsencePicture()
        {

        }
    }
}
