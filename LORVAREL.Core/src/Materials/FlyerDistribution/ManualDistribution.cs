/*
 * SQLite row for a manually recorded distribution, holding an in-memory list of sections that is
 * not stored with it.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class ManualDistribution : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int? ServerID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        /// <summary>
        /// Defaults to local time when the object is constructed.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
        public int Distribution { get; set; }
        public int Area { get; set; }
        public bool IsSynchronized { get; set; }
        /// <summary>
        /// Not a column, so sections must be loaded and attached separately.
        /// </summary>
        [Ignore]
        public List<ManualSection> Sections { get; set; } = new List<ManualSection>();
        /// <summary>
        /// Checks only each section's points, not the sections' own flags; an empty list yields
        /// true.
        /// </summary>
        [Ignore]
        public bool SectionsSynchronized => Sections.TrueForAll(x => x.PointsSynchronized);
    }
}
