/*
 * Stores one user's name, number and rank as an SQLite row, with the rank enum kept in RankInt.
 */
using LORVAREL.Core.Values.Employee;
using SQLite;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineUser : IDBObject
    {
        [PrimaryKey]
        public int ID { get; set; } = 1;

        public string Username { get; set; }
        public int Number { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public int RankInt { get; set; }
        [Ignore]
        public UserRank Rank
        {
            // Rank is only a view on RankInt, and the unchecked cast accepts any integer.
            get => (UserRank)RankInt;
            set => RankInt = (int)value;
        }
    }
}
