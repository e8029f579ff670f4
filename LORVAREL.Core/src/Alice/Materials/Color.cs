using System;

namespace LORVAREL.Core.Alice.Materials
{
    /// <summary>
    /// Colour as four integer channels. Nothing clamps them to 0..255, so a value outside that
    /// range formats to more than two hex digits.
    /// </summary>
    public class Color : ICloneable, IFormattable
    {
        public static Color White() => new Color { A = 255, R = 255, G = 255, B = 255 };
        public static Color Black() => new Color { A = 255, R = 0, G = 0, B = 0 };

        public int A { get; set; }
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }

        /// <summary>
        /// A value between 0 and 1
        /// </summary>
        public float Opacity
        {
            // Maps A from 0..255 to 0..1, for example A = 128 gives about 0.502.
            get { return A / 255.0f; }
            // The cast truncates, so 0.5 gives A = 127, not 128. Values outside 0..1 are not
            // clamped.
            set { A = (int)((value / 1f) * 255); }
        }



        public Color()
        {
            // Defaults to fully opaque so that a new colour is never invisible.
            A = 255; //Alphakanal muss hier da sein, weil sonst eine Farbe erzeugt werden kann, die nicht dargestellt wird (unsichtbar)
        }

        public Color(Color other)
        {
            A = other.A;
            R = other.R;
            G = other.G;
            B = other.B;
        }

        public object Clone() => new Color(this);

        /// <summary>
        /// Always writes AARRGGBB without '#', for example opaque white gives "FFFFFFFF".
        /// </summary>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append(A.ToString("X2"));
            builder.Append(R.ToString("X2"));
            builder.Append(G.ToString("X2"));
            builder.Append(B.ToString("X2"));
            return builder.ToString();
        }

        /// <summary>
        /// Shows the color as string. You can add following sympols to ignore different things:
        /// *# => if added, string will start with a '#'
        /// *A => if added, the alpha channnel wil be shown
        /// </summary>
        /// <param name="format">A string typed like ARGB where A,R,G,B are values and you can add symbols like #,_,etc.</param>
        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format) || format == "G")
                return ToString();

            var builder = new System.Text.StringBuilder();

            if (format.ToUpper().Contains("#"))
                builder.Append("#");

            if (format.ToUpper().Contains("A"))
                builder.Append(A.ToString("X2"));

            builder.Append(R.ToString("X2"));
            builder.Append(G.ToString("X2"));
            builder.Append(B.ToString("X2"));
            return builder.ToString();
        }

        public string ToString(string format, IFormatProvider formatProvider) => ToString(format);

        /// <summary>
        /// Accepts "RRGGBB" or "AARRGGBB", with or without a leading '#'. Alpha stays 255 for six
        /// digits. An empty or null string throws, and so does a string shorter than six digits.
        /// </summary>
        public static Color FromHexString(string value)
        {
            var result = new Color();

            if (value[0] == '#')
                value = value.Substring(1);

            if (value.Length == 8)
            {
                var aValue = value.Substring(0, 2);
                result.A = Convert.ToInt32(aValue, 16);
                value = value.Substring(2);
            }

            result.R = Convert.ToInt32(value.Substring(0, 2), 16);
            result.G = Convert.ToInt32(value.Substring(2, 2), 16);
            result.B = Convert.ToInt32(value.Substring(4, 2), 16);

            return result;
        }
    }
}
