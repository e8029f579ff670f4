/*
 * Checks the local storage layout and the persisted settings. SetRoot and SetUser run before any
 * directory lookup, and paths are built as root, office short name, then area and employee number.
 * AppSettings is loaded as a singleton and written to settings.json in the root; the first test
 * clears the singleton by reflection to act as a restart. The second test saves a drawn note
 * through NotesModel into the blueprint folder, with a proxy database that records its calls.
 */
using System.Reflection;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Model;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using Xunit;

namespace LORVAREL.Core.Tests
{
    // StorageManager's root is static, and CloudTests sets it too.
    [Collection("Server")]
    public class SettingsTests
    {
        [Fact]
        public void SettingsAndFilesLiveBelowTheRootAndSurviveARestart()
        {
            // A fresh temporary root keeps this test's files apart from other tests.
            var root = Directory.CreateTempSubdirectory().FullName;
            StorageManager.SetRoot(root);
            var office = new Standort(1, "Essen", Standortkürzel.Parse("ES"), CountryInfo.CountryInfo_de_DE, null, (string)null, null, null, null, "", null, null, null, null, false, false);
            StorageManager.SetUser(office, new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(42), false, "Anna", "Berg"));

            // User data lives under the office short name, then "user", then the employee number
            // 42.
            Assert.Equal(Path.Combine(root, "ES", "user", "42"), StorageManager.GetDirectory(StorageDirectory.UserData).FullName);
            Assert.StartsWith(Path.Combine(root, "ES", "temp"), StorageManager.TempFile(".svg"));
            // After ClearTemp the office's temp folder holds no files.
            StorageManager.ClearTemp();
            Assert.Empty(StorageManager.GetDirectory(StorageDirectory.Temp).GetFiles());

            var settings = AppSettings.Load();
            settings.UserName = "anna";
            settings.Password = "Tulpe-42";
            settings.ShowArrivalTooltip = false;
            settings.OfflineRouteRetrieval = new DateTime(2024, 5, 3, 13, 14, 0);
            // Per-user settings are keyed by user number and name; like the app settings, they
            // persist with no explicit save call.
            new UserSettings(7, "Anna Berg").LastNotification = 80000;

            // A restart of the program: the singleton is gone and the files are read again.
            typeof(AppSettings).GetField("settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Load now reads the files again instead of returning the cached instance.
            var again = AppSettings.Load();
            Assert.NotSame(settings, again);
            Assert.Equal("anna", again.UserName);
            Assert.False(again.ShowArrivalTooltip);
            Assert.Equal(new DateTime(2024, 5, 3, 13, 14, 0), again.OfflineRouteRetrieval);
            Assert.Equal(80000, new UserSettings(7, "Anna Berg").LastNotification);
            Assert.True(File.Exists(Path.Combine(root, "settings.json")));
            // The password is not written to the file.
            Assert.DoesNotContain("Tulpe-42", File.ReadAllText(Path.Combine(root, "settings.json")));
        }

        [Fact]
        public async Task DrawingIsSavedAsNoteInTheBlueprintFolderAndLoadsAgain()
        {
            StorageManager.SetRoot(Directory.CreateTempSubdirectory().FullName);
            var office = new Standort(1, "Essen", Standortkürzel.Parse("ES"), CountryInfo.CountryInfo_de_DE, null, (string)null, null, null, null, "", null, null, null, null, false, false);
            var user = new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(42), false, "Anna", "Berg");
            StorageManager.SetUser(office, user);
            // DispatchProxy builds an IDatabase whose calls go to the recording AssignmentDB from
            // the assignment tests.
            var db = DispatchProxy.Create<IDatabase, AssignmentTests.AssignmentDB>();
            var notes = new NotesModel(db);
            // Touches at (0, 0) and (30, 40) with tool 1 make a stroke, which ToCommand turns into
            // a command applied to the drawing.
            var line = notes.DrawHolder.DrawTools[1];
            line.TouchDown(0, 0); line.TouchUp(0, 0); line.TouchDown(30, 40); line.TouchUp(30, 40);
            notes.DrawHolder.DoCommand(line.ToCommand());

            // The note is saved as n1.svg in the blueprint folder and records the office and
            // employee passed in.
            var note = await notes.Save(office, user, "n1", "shot.png");

            Assert.Equal(Path.Combine(StorageManager.GetDirectory(StorageDirectory.Blueprint).FullName, "n1.svg"), note.Path);
            Assert.Equal((1, 42), (note.Office, note.Employee));
            // The database sees exactly one call, the save of this note.
            Assert.Equal("Save " + note, Assert.Single(((AssignmentTests.AssignmentDB)(object)db).Calls));
            var again = new NotesModel(db);
            again.Load(note.Path);
            var resaved = Path.GetTempFileName();
            again.DrawHolder.Save(resaved);
            // Loading the file and saving it again gives the same text.
            Assert.Equal(File.ReadAllText(note.Path), File.ReadAllText(resaved));
        }
    }
}
