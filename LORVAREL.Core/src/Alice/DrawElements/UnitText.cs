/*
 * Text element whose drawn and saved string is RawValue divided by UnitValue with two decimals in
 * the current culture, then UnitType and Content; for example 1500, 1000 and "m" give "1.50 m"
 * followed by the content.
 */
namespace LORVAREL.Core.Alice.DrawElements
{
    internal class UnitText : Text
    {
        public override string Name { get => "UnitText"; }

        public float RawValue { get; set; }
        public string UnitType { get; set; }
        public float UnitValue { get; set; }

        public override string ToString()
        {
            return $"{RawValue / UnitValue:0.00} {UnitType} {Content}";
        }

        public override IDrawElement CopyAndClear()
        {
            // The base call clears the inherited fields and returns their values, which are then
            // moved into a new UnitText.
            Text text = (Text)base.CopyAndClear();
            UnitText copy = new UnitText()
            {
                Content = text.Content,
                Font = text.Font,
                X = text.X,
                Y = text.Y,
                RawValue = RawValue,
                UnitType = UnitType,
                UnitValue = UnitValue
            };

            RawValue = 0;
            UnitType = "";
            UnitValue = 0;

            return copy;
        }
    }
}
