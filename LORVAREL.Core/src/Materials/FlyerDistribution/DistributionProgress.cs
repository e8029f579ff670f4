using SQLite;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    /// <summary>
    /// Stored per employee, distribution and route, to resume a route.
    /// </summary>
    public class DistributionProgress : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Employee { get; set; }
        public int Distribution { get; set; }
        public int Route { get; set; }
        /// <summary>
        /// Der nächste Index, welcher aber noch nicht durchgelaufen worden ist.
        /// </summary>
        public int NextRouteIndex { get; set; }
    }
}
