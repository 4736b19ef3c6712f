/*
 * Bundles what a KFI profile state needs while one document is profiled: the job, app
 * configuration, notifier, view manager, available KFI names and owner window. The document itself
 * is not stored; Document finds it on each read by DocumentGuid in the job's current batch.
 * SetState hands a new state to the output target.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Desktop.Jobs.Kfis.States;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Kfis.Documents.Models;

namespace PriraTor.Desktop.Jobs.Kfis;

internal class ProfileContext : IProfileContext
{
    public required OutputToKfiTarget OutputTarget { get; init; }
    public bool AllowChangeOfKfi { get; init; }
    public required PriraTor.Core.Common.AppContext AppContext { get; init; }
    public required IEventNotifier EventNotifier { get; init; }
    public required IReadOnlyList<string> AvailableKfiNames { get; init; }
    public required BatchPropertiesForKfi BatchPropertiesForKfi { get; init;  }
    public CancellationToken CancellationToken { get; init; }
    public Guid DocumentGuid { get; init; }
    public PriraTor.Core.Documents.BatchDocument Document
    {
        get
        {
            // Enumerable.First throws InvalidOperationException when no document in the batch has
            // this Guid; each read searches the batch again.
            return Job.BatchContext.Batch.Documents.First(d => d.Guid == DocumentGuid);
        }
    }
    public int OutputTargetCount { get; init; }
    public required DocumentOutputState DocumentOutputState { get; init; }
    public required Job Job { get; init; }
    public required IJobProfileViewManager ProfileViewManager { get; init; }

    public System.Windows.Forms.IWin32Window OwnerWindow { get; init; }

    public void SetState(IKfiProfileState state)
    {
        OutputTarget.SetState(state);
    }
}
