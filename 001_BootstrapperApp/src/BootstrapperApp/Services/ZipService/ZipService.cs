/*
 * Writes the given files into a new zip archive at pathToZip. Any existing file at that path is
 * deleted first, and each entry is named by file name alone, so folder paths are dropped.
 */
using System.IO.Compression;

namespace BootstrapperApp.Services.ZipService
{
    internal class ZipService : IZipService
    {
        public void ZipFiles(string[] filesList, string pathToZip)
        {
            RemoveIfFileExists(pathToZip);
            using ZipArchive zipFile = ZipFile.Open(pathToZip, ZipArchiveMode.Create);
            foreach (var file in filesList)
            {
                zipFile.CreateEntryFromFile(file, Path.GetFileName(file));
            }
        }

        private void RemoveIfFileExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
