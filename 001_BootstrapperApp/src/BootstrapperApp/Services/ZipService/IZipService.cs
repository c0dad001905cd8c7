/*
 * Declares a service that zips the listed files into an archive path.
 */
namespace BootstrapperApp.Services.ZipService
{
    internal interface IZipService
    {
        void ZipFiles(string[] filesList, string pathToZip);
    }
}
