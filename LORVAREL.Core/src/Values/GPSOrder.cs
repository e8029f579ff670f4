/*
 * Axis order of a coordinate pair: LatLon = 0 puts latitude first, LonLat = 1 longitude.
 */
namespace LORVAREL.Core.Values
{
    public enum GPSOrder
    {
        LatLon = 0,
        LonLat = 1,
    }
}
