namespace Bootstrapper.UI
{
	/// <summary>
	/// A view that shows the engine's progress: the overall percentage and the current message.
	/// </summary>
	public interface IProgressView
	{
		void UpdateProgress(int overallPercentage);

		void UpdateMessage(string message);
	}
}
