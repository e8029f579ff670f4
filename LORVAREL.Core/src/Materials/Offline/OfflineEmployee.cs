/*
 * Stores one employee's identity, office and rank as an SQLite row, with the rank enum kept in an
 * integer column.
 */
using LORVAREL.Core.Values.Employee;
using SQLite;

namespace LORVAREL.Core.Materials.Offline
{
    public class OfflineEmployee : IDBObject
    {
        [PrimaryKey]
        public int ID { get; set; } = 1;

        public int OfficeNumber { get; set; }
        public int EmployeeNumber { get; set; }
        public int RankInt { get; set; }
        public bool Inactive { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public int AtlasID { get; set; }

        [Ignore]
        public UserRank Rank
        {
            // The cast is unchecked, so any stored integer becomes a UserRank, even one with no
            // named member.
            get => (UserRank)RankInt;
            set => RankInt = (int)value;
        }
    }
}
