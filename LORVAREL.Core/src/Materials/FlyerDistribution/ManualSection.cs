/*
 * SQLite row for one section of a manual distribution (flyer count, start and end), carrying an
 * in-memory list of its points that is not stored.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class ManualSection : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int ManualDistribution { get; set; }
        public int? ManualDistributionServerID { get; set; }
        public int FlyerCount { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool IsSynchronized { get; set; }
        public DateTime SyncTime { get; set; }

        /// <summary>
        /// An empty Points list yields true.
        /// </summary>
        [Ignore]
        public bool PointsSynchronized => Points.TrueForAll(x => x.IsSynchronized);

        /// <summary>
        /// Not a column, so points must be loaded and attached separately.
        /// </summary>
        [Ignore]
        public List<ManualPoint> Points { get; set; } = new List<ManualPoint>();

        /// <summary>
        /// Writes the server ID to the section and to every point currently in Points; points not
        /// in the list keep their old value.
        /// </summary>
        public void SetManualDistributionServerID(int serverID)
        {
            ManualDistributionServerID = serverID;
            Points.ForEach(x => x.ManualDistributionServerID = serverID);
        }
    }
}
