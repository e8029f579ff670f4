/*
 * Records one battery reading (level, scale, charging flag and time) for a distribution as a
 * SQLite row with an auto-assigned key, and turns it into a JSON map.
 */
using LORVAREL.Core.Util;
using SQLite;
using System;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class BatteryState : IJsonObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int Distribution { get; set; }
        public int Level { get; set; }
        public int Scale { get; set; }
        public bool IsCharging { get; set; }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// The timestamp is converted to UTC and formatted only to the minute, so seconds are lost
        /// in the JSON.
        /// </summary>
        public JSONObject ToJson() => 
            JSON.Map(("ID", ID), ("Distribution", Distribution), ("Level", Level),
                ("Scale", Scale), ("IsCharging", IsCharging),
                ("Timestamp", Timestamp.ToUniversalTime().ToString("yyyy-MM-dd HH:mm")));
    }
}
