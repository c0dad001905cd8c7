namespace BootstrapperApp.Handlers.FileHandler
{
    public static class FileHandler
    {
        /// <summary>
        /// The RTF text of the file as it is, markup included, for a rich text view to load.
        /// </summary>
        public static string ReadRtfFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
