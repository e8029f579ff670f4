/*
 * SQLite row recording a bitmap path for an office and a user, with a creation time set at
 * construction, a sync flag and time, and an upload-skip flag.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using LORVAREL.Core.Connection;
    using SQLite;
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BlankWork : IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public int Office { get; set; }
        public int User { get; set; }
        public string PathToBitmap { get; set; }
        public bool IsSynchronized { get; set; }
        public DateTime SyncTime { get; set; }
        public bool IgnoreUpload { get; set; } = false;
    }
}
