/*
 * SQLite row for one recorded location point (latitude, longitude, accuracy, time), with a local
 * auto-increment key, a nullable server ID, a GUID and integer references to office, employee,
 * area and distribution.
 */
using SQLite;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class FlyerpointDB : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int? ServerID { get; set; }
        public int Office { get; set; }
        public Guid PseudoID { get; set; }
        public int Employee { get; set; }
        public int Area { get; set; }
        public int Distribution { get; set; }
        public DateTime Time { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public float Accuracy { get; set; }
        [Obsolete]
        public bool IsSynchronized { get; set; }
    }
}
