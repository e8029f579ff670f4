namespace Ticket.WPF.Properties
{
    /// <summary>
    /// The application's resources, under the names the code reads them by.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The editor page of MessageWindow (trumbowyg.html); "??content??" marks where the body goes.
        /// </summary>
        internal static string trumbowyg { get; } = Read("trumbowyg.html");

        private static string Read(string name)
        {
            using Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Ticket.WPF.Properties." + name)!;
            using StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
