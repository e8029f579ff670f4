/*
 * Immutable distribution area holding an id, a name, active and fallback flags and a boundary
 * polygon built once at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Values.FlyerDistribution
{
	public class DistributionArea
	{
		public int ID { get; }
		public string Name { get; }
		public bool IsActive { get; }
		public bool IsFallback { get; }
		public Polygon Polygon { get; }

		public DistributionArea(int id, string name, bool isActive, bool isFallback, IEnumerable<GPSTuple> polygon)
		{
			ID = id;
			Name = name;
			IsActive = isActive;
			IsFallback = isFallback;
			// Each GPS point becomes a Vector2D in input order, and the sequence is enumerated
			// once.
			Polygon = new Polygon(polygon.Select(x => new Vector2D(x)).ToArray());
		}
	}
}
