/*
 * Saves and loads a drawing held in DrawHolder, recording each save as a NoteData row in the
 * supplied database.
 */
using LORVAREL.Core.Alice.Organizer;
using LORVAREL.Core.Materials.Note;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using System.IO;
using System.Threading.Tasks;

namespace LORVAREL.Core.Model
{
    public class NotesModel
    {
        private readonly IDatabase db;

        public DrawHolder DrawHolder { get;  } = new DrawHolder(); 

        public NotesModel(IDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// The drawing is written to "&lt;id&gt;.svg" in the Blueprint directory before the row is
        /// saved; the row is named with the current short date and returned.
        /// </summary>
        public async Task<NoteData> Save(Standort office, Materials.Employee.IMitarbeiterEinfach user, string id, string screenshotPath)
        {
            var table = new NoteData()
            {
                Office = office.Standortnummer,
                Employee = user.Mitarbeiternummer.ToInt(),

                Name = System.DateTime.Now.ToShortDateString(),
                ScreenshotPath = screenshotPath,
                Path = Path.Combine(StorageManager.GetDirectory(StorageDirectory.Blueprint).FullName, id + ".svg")
            };

            DrawHolder.Save(table.Path);

            await db.Save(table);

            return table;
        }

        /// <summary>
        /// Accepts a path such as NoteData.Path returned by Save.
        /// </summary>
        public void Load(string path)
        {
            DrawHolder.Load(path);
        }
    }
}
