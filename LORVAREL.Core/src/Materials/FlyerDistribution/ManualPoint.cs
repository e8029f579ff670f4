/*
 * SQLite row for one manually set point, tied to a section, a distribution and an area, with its
 * own sync flag and sync time.
 */
using SQLite;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class ManualPoint : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        /// <summary>
        /// Defaults to local time when the object is constructed.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
        public int Distribution { get; set; }
        public int Area { get; set; }
        public int? ManualDistributionServerID { get; set; }
        public int Section { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public bool IsSynchronized { get; set; }
        public DateTime SyncTime { get; set; }
    }
}
