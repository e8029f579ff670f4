/*
 * Stores an SQLite row linking a root and a sub assignment ID to an Assignment string.
 */
using SQLite;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineTeamAssignment
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int RootAssignmentID { get; set; }
        public int SubAssignmentID { get; set; }
        public string Assignment { get; set; }
    }
}
