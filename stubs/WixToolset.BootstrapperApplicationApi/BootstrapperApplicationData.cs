// Stand-in for the bundle data of WiX v5's managed bootstrapper API: reads BootstrapperApplicationData.xml, the
// file the host writes beside the bootstrapper application, in the plain form described at the top of that file.
using System.Xml.Linq;

namespace WixToolset.BootstrapperApplicationApi;

public interface IPackageInfo
{
    string Id { get; }
    string DisplayName { get; }
    bool PrereqPackage { get; }
}

public interface IBundleInfo
{
    string Name { get; }
    IDictionary<string, IPackageInfo> Packages { get; }
}

public interface IBootstrapperApplicationData
{
    IBundleInfo Bundle { get; }
}

public class BootstrapperApplicationData : IBootstrapperApplicationData
{
    public const string DefaultFileName = "BootstrapperApplicationData.xml";

    public BootstrapperApplicationData() : this(Path.Combine(AppContext.BaseDirectory, DefaultFileName)) { }

    public BootstrapperApplicationData(string path)
    {
        var root = XDocument.Load(path).Root!;
        var bundle = root.Element("WixBundleProperties")!;
        Version = (string?)bundle.Attribute("Version") ?? "0.0.0.0";
        // Kept in the file's order, which is the bundle's chain order.
        var packages = root.Elements("WixPackageProperties")
            .Select(p => new PackageInfo((string)p.Attribute("Package")!, (string?)p.Attribute("DisplayName") ?? string.Empty,
                                         (string?)p.Attribute("PrereqPackage") == "yes"))
            .ToList();
        PackageOrder = packages.Select(p => p.Id).ToList();
        Bundle = new BundleInfo((string?)bundle.Attribute("DisplayName") ?? string.Empty,
                                packages.ToDictionary(p => p.Id, p => (IPackageInfo)p));
        Variables = root.Elements("Variable").ToDictionary(v => (string)v.Attribute("Id")!, v => (string?)v.Attribute("Value") ?? string.Empty);
    }

    public IBundleInfo Bundle { get; }

    // Read by the stand-in engine only: the bundle's version, its declared variables and its chain.
    internal string Version { get; }
    internal Dictionary<string, string> Variables { get; }
    internal List<string> PackageOrder { get; }

    private sealed record PackageInfo(string Id, string DisplayName, bool PrereqPackage) : IPackageInfo;

    private sealed record BundleInfo(string Name, IDictionary<string, IPackageInfo> Packages) : IBundleInfo;
}
