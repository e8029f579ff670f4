/*
 * Immutable channel with an id and a name; a null name throws ArgumentNullException.
 */
using System;

namespace LORVAREL.Core.Values.Newsfeed
{
	public class Channel
	{
		public int ID { get; }
		public string Name { get; }

		public Channel(int id, string name)
		{
			ID = id;
			Name = name ?? throw new ArgumentNullException(nameof(name));
		}
	}
}
