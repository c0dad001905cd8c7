/*
 * Builds a BundleInfo from the bundle data XML: each WixPackageProperties element becomes one
 * BundlePackage, and a missing attribute gives an empty string or a size of zero.
 */
using System.Xml.Linq;

namespace BootstrapperApp.BundleInfoLoader
{
    /// <summary>
    /// Reads the package properties (WixPackageProperties) of the bundle data file the host writes beside the
    /// wizard, in the bundle's chain order.
    /// </summary>
    public static class BundleInfoLoader
    {
        private const string BundleDataFileName = "BootstrapperApplicationData.xml";

        public static BundleInfo Load()
        {
            var bundleInfo = new BundleInfo();
            // The file is looked up under AppContext.BaseDirectory, not the current directory; a
            // missing file or malformed XML makes XDocument.Load throw.
            var document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, BundleDataFileName));
            foreach (var package in document.Root!.Elements("WixPackageProperties"))
            {
                // The int? cast parses the attribute, so a non-numeric InstalledSize throws a
                // FormatException rather than falling back to zero.
                bundleInfo.Packages.Add(new BundlePackage
                {
                    Id = (string?)package.Attribute("Package") ?? string.Empty,
                    DisplayName = (string?)package.Attribute("DisplayName") ?? string.Empty,
                    Version = (string?)package.Attribute("Version") ?? string.Empty,
                    Description = (string?)package.Attribute("Description") ?? string.Empty,
                    InstalledSize = (int?)package.Attribute("InstalledSize") ?? 0
                });
            }
            return bundleInfo;
        }
    }
}
