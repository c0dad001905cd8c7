/*
 * Finds the current day's log files in a directory and copies them into a new, randomly named
 * folder under the system temp path. It returns the paths of the copies. GetLogFiles builds the
 * search pattern, CopyFilesToTempFolder does the copying, and GetTemporaryDirectory creates the
 * target folder.
 */
namespace BootstrapperApp.Services.LogService
{
    internal class LogService : ILogService
    {
        public List<string> GetLogFiles(string logsDirectory, string filesPrefix)
        {
            var currentDate = DateTime.Now.ToString("yyyyMMdd"); //"20240320"
            // A prefix P gives the pattern P_yyyyMMdd*.log for the local date, so only files whose
            // names carry today's date match.
            var filesToCopy = Directory.GetFiles(logsDirectory, filesPrefix + "_" + currentDate + "*.log");
            var copiedFiles = CopyFilesToTempFolder(filesToCopy!.ToList());
            if (copiedFiles.Count <= 0)
            {
                return new List<string>(0);
            }
            return copiedFiles.ToList();
        }

        private List<string> CopyFilesToTempFolder(List<string> files)
        {
            List<string> copiedFiles = new List<string>();
            try
            {
                var tempFolder = GetTemporaryDirectory();
                foreach (var file in files)
                {
                    var targetPath = Path.Combine(tempFolder, Path.GetFileName(file));
                    File.Copy(file, targetPath, true);
                    copiedFiles.Add(targetPath);
                }
            }
            catch (Exception ex)
            {
                // The exception is printed and rethrown. Files copied before the failure stay in
                // the temp folder.
                Console.WriteLine(ex);
                throw;
            }
            return copiedFiles;
        }

        private string GetTemporaryDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Only a file with the random name causes another try. CreateDirectory accepts a
            // directory that already exists.
            if (File.Exists(path))
            {
                return GetTemporaryDirectory();
            }
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
