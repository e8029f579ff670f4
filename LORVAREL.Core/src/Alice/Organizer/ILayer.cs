/*
 * Layer contract: holds draw elements, draws them onto a canvas, and writes or reads itself as
 * XML, each with a norm factor.
 */
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Util;
using System.Xml;

namespace LORVAREL.Core.Alice.Organizer
{
	public interface ILayer : ILayerHead
	{
		void Draw( ICanvas canvas );

		void Add( IDrawElement element );
		void Remove( IDrawElement element );

		void Save( XmlDocument doc, XmlElement parent, float norm );

		void Load( XmlNode xml, float norm );
	}
}
