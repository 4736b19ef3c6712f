// Missing from the shipped part: the status provider UploadService hands the plug-in, which reports nowhere.
using PriraTor.Interfaces;

namespace PriraTor.PluginHost;

internal sealed class NullStatusProvider : IStatusProvider
{
	public int ProgessIncrements { get; set; }

	public int ProgressPosition { get; set; }

	public string StatusMessage { get; private set; } = string.Empty;

	public void IncrementStatus(string status_message)
	{
		StatusMessage = status_message;
	}

	public void SetStatus(string status_message, int progress_position)
	{
		StatusMessage = status_message;
		ProgressPosition = progress_position;
	}
}
