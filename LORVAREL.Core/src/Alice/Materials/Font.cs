/*
 * Cloneable text style of size, color, style flags and rotation; Clone gives the copy its own
 * Color instead of sharing it.
 */
namespace LORVAREL.Core.Alice.Materials
{
    public class Font : ICloneable
    {
        public float TextSize { get; set; }
        public Color Color { get; set; } = new Color();
        public FontStyle Style { get; set; }
        public float Rotation { get; set; }

        /// <summary>
        /// As flags the styles combine, so Bold | Italic is 3.
        /// </summary>
        [System.Flags]
        public enum FontStyle
        {
            Bold = 1 << 0,
            Italic = 1 << 1,
            Underlined = 1 << 2
        }
        public Font()
        {
        }

        public object Clone()
        {
            var font = new Font();
            font.TextSize = TextSize;
            font.Color = Color?.Clone() as Color;
            font.Style = Style;
            font.Rotation = Rotation;
            return font;
        }
    }
}
