/*
 * SQLite row pairing a timestamp with a kind; only the integer KindInt is stored, and Kind casts
 * to and from it.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using SQLite;
    using Core.Values.Assignments;

    public class AssignmentTimeData : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int KindInt { get; set; }
        public DateTime Time { get; set; }

        [Ignore]
        public AssignmentTimeKind Kind
        {
            get => (AssignmentTimeKind)KindInt;
            set => KindInt = (int)value;
        }
    }

}
