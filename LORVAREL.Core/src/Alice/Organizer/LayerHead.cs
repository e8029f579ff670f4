/*
 * LayerHead is a plain pair of name and visibility used for listing layers. Layer also holds its
 * draw elements in drawing order and renders, saves and loads them. UnitLayer is a Layer that can
 * relabel the UnitText elements it holds.
 */
namespace LORVAREL.Core.Alice.Organizer
{
    public class LayerHead : ILayerHead
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
    }

	public class Layer : ILayer, ILayerHead
	{
		protected System.Collections.Generic.List<DrawElements.IDrawElement> elements;
		public string Name { get; set; }
		public bool Visible { get; set; }

		public Layer()
		{
			this.elements = new System.Collections.Generic.List<DrawElements.IDrawElement>();
		}

		/// <summary>
		/// A hidden layer draws nothing, but its elements are still saved.
		/// </summary>
		public void Draw(Materials.ICanvas canvas)
		{
			if (this.Visible)
			{
				foreach (var element in this.elements)
				{
					element.Draw(canvas);
				}
			}
		}

		public void Add(DrawElements.IDrawElement element)
		{
			this.elements.Add(element);
		}

		public void Remove(DrawElements.IDrawElement element)
		{
			this.elements.Remove(element);
		}

		public void Save(System.Xml.XmlDocument doc, System.Xml.XmlElement parent, float norm)
		{
			for (int i = 0; i < this.elements.Count; ++i)
			{
				var el = this.elements[i];
				// Each element writes itself directly into the layer's element and is given its
				// position in the list.
				el.Save(doc, parent, i, norm);
			}
		}

        public void Load(System.Xml.XmlNode xml, float norm)
        {
            // Every child node is handed to the factory, and whatever the factory returns is added
            // to the list.
            var factory = new DrawFactories.FactoryManager();
            foreach (System.Xml.XmlNode node in xml.ChildNodes)
            {
                elements.Add(factory.FromXml(node, norm));
            }
        }
	}

	public class UnitLayer : Layer
	{
		/// <summary>
		/// Changes only the unit fields of each label; the stored raw values stay as they are.
		/// </summary>
		public void SetUnit(string type,float value)
		{
			foreach (var el in elements)
			{
				if (el is DrawElements.UnitText ut)
				{
					ut.UnitType = type;
					ut.UnitValue = value;
				}
			}
		}
	}
}
