using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    /// <summary>
    /// Undo puts the layer back at its former position and restores the active layer.
    /// </summary>
    public class RemoveLayer : IDrawCommand
    {
        ILayer layer;
        int index, activeIndex;

        public string Text => "Removed layer \"" + layer.Name + "\"";

        public RemoveLayer(ILayer layer)
        {
            this.layer = layer;
        }

        public void Redo(Drawing drawing)
        {
            index = drawing.GetLayerHeads().FindIndex(x => x.Name == layer.Name);
            activeIndex = drawing.ActiveLayerIndex;
            drawing.RemoveLayer(layer);
        }

        public void Undo(Drawing drawing)
        {
            drawing.AddLayerAtIndex(index, layer, false);
            drawing.SetActiveLayer(activeIndex);
        }
    }
}
