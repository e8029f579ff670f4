/*
 * Contract for a drawable element that paints onto an ICanvas, copies itself and writes itself
 * into XML.
 */
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Util;
using System.Xml;

namespace LORVAREL.Core.Alice.DrawElements
{
	public interface IDrawElement
	{
		string Name { get; }

		void Draw( ICanvas canvas );
		IDrawElement CopyAndClear();
		void Save( XmlDocument doc, XmlElement parent, int index, float norm );
	}
}
