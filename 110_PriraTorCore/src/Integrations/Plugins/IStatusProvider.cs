// Interface the code implements and calls; written from its implementors (PluginItemProgress.cs).
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Interfaces;

namespace PriraTor.Core.Integrations.Plugins;

public interface IStatusProvider
{
    int ProgessIncrements { get; set; }
    int ProgressPosition { get; set; }
    string StatusMessage { get; }
    void IncrementStatus(string status_message);
    void SetStatus(string status_message, int progress_position);
}
