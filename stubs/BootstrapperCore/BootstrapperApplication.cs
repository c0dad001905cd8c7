// Stand-in for WiX v3's BootstrapperApplication (BootstrapperCore.dll), the base class of a bootstrapper
// application. The host hands it the engine and the command and calls Run; the engine raises the
// callbacks through the internal Raise methods.
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
	public abstract class BootstrapperApplication
	{
		public Engine Engine { get; internal set; }

		public Command Command { get; internal set; }

		/// <summary>Runs the application; it ends the bundle with Engine.Quit.</summary>
		protected abstract void Run();

		protected virtual void OnDetectBegin(DetectBeginEventArgs args)
		{
		}

		protected virtual void OnDetectComplete(DetectCompleteEventArgs args)
		{
		}

		protected virtual void OnPlanPackageBegin(PlanPackageBeginEventArgs args)
		{
		}

		protected virtual void OnPlanComplete(PlanCompleteEventArgs args)
		{
		}

		protected virtual void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs args)
		{
		}

		protected virtual void OnExecuteProgress(ExecuteProgressEventArgs args)
		{
		}

		protected virtual void OnApplyComplete(ApplyCompleteEventArgs args)
		{
		}

		internal void RaiseRun() => Run();
		internal void Raise(DetectBeginEventArgs args) => OnDetectBegin(args);
		internal void Raise(DetectCompleteEventArgs args) => OnDetectComplete(args);
		internal void Raise(PlanPackageBeginEventArgs args) => OnPlanPackageBegin(args);
		internal void Raise(PlanCompleteEventArgs args) => OnPlanComplete(args);
		internal void Raise(ExecuteMsiMessageEventArgs args) => OnExecuteMsiMessage(args);
		internal void Raise(ExecuteProgressEventArgs args) => OnExecuteProgress(args);
		internal void Raise(ApplyCompleteEventArgs args) => OnApplyComplete(args);
	}
}
