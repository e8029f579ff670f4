/*
 * Undoable command that puts a draw element into one specific layer, picked by one of three
 * constructors: a direct Layer reference, a layer index or a layer name. The private enum records
 * which constructor ran, and Redo and Undo switch on it to reach the layer. Index and name targets
 * are looked up in the drawing on every call, and when that lookup returns null the add or remove
 * is skipped without error.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class AddDrawElementAtLayer : IDrawCommand
    {
        //There are three different enums: Layer, Index and Name

        private enum LayerType
        {
            Layer,
            Index,
            Name
        }

        private IDrawElement element;

        /// <summary>
        /// Set once by the constructor; decides which of layer, index or name is used.
        /// </summary>
        private LayerType type;

        private Layer layer;

        private int index;
        private string name;
        public string Text => "Added " + element.Name;

        public AddDrawElementAtLayer(Layer layer, IDrawElement element)
        {
            this.element = element;
            this.layer = layer;
            type = LayerType.Layer;
        }

        public AddDrawElementAtLayer(int index, IDrawElement element)
        {
            this.element = element;
            this.index = index;
            type = LayerType.Index;
        }

        public AddDrawElementAtLayer(string name, IDrawElement element)
        {
            this.element = element;
            this.name = name;
            type = LayerType.Name;
        }

        public void Redo(Drawing drawing)
        {
            switch (type)
            {
                case LayerType.Layer:
                    // The Layer case uses the stored reference and ignores the drawing argument.
                    layer.Add(element);
                    break;
                case LayerType.Index:
                    // The index is resolved at Redo time, so if layers were moved since
                    // construction, a different layer may sit at this index.
                    ILayer il = drawing.FindLayer(index);
                    if (il != null)
                    {
                        il.Add(element);
                    }

                    break;
                case LayerType.Name:
                    ILayer il2 = drawing.FindLayer(name);
                    if (il2 != null)
                    {
                        il2.Add(element);
                    }

                    break;
            }
        }

        public void Undo(Drawing drawing)
        {
            switch (type)
            {
                case LayerType.Layer:
                    layer.Remove(element);
                    break;
                case LayerType.Index:
                    ILayer il = drawing.FindLayer(index);
                    if (il != null)
                    {
                        il.Remove(element);
                    }

                    break;
                case LayerType.Name:
                    ILayer il2 = drawing.FindLayer(name);
                    if (il2 != null)
                    {
                        il2.Remove(element);
                    }

                    break;
            }
        }
    }
}
