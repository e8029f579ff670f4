/*
 * Name and visibility of a layer, both of them settable.
 */
namespace LORVAREL.Core.Alice.Organizer
{
	public interface ILayerHead
	{
		string Name { get; set; }
		bool Visible { get; set; }
	}
}
