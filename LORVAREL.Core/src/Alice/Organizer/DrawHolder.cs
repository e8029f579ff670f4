/*
 * Acts as the front end of the drawing editor. It owns one Drawing, the paint, the active tool and
 * two command stacks, and routes every layer edit through DoCommand so that the edit can be
 * undone. Undo first asks the current tool to undo its own unfinished input, and pops the undo
 * stack only when the tool declines. Redo works the other way round: it replays stacked commands
 * first and hands over to the tool only when none are left. Save and Load convert the Drawing to
 * and from an SVG document, and SetNorm and SetUnit push scale and unit settings into every tool
 * and the unit layer.
 */
using LORVAREL.Core.Alice.Commands;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Alice.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace LORVAREL.Core.Alice.Organizer
{
    public class DrawHolder
    {
        public int ActiveLayerIndex => drawing.ActiveLayerIndex;
        public string UnitType { get; private set; } = "";
        public float UnitValue { get; private set; } = 1f / 100f;
        public float Normalize { get; private set; } = 1;
		public static float A4Height = 297;

		public bool CanUndo => undoStack.Count > 0;
		public bool CanRedo => redoStack.Count > 0;
		public Paint CurrentPaint { get; set; }
		public IDrawTool CurrentTool { get; set; }
		public List<IDrawTool> DrawTools { get; }


		private Drawing drawing = new Drawing();
		private readonly Stack<IDrawCommand> undoStack = new Stack<IDrawCommand>();
		private readonly Stack<IDrawCommand> redoStack = new Stack<IDrawCommand>();

		public DrawHolder()
		{
			// The drawing starts with one layer, so the tools have an active layer to add to from
			// the outset.
			drawing.NewLayer(true);
			CurrentPaint = new Paint
			{
				AntiAlias = true,
				Color = new Color { R = 0, G = 0, B = 0 },
				StrokeWidth = 1.5f
			};

			// StrokeTool and LineTool receive the same CurrentPaint object, so changes made
			// through its properties reach both; assigning a new Paint to CurrentPaint later does
			// not reach them.
			DrawTools = new List<IDrawTool>
			{
				new StrokeTool(CurrentPaint),
				new LineTool(CurrentPaint),
				new StickerTool()
			};
			CurrentTool = DrawTools[0];
		}

		public void Undo()
		{
			// The tool gets the first chance: a LineTool with points in progress removes them
			// itself and returns true, so the command stack is left alone until the tool has
			// nothing to undo.
			if (!CurrentTool.Undo() && CanUndo)
			{
				var command = undoStack.Pop();
				command.Undo(drawing);
				redoStack.Push(command);
			}
		}

		public void Redo()
		{
			// Stacked commands are redone first; the tool replays its own undone input only when
			// the redo stack is empty.
			if (CanRedo)
			{
				var command = redoStack.Pop();
				command.Redo(drawing);
				undoStack.Push(command);
			}
			else
			{
				CurrentTool.Redo();
			}
		}

		/// <summary>
		/// Applies the command at once, records it for undo, and drops the redo history, because
		/// those commands were undone from an earlier state.
		/// </summary>
		public void DoCommand(IDrawCommand command)
		{
			command.Redo(drawing);
			undoStack.Push(command);
			redoStack.Clear();
		}

		public void Draw(ICanvas canvas,IDrawTool tool = null)
		{
			if (tool != null)
			{
				drawing.Draw(canvas, tool);
			}
			else
			{
				drawing.Draw(canvas);
			}
		}

		public void Save(string path)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "no");
			XmlComment xmlComment = xmlDoc.CreateComment("Created with Alice ©Northwind Studio");
			// The root is created here but appended only after the layers are written into it, so
			// the declaration and the comment come before it in document order.
			XmlElement root = xmlDoc.CreateElement("svg", "http://www.w3.org/2000/svg");
            root.SetAttribute("dc", "xmlns", "http://purl.org/dc/elements/1.1/");
            root.SetAttribute("cc", "xmlns", "http://creativecommons.org/ns#");
            root.SetAttribute("rdf", "xmlns", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            root.SetAttribute("svg", "xmlns", "http://www.w3.org/2000/svg");
            root.SetAttribute("xlink", "xmlns", "http://www.w3.org/1999/xlink");
            root.SetAttribute("id", "svg8");
            root.SetAttribute("version", "1.1");
            // Uses a fixed A4 portrait page in millimetres, 210 by 297, with the viewBox in the
            // same units.
            root.SetAttribute("viewBox", "0 0 210 297");
            root.SetAttribute("height", "297mm");
            root.SetAttribute("width", "210mm");
            xmlDoc.AppendChild(xmlDeclaration);
			xmlDoc.AppendChild(xmlComment);

			// Each layer is written as a child of root, and Normalize is passed down to the layer
			// and element savers.
			drawing.Save(xmlDoc, root, Normalize);


			xmlDoc.AppendChild(root);


			xmlDoc.Save(path);
		}

        public void Load(string path)
        {
            // Loading replaces the drawing and clears both histories, since the stored commands
            // were applied to the previous drawing.
            drawing = new Drawing();
            undoStack.Clear();
            redoStack.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            // Only the first top-level node named svg is read; a file without one leaves a drawing
            // with no layers.
            foreach (XmlNode node in xmlDoc.ChildNodes)
            {
                if (node.Name == "svg")
                {
                    drawing.Load(node, Normalize);
                    break;
                }
            }
        }

		public ILayer NewLayer(bool setAsCurrent = true)
		{
			var layer = new Layer { Name = drawing.GetAvailableName(), Visible = true };
			// The layer is built here with a fresh name, so the same instance is both passed to
			// the AddLayer command and returned to the caller.
			DoCommand(new AddLayer(GetLayerHeads().Count - 1, layer, setAsCurrent));
			return layer;
		}

		/// <summary>
		/// An unknown name records no command.
		/// </summary>
		public void RemoveLayer(string layer)
		{
			var lyr = drawing.FindLayer(layer);
			if (lyr != null)
			{
				DoCommand(new RemoveLayer(lyr));
			}
		}


		public void MoveLayer(int index, bool up)
		{
			// Up means toward the front of the list: for index 3, up targets 2 and down targets 4.
			DoCommand(new MoveLayer(index, up ? index - 1 : index + 1));
		}

		public void SetActiveLayer(string layer)
		{
			DoCommand(new SetActiveLayer(ActiveLayerIndex, layer));
		}

		public void RenameLayer(string oldname, string newname)
		{
            // Blank names and names used by any layer are rejected before a command is created, so
            // a failed rename leaves no history entry.
            if (string.IsNullOrWhiteSpace(newname))
            {
                throw new LayerNameNotAvailable("");
            }
			if (!drawing.IsLayerNameAvailable(newname))
			{
				throw new LayerNameNotAvailable(newname);
			}
			DoCommand(new RenameLayer(oldname, newname));
		}

		public void ToggleLayerVisibility(string layer)
		{
			DoCommand(new ToggleLayerVisibility(layer));
		}

		/// <summary>
		/// Copies the scale into every tool in DrawTools, so the tools measure with the same value
		/// that Save and Load pass to the drawing.
		/// </summary>
		public void SetNorm(float norm)
		{
			Normalize = norm;
			foreach (var tool in DrawTools)
			{
				tool.Normalize = norm;
			}
		}

		public void SetUnit(string type, float value)
		{
			UnitType = type;
			UnitValue = value;
			foreach (var tool in DrawTools)
			{
				tool.UnitType = type;
				tool.UnitValue = value;
			}
			// Existing labels are relabelled only when a layer named unit exists and is a
			// UnitLayer, which is how LineTool creates it.
			if (drawing.FindLayer("unit") is UnitLayer unitLayer)
			{
				unitLayer.SetUnit(type, value);
			}
		}

		public List<ILayerHead> GetLayerHeads()
		{
			return drawing.GetLayerHeads();
		}

		/// <summary>
		/// The newest command comes first, because enumerating a Stack yields the most recently
		/// pushed item first.
		/// </summary>
		public IEnumerable<string> GetCommandList()
		{
			return undoStack.Select(x => x.Text);
		}
	}
}
