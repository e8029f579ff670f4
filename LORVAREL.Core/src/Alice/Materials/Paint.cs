/*
 * Cloneable stroke settings; copying builds a new Color so clones never share one, and copying a
 * Paint whose Color is null throws.
 */
using System;

namespace LORVAREL.Core.Alice.Materials
{
    public class Paint : ICloneable
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }

        public Paint()
        {
        }

        public Paint(Paint other)
        {
            Color = new Color(other.Color);
            AntiAlias = other.AntiAlias;
            StrokeWidth = other.StrokeWidth;
        }

        public object Clone() => new Paint(this);
    }
}
