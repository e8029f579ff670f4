/*
 * A single SQLite row for a user's text note: an auto-incremented ID, office and employee numbers,
 * a display name and the file paths of the note and its screenshot.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values.Tax;
using System.Reflection;
using SQLite;

namespace LORVAREL.Core.Materials.Note
{
    /// <summary>
    /// Die Datenstruktur einer einzelnen, textbasierten Notiz, welche der Nutzer sich anlegen kann.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NoteData : IDBObject
    {

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; } // Standort
        public int Employee { get; set; }
        public string Name { get; set; }
        public string ScreenshotPath { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Defaults to Guid.Empty until a value is assigned.
        /// </summary>
        public System.Guid ClaireID { get; set; } = System.Guid.Empty;

        public NoteData() { }
        
    }
}
