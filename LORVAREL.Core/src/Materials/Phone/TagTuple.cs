using System;

namespace LORVAREL.Core.Materials.Phone
{
    /// <summary>
    /// Ein Tag mit Wert
    /// </summary>
    public class TagTuple
    {
        /// <summary>
        /// Schlüssel
        /// </summary>
        public TagKey Key { get; set; }
        /// <summary>
        /// Wert
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Besitzt der Tag einen Wert
        /// </summary>
        public bool HasValue => !String.IsNullOrWhiteSpace(this.Value);

        /// <summary>
        /// Konstruktor
        /// </summary>
        public TagTuple() { }

        /// <summary>
        /// Konstruktor mit Schlüssel und Wert
        /// </summary>
        public TagTuple(TagKey key, string value)
        {
            // Key is shared, not copied; Clone relies on this, so all tuples cloned from one tuple
            // point at the same TagKey.
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Klont den Tag ohne Referenzen
        /// </summary>
        public TagTuple Clone() => new TagTuple(this.Key, this.Value);

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString() => (this.Key.Type == TagType.None || String.IsNullOrWhiteSpace(this.Value)) ? this.Key.KeyName : this.Key.KeyName + ": " + this.Value;
    }
}
