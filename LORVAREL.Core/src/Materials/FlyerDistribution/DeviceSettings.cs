/*
 * Stores device settings as a single SQLite row keyed 1, with a GPS period defaulting to 3000.
 */
using SQLite;

namespace LORVAREL.Core.Materials.FlyerDistribution
{
    public class DeviceSettings
    {
        [PrimaryKey]
        public int ID { get; set; } = 1;

        public int GPSPeriod { get; set; } = 3000;
    }
}
