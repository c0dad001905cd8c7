// Stand-in for WiX v3's BootstrapperApplicationAttribute (BootstrapperCore.dll), by which the host finds
// the bootstrapper application class in its assembly.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class BootstrapperApplicationAttribute : Attribute
	{
		public BootstrapperApplicationAttribute(Type bootstrapperApplicationType)
		{
			BootstrapperApplicationType = bootstrapperApplicationType;
		}

		public Type BootstrapperApplicationType { get; }
	}
}
