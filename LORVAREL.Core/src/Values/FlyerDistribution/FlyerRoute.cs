/*
 * Immutable named route whose GPS path is copied at construction and exposed read-only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LORVAREL.Core.Values.FlyerDistribution
{
	public class FlyerRoute
	{
		private List<GPSTuple> path;

		public int ID { get; }
		public string Name { get; }
		public ReadOnlyCollection<GPSTuple> Path { get; }

		public FlyerRoute(int id, string name, IEnumerable<GPSTuple> path)
		{
			ID = id;
			Name = name;
			this.path = new List<GPSTuple>(path);
			// Wraps the private copy, so later changes to the caller's sequence don't reach Path.
			Path = new ReadOnlyCollection<GPSTuple>(this.path);
		}
	}
}
