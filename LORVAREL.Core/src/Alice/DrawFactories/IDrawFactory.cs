/*
 * Rebuilds a drawing element from an XML node, scaled by norm.
 */
using System.Xml;
using LORVAREL.Core.Alice.DrawElements;

namespace LORVAREL.Core.Alice.DrawFactories
{
	public interface IDrawFactory
	{
		IDrawElement FromXml( XmlNode xml, float norm );
	}
}
