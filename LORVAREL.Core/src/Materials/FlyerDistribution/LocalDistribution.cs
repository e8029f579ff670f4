/*
 * Stores the flag an employee holds for a distribution as a SQLite row.
 */
using SQLite;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class LocalDistribution : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Employee { get; set; }
        public int Distribution { get; set; }
        public int FlagInt { get; set; }
        /// <summary>
        /// Only FlagInt is stored as a column; Flag casts to and from it.
        /// </summary>
        [Ignore]
        public DistributionFlag Flag
        {
            get => (DistributionFlag)FlagInt;
            set => FlagInt = (int)value;
        }
    }
}
