/*
 * Holds one recorded location point as a SQLite row. It carries a local autoincrement ID, an
 * optional ServerID, a Guid PseudoID, office and employee numbers, the time, the latitude and
 * longitude, a velocity and an accuracy.
 */
using System;
using LORVAREL.Core.Util;
using LORVAREL.Core.Materials.Employee;
using SQLite;
using LORVAREL.Core.Connection;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    /// <summary>
    /// Datenobjekt für einen SQLite Datenbankeintrag eines Wegpunkts.
    /// </summary>
    public class WaypointDB : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int? ServerID { get; set; }
        public int Office { get; set; }
        public Guid PseudoID { get; set; }
        public int Employee { get; set; }
        public DateTime Time { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Velocity { get; set; }
        public float Accuracy { get; set; }
        /// <summary>
        /// Obsolete only makes the compiler warn where the property is used. Unlike Ignore, it does
        /// not take the property out of the table's columns.
        /// </summary>
        [Obsolete]
        public bool IsSynchronized { get; set; }
    }
}
