/*
 * Undoable command that inserts a layer into a drawing, either at a given position or, when index
 * is null, through the drawing's plain AddLayer, and can make it the active layer. Undo removes
 * that same layer instance.
 */
using System;
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class AddLayer : IDrawCommand
    {
        /// <summary>
        /// Null means no fixed position.
        /// </summary>
        private Nullable<int> index;
        private Layer layer;
        private bool setAsCurrent;

        public string Text => "Added layer \"" + layer.Name + "\"";

        public AddLayer(Nullable<int> index, Layer layer, bool setAsCurrent = true)
        {
            this.index = index;
            this.layer = layer;
            this.setAsCurrent = setAsCurrent;
        }

        public void Redo(Drawing drawing)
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

        public void Undo(Drawing drawing)
        {
            drawing.RemoveLayer(layer);
        }
    }
}
