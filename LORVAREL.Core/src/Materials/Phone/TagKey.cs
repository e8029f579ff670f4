using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Phone
{
    /// <summary>
    /// Liste eines möglichen Tags
    /// </summary>
    public class TagKey
    {
        /// <summary>
        /// Interner Schlüssel
        /// </summary>
        public string KeyCode { get; set; }
        /// <summary>
        /// Anzeigename / externer Schlüssel
        /// </summary>
        public string KeyName { get; set; }
        /// <summary>
        /// Kategorie
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Typ
        /// </summary>
        public TagType Type { get; set; }
        /// <summary>
        /// Minimaler Wert
        /// </summary>
        public decimal MinValue { get; set; } = -1;
        /// <summary>
        /// Maximaler Wert
        /// </summary>
        public decimal MaxValue { get; set; } = -1;
        /// <summary>
        /// Liste der verfügbaren Strings
        /// </summary>
        public List<string> PredefValues { get; set; }
        /// <summary>
        /// Soll der Tag bearbeitet werden können
        /// </summary>
        public bool IsEditable { get; set; }
        /// <summary>
        /// Soll der Tag für Mitarbeiter einsehbar sein
        /// </summary>
        public bool CanEmployeeSee { get; set; }
        /// <summary>
        /// Ist der Tag exklusiv
        /// </summary>
        public bool IsExclusive { get; set; }
        /// <summary>
        /// Ist tag eindeutig
        /// </summary>
        public bool Unique { get; set; }
        /// <summary>
        /// Tooltip
        /// </summary>
        public string Tooltip { get; set; }
        /// <summary>
        /// Hintergrund
        /// </summary>
        public string Background { get; set; }
        /// <summary>
        /// Vordergrund
        /// </summary>
        public string Foreground { get; set; }
        /// <summary>
        /// Priorität
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="keyCode">Interner Schlüssel</param>
        /// <param name="keyName">Anzeigename / externer Schlüssel</param>
        /// <param name="category">Kategorie</param>
        /// <param name="type">Typ</param>
        /// <param name="minValue">Minimaler Wert</param>
        /// <param name="maxValue">Maximaler Wert</param>
        /// <param name="predefValues">Liste der verfügbaren Strings</param>
        /// <param name="isEditable">Soll der Tag bearbeitet werden können</param>
        /// <param name="canEmployeeSee">Soll der Tag für Mitarbeiter einsehbar sein</param>
        /// <param name="unique">Ist tag eindeutig</param>
        /// <param name="isExclusive">Ist der Tag exklusiv</param>
        /// <param name="tooltip">Tooltip</param>
        /// <param name="background">Hintergrund</param>
        /// <param name="foreground">Vordergrund</param>
        /// <param name="priority">Priorität</param>
        public TagKey(string keyCode,
                      string keyName,
                      string category,
                      TagType type,
                      decimal minValue,
                      decimal maxValue,
                      List<string> predefValues,
                      bool isEditable,
                      bool canEmployeeSee,
                      bool unique,
                      bool isExclusive,
                      string tooltip,
                      string background,
                      string foreground,
                      int priority)
        {
            // Plain assignment with no checks: MinValue and MaxValue keep whatever is passed, so
            // the -1 property defaults apply only when the properties are set directly.
            this.KeyCode = keyCode;
            this.KeyName = keyName;
            this.Category = category;
            this.Type = type;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            // The list is stored as passed, not copied, so later changes by the caller show
            // through this key.
            this.PredefValues = predefValues;
            this.Unique = unique;
            this.IsEditable = isEditable;
            this.CanEmployeeSee = canEmployeeSee;
            this.IsExclusive = isExclusive;
            this.Tooltip = tooltip;
            this.Background = background;
            this.Foreground = foreground;
            this.Priority = priority;
        }

        /// <summary>
        /// Default value used when a tag has no value yet; it follows Type, so a new TagType falls
        /// through to the empty string.
        /// </summary>
        internal string GetDefaultValue() =>
            Type switch
            {
                TagType.Bool => "Nein",
                TagType.String => PredefValues != null && PredefValues.Count > 0 ? PredefValues[0] : "",
                TagType.None => "",
                TagType.Decimal => "0",
                TagType.Int => "0",
                TagType.Geolocation => "0;0",
                _ => "",
            };
    }
}
