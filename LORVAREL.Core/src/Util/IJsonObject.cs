/*
 * Implemented by objects that can turn themselves into a JSONObject.
 */
namespace LORVAREL.Core.Util
{
	public interface IJsonObject
	{
		JSONObject ToJson();
	}
}
