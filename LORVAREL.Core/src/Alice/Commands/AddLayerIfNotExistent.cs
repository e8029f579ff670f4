/*
 * Undoable command that adds a layer only when the drawing has no layer with the same name. Redo
 * records whether a layer with that name already existed, and Undo removes the layer only if this
 * command did not find one, so a layer that was there before is left alone.
 */
using System;
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class AddLayerIfNotExistent : IDrawCommand
    {
        Nullable<int> index;
        bool setAsCurrent;
        Layer layer;
        /// <summary>
        /// Set by Redo when a layer with this name was found; it is never reset to false, so once
        /// set, every later Undo does nothing.
        /// </summary>
        bool hasExistedBefore;

        public string Text => "Added layer \"" + layer.Name + "\" if it didn't already exist";

        public AddLayerIfNotExistent(Nullable<int> index, Layer layer, bool setAsCurrent)
        {
            this.index = index;
            this.layer = layer;
            this.setAsCurrent = setAsCurrent;
        }

        public AddLayerIfNotExistent(Nullable<int> index, string name, bool visible, bool setAsCurrent)
        {
            this.index = index;

            this.setAsCurrent = setAsCurrent;

            layer = new Layer()
            {
                Name = name,
                Visible = visible
            };
        }

        public void Redo(Drawing drawing)
        {
            if (drawing.FindLayer(layer.Name) == null)
            {
                if (index.HasValue)
                {
                    drawing.AddLayerAtIndex(index.Value, layer, setAsCurrent);
                }
                else
                {
                    drawing.AddLayer(layer, setAsCurrent);
                }
            }
            else
            {
                hasExistedBefore = true;
            }
        }

        public void Undo(Drawing drawing)
        {
            if (!hasExistedBefore)
            {
                drawing.RemoveLayer(layer);
            }
        }
    }
}
