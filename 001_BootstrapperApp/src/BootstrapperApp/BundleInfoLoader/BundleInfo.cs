namespace BootstrapperApp.BundleInfoLoader
{
    /// <summary>
    /// The bundle's packages with the properties the bundle data gives for each.
    /// </summary>
    public class BundleInfo
    {
        public List<BundlePackage> Packages { get; } = new List<BundlePackage>();
    }

    public class BundlePackage
    {
        public string Id { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// In bytes.
        /// </summary>
        public int InstalledSize { get; set; }
    }
}
