using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    /// <summary>
    /// Undo appends the layer and makes it current, so its former position is not restored.
    /// </summary>
    public class RemoveLayer : IDrawCommand
    {
        ILayer layer;

        public string Text => "Removed layer \"" + layer.Name + "\"";

        public RemoveLayer(ILayer layer)
        {
            this.layer = layer;
        }

        public void Redo(Drawing drawing)
        {
            drawing.RemoveLayer(layer);
        }

        public void Undo(Drawing drawing)
        {
            drawing.AddLayer(layer, true);
        }
    }
}
