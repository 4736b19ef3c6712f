/*
 * The shared state a KFI profiling state reads while it handles a document: the job, the document
 * and its output state, the available KFI names, the view manager, the owner window and a
 * cancellation token. IKfiProfileState methods receive this context, and SetState lets them switch
 * it to another state.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Kfis.States;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Kfis.Documents.Models;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System;

namespace PriraTor.Desktop.Jobs.Kfis
{
  internal interface IProfileContext
  {
    bool AllowChangeOfKfi { get; }

    PriraTor.Core.Common.AppContext AppContext { get; }

    IEventNotifier EventNotifier { get; }

    IReadOnlyList<string> AvailableKfiNames { get; }

    BatchPropertiesForKfi BatchPropertiesForKfi { get; }

    CancellationToken CancellationToken { get; }

    Guid DocumentGuid { get; }

    BatchDocument Document { get; }

    int OutputTargetCount { get; }

    DocumentOutputState DocumentOutputState { get; }

    Job Job { get; }

    IJobProfileViewManager ProfileViewManager { get; }

    IWin32Window OwnerWindow { get; }

    void SetState(IKfiProfileState state);
  }
}
