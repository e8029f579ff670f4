/*
 * Builds application folder and file paths under a root directory. Paths are split by the current
 * office's short name and, for user data, by the employee number. The paths depend on static
 * state: call SetRoot first and SetUser after it, because SetRoot clears the cached name and
 * number. Directory getters create the folder when needed, and file getters create an empty file,
 * so the returned paths exist.
 */
using System.IO;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Employee;
using System;

namespace LORVAREL.Core.Util
{

    /// <summary>
    /// Request System Relevant Directories.
    /// </summary>
    public static class StorageManager
    {
        private static string root;
        private static Standort office;
        private static IMitarbeiterEinfach user;

        /// <summary>
        /// Cached string forms used as path segments. They stay null until SetUser runs.
        /// </summary>
        private static string officeShort;
        private static string userNumber;

        public static void SetRoot(string root)
        {
            StorageManager.root = root;
            officeShort = null;
            userNumber = null;
        }

        public static void SetUser(Standort office, IMitarbeiterEinfach user)
        {
            StorageManager.office = office;
            StorageManager.user = user;
            // A missing office, short name, user or number falls back to the segment "default".
            officeShort = office?.Standortkürzel?.AlsString() ?? "default";
            userNumber = user?.Mitarbeiternummer?.ToString() ?? "default";
        }

        public static DirectoryInfo GetDirectory(StorageDirectory dir)
        {
            if(root == null) throw new NullReferenceException("Root is null");
            // Office is checked for every folder, so after SetUser with a null office each
            // directory request throws.
            if(office == null)  throw new NullReferenceException("Office is null");

            // All folders lie under root/<officeShort>; for example, Temp becomes
            // root/<officeShort>/temp. UserData also requires a user and adds user/<userNumber>.
            string path = dir switch
            {
                StorageDirectory.Temp => Path.Combine(root,officeShort,"temp"),
                StorageDirectory.OfficeRoot => Path.Combine(root,officeShort),
                StorageDirectory.UserData => user == null ? throw new Exception("User is null") : Path.Combine(root, officeShort, "user", userNumber),
                StorageDirectory.AbsenceRoot => Path.Combine(root,officeShort,"absence"),
                StorageDirectory.AssignmentRoot => Path.Combine(root,officeShort,"assignment"),
                StorageDirectory.Backup => Path.Combine(root, officeShort, "backup"),
                StorageDirectory.BlankAssignment => Path.Combine(root, officeShort, "blank_assignment"),
                StorageDirectory.Blueprint => Path.Combine(root, officeShort, "blueprint"),
                StorageDirectory.Claire => Path.Combine(root, officeShort, "claire"),
                StorageDirectory.Newsfeed => Path.Combine(root, officeShort, "news"),
                StorageDirectory.Receipt => Path.Combine(root, officeShort, "receipt"),
                _ => throw new NotImplementedException($"Can't get dir {dir}")
            };


            // CreateDirectory also creates missing parent folders and returns an already existing
            // folder unchanged.
            return Directory.CreateDirectory(path);
        }

        public static FileInfo GetFile(StorageFile file)
        {
            if(root == null) throw new Exception("Root is null");

            // AppSettings lies directly in root and needs no office. Office and user settings go
            // through GetDirectory and therefore need SetUser.
            string path = file switch
            {
                StorageFile.AppSettings => Path.Combine(root, "settings.json"),
                StorageFile.OfficeSettings => Path.Combine(GetDirectory(StorageDirectory.OfficeRoot).FullName, "settings.json"),
                StorageFile.UserSettings => Path.Combine(GetDirectory(StorageDirectory.UserData).FullName, "settings.json"),
                _ => throw new NotImplementedException($"Can't get file {file}")
            };

            // Creates an empty file if none exists and closes the handle immediately.
            if(!File.Exists(path))File.Create(path).Close();

            return new FileInfo(path);
        }

        public static string TempFile(string ext = ".tmp")
        {
            var temp = GetDirectory(StorageDirectory.Temp);

            // ext is appended as given, so it must include its own dot. The GUID name keeps files
            // apart, and the empty file exists on return.
            string path = Path.Combine(temp.FullName,Guid.NewGuid().ToString() + ext);

            File.Create(path).Close();

            return path;
        }

        public static DirectoryInfo GetAbsenceDir(int absenceID)
        {
            var root = GetDirectory(StorageDirectory.AbsenceRoot);

            var path = Path.Combine(root.FullName,absenceID.ToString());

            return Directory.CreateDirectory(path);
        }

        public static DirectoryInfo GetAssignmentDir(int assignmentID)
        {
            var root = GetDirectory(StorageDirectory.AssignmentRoot);

            var path = Path.Combine(root.FullName, assignmentID.ToString());

            return Directory.CreateDirectory(path);
        }

        public static DirectoryInfo GetReimbursementDir(string documentID)
        {
            // Reimbursement folders sit inside the current user's data folder, named after
            // documentID as given.
            var root = GetDirectory(StorageDirectory.UserData);

            var path = Path.Combine(root.FullName , documentID);

            return Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the files, then the subfolders with their content.
        /// </summary>
        public static void ClearTemp()
        {
            var tempDir = GetDirectory(StorageDirectory.Temp);

            // An exception from any Delete call ends the method and leaves the remaining entries
            // in place.
            foreach (var file in tempDir.GetFiles())
            {
                file.Delete();
            }

            foreach (var dir in tempDir.GetDirectories())
            {
                dir.Delete(true);
            }
        }

    }
}
