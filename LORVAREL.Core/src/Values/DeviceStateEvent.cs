using System;

namespace LORVAREL.Core.Values
{
	/// <summary> Data returned for the device state retrieval </summary>
	public class DeviceStateEvent
	{

		public int Asset { get; }
		public int? Machina { get; }
		public int? Assignment { get; }
		public int? Poi_id { get; }
		public string Poi_name { get; }
		public DateTime EnterTimeUTC { get; }
		public DateTime? ExitTimeUTC { get; }
		/// <summary> device location is off assigned area </summary>
		public bool IsUnexpectedLocation { get; }

		/// <summary>
		/// Times are stored as given; callers must pass UTC, as the property names expect. A null
		/// exit time is stored unchanged.
		/// </summary>
		public DeviceStateEvent(int asset, int? machina, int? assignment, int? poi_id, string poi_name, DateTime enterTime, DateTime? exitTime, bool isUnexpectedLocation)
		{
			Asset = asset;
			Machina = machina;
			Assignment = assignment;
			Poi_id = poi_id;
			Poi_name = poi_name;
			EnterTimeUTC = enterTime;
			ExitTimeUTC = exitTime;
			IsUnexpectedLocation = isUnexpectedLocation;
		}
	}
}
