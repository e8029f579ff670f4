/*
 * Holds the ordered list of layers and the index of the active one, and carries out the layer
 * operations that DrawHolder and its commands rely on: adding, inserting, moving, removing, lookup
 * and naming. New elements go to the active layer and are removed from any layer that holds them.
 * Rendering walks the layers in list order, so later layers paint over earlier ones, and a tool
 * preview is painted right after the active layer. Save and Load map each layer to one SVG g
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Alice.Tools;

namespace LORVAREL.Core.Alice.Organizer
{
    public class Drawing
    {
		private List<ILayer> layers;
        /// <summary>
        /// Clamps a stale index into range on read and stores the clamped value: with 3 layers an
        /// index of 5 becomes 2, a negative index becomes 0, and with no layers the result is null
        /// and the index becomes -1.
        /// </summary>
        public ILayer ActiveLayer {
            get {
                if (ActiveLayerIndex < 0)
                {
                    ActiveLayerIndex = 0;
                    if (layers.Count == 0)
                    {
                        ActiveLayerIndex = -1;
                        return null;
                    }

                }else if(ActiveLayerIndex > layers.Count - 1)
                {
                    ActiveLayerIndex = layers.Count - 1;
                    if (ActiveLayerIndex == -1)
                    {
                        return null;
                    }
                }

                return layers[ActiveLayerIndex];
            }
        }
		public int ActiveLayerIndex { get; private set; }
		private int layerNameIndex = 1;
		public Drawing()
		{
			layers = new List<ILayer>();
			// -1 marks that there is no active layer until the first one is added.
			ActiveLayerIndex = -1;
		}

		/// <summary>
		/// Does no range check; the ActiveLayer getter clamps the value when it is next read.
		/// </summary>
		public void SetActiveLayer(int index)
		{
			ActiveLayerIndex = index;
		}

		public void SetActiveLayer(string layer)
		{
			for (int i = 0; i < layers.Count; i++)
			{
				if (layers[i].Name == layer)
				{
					ActiveLayerIndex = i;
					return;
				}
			}
			// Unlike FindLayer, an unknown name throws instead of returning null.
			throw new Exception("Layer not found at SetActiveLayer(" + layer + ")");
		}

		public ILayer NewLayer(bool setAsCurrent = true)
		{
			var layer = new Layer { Name = GetAvailableName(), Visible = true };
			// Inserts right after the active layer only when the active index is below
			// layers.Count - 2: with 4 layers and layer 1 active the new layer goes to index 2,
			// while with layer 2 or 3 active it is appended at the end.
			if (ActiveLayerIndex < layers.Count - 2)
			{
				AddLayerAtIndex(ActiveLayerIndex + 1, layer, setAsCurrent);
			}
			else
			{
				layers.Add(layer);
                // The first layer becomes active even when setAsCurrent is false, so ActiveLayer
                // is not null once a layer exists.
                if (setAsCurrent || layers.Count == 1)
                {
                    ActiveLayerIndex = layers.Count - 1;
                }
			}
			return layer;
		}

		/// <summary>
		/// Uses the same placement rule as NewLayer for a supplied layer; a blank name is replaced
		/// with a generated one, and null is ignored.
		/// </summary>
		public void AddLayer(ILayer layer, bool setAsCurrent = true)
		{
			if (layer != null)
			{
				if (string.IsNullOrWhiteSpace(layer.Name))
				{
					layer.Name = GetAvailableName();
				}
				if (ActiveLayerIndex < layers.Count - 2)
				{
					AddLayerAtIndex(ActiveLayerIndex + 1, layer, setAsCurrent);
				}
				else
				{
					layers.Add(layer);
					if (setAsCurrent || layers.Count == 1)
					{
						ActiveLayerIndex = layers.Count - 1;
					}
				}
			}
		}

		/// <summary>
		/// index must lie between 0 and layers.Count, as List.Insert requires.
		/// </summary>
		public void AddLayerAtIndex(int index, ILayer layer, bool setAsCurrent = true)
		{
			if (layer != null)
			{
				if (string.IsNullOrWhiteSpace(layer.Name))
				{
					layer.Name = GetAvailableName();
				}
				layers.Insert(index, layer);
				if (setAsCurrent)
				{
					ActiveLayerIndex = index;
				}
			}
		}
		/// <summary>
		/// Removes before inserting, so targetIndex is read as a position after removal;
		/// ActiveLayerIndex is not changed and keeps pointing at the same position, not the same
		/// layer.
		/// </summary>
		public void MoveLayer(int sourceIndex, int targetIndex)
		{
			if (sourceIndex < 0 || sourceIndex >= layers.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(sourceIndex));
			}
			if (targetIndex < 0 || targetIndex >= layers.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(targetIndex));
			}

			var tmp = layers[sourceIndex];
			layers.RemoveAt(sourceIndex);
			layers.Insert(targetIndex, tmp);
		}

		/// <summary>
		/// Removing the last layer creates a new one at once, so the drawing is not left empty
		/// after this call.
		/// </summary>
		public void RemoveLayer(ILayer layer)
		{
			if (layer != null)
			{
				layers.Remove(layer);
			}
			if (layers.Count == 0)
			{
				NewLayer();
			}
		}

		public ILayer FindLayer(int index)
		{
			return index > -1 && index < layers.Count ? layers[index] : null;
		}

		public ILayer FindLayer(string name)
		{
			foreach (var layer in layers)
			{
				if (layer.Name == name)
				{
					return layer;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns snapshots, so changing a LayerHead does not change the layer it came from.
		/// </summary>
		public List<ILayerHead> GetLayerHeads()
		{
			List<ILayerHead> ret = new List<ILayerHead>();
			foreach (var layer in layers)
			{
				ret.Add(new LayerHead { Name = layer.Name, Visible = layer.Visible });
			}
			return ret;
		}

		/// <summary>
		/// The element is dropped without notice when there are no layers.
		/// </summary>
		public void AddElement(IDrawElement element)
		{
			if (element != null && layers.Count > 0)
			{
				ActiveLayer.Add(element);
			}
		}

		/// <summary>
		/// Removes the element from every layer, so it is found whichever layer holds it.
		/// </summary>
		public void RemoveElement(IDrawElement element)
		{
			foreach (var layer in layers)
			{
				if (element != null)
				{
					layer.Remove(element);
				}
			}
		}

		public void Draw(ICanvas canvas)
		{
			foreach (var layer in layers)
			{
				layer.Draw(canvas);
			}
		}

		/// <summary>
		/// The preview is drawn directly above the active layer, so layers above that one still
		/// cover it.
		/// </summary>
		public void Draw(ICanvas canvas, IDrawTool tool)
		{
			for (int i = 0; i < layers.Count; i++)
			{
				layers[i].Draw(canvas);
				if (i == ActiveLayerIndex)
				{
					tool.DrawPreview(canvas);
				}
			}
		}

		public void Save(XmlDocument doc, XmlNode parent, float norm)
		{
			for (int i = 0; i < layers.Count; i++)
			{
				// Ids are positional (layer0, layer1, and so on) and are regenerated on each save,
				// independent of layer names.
				XmlElement el = doc.CreateElement("g", "http://www.w3.org/2000/svg");
				el.SetAttribute("id", string.Format("layer{0}", i));
                ILayer layer = layers[i];
				layer.Save(doc, el, norm);
				parent.AppendChild(el);
			}
		}

		/// <summary>
		/// Each layer is added before its elements are loaded, and AddLayer appends it and makes it
		/// active, so the last g element read ends up active; names come from GetAvailableName.
		/// </summary>
		public void Load(XmlNode xml, float norm)
		{
			foreach (XmlNode child in xml.ChildNodes)
			{
				if (child.Name == "g")
				{
					var layer = new Layer { Visible = true };
					AddLayer(layer);
					layer.Load(child, norm);
				}
			}
		}

		/// <summary>
		/// The counter only grows, so names are not reused: after Layer 1 and Layer 2, an existing
		/// layer renamed to Layer 3 makes the next call skip to Layer 4.
		/// </summary>
		public string GetAvailableName()
		{
			var name = "Layer " + layerNameIndex++;
			while (!IsLayerNameAvailable(name))
			{
				name = "Layer " + layerNameIndex++;
			}
			return name;
		}

		public bool IsLayerNameAvailable(string name)
		{
			// Uses an exact, case-sensitive comparison.
			return !layers.Select(x => x.Name).Contains(name);
		}
	}
}
