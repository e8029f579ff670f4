using System.Diagnostics;

namespace Ticket.WPF.Util
{
    /// <summary>
    /// Files written for the shell to open, copy or print, under App.RootPath/temp; App.CleanTemp
    /// empties that folder at start and exit.
    /// </summary>
    public static class TempFile
    {
        public static string Folder => Path.Combine(App.RootPath, "temp");

        /// <summary>
        /// Writes data as the file name in the temp folder, replacing a file of that name; characters
        /// not allowed in file names become '_'.
        /// </summary>
        public static FileInfo Create(string name, byte[] data)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            Directory.CreateDirectory(Folder);
            FileInfo info = new FileInfo(Path.Combine(Folder, name));
            File.WriteAllBytes(info.FullName, data);
            return info;
        }

        public static void CreateAndOpen(string name, byte[] data)
        {
            Open(Create(name, data).FullName);
        }

        /// <summary>
        /// Opens the file with the program the system has for it.
        /// </summary>
        public static void Open(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// Prints the file with the print command the system has for its type.
        /// </summary>
        public static void Print(FileInfo file)
        {
            Process.Start(new ProcessStartInfo(file.FullName) { UseShellExecute = true, Verb = "print", CreateNoWindow = true });
        }
    }
}
