// Stand-in for the callback arguments of WiX v3's managed bootstrapper API (BootstrapperCore.dll).
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	public class DetectBeginEventArgs : EventArgs
	{
		internal DetectBeginEventArgs(bool installed)
		{
			Installed = installed;
		}

		/// <summary>Whether the bundle is installed on this machine.</summary>
		public bool Installed { get; }

		/// <summary>Abort stops detection.</summary>
		public Result Result { get; set; }
	}

	public class DetectCompleteEventArgs : EventArgs
	{
	}

	public class PlanPackageBeginEventArgs : EventArgs
	{
		internal PlanPackageBeginEventArgs(string packageId, RequestState state)
		{
			PackageId = packageId;
			State = state;
		}

		public string PackageId { get; }

		/// <summary>The requested state; the bootstrapper application may change it.</summary>
		public RequestState State { get; set; }
	}

	public class PlanCompleteEventArgs : EventArgs
	{
	}

	public class ExecuteMsiMessageEventArgs : EventArgs
	{
		internal ExecuteMsiMessageEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; }
	}

	public class ExecuteProgressEventArgs : EventArgs
	{
		internal ExecuteProgressEventArgs(int overallPercentage)
		{
			OverallPercentage = overallPercentage;
		}

		/// <summary>Progress of the whole apply, 0 to 100.</summary>
		public int OverallPercentage { get; }
	}

	public class ApplyCompleteEventArgs : EventArgs
	{
		internal ApplyCompleteEventArgs(int status)
		{
			Status = status;
		}

		/// <summary>The HRESULT of the apply: 0 on success, negative when a package failed.</summary>
		public int Status { get; }
	}
}
