/*
 * Everything an output target needs to output one document. It holds the job and its
 * configuration, the batch context and document with its output state, and the viewed page index
 * and output file number. It also carries a placeholder replacer, the owner window, a progress
 * factory, an event notifier and a cancellation token. IOutputTarget.Execute receives it.
 */
using PriraTor.Configuration.Models;
using System;
using PriraTor.Placeholders;
using System.Threading;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Common.Notifications;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Core.Documents;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;

namespace PriraTor.Desktop.Jobs.Output
{
  internal interface IOutputDocumentExecutionContext
  {
    PriraTor.Core.Common.AppContext AppContext { get; }

    IEventNotifier EventNotifier { get; }

    CancellationToken CancellationToken { get; }

    JobConfiguration JobConfiguration { get; }

    Job Job { get; }

    int ViewedPageIndex { get; }

    int OutputFileNumber { get; }

    BatchContext BatchContext { get; }

    Guid DocumentGuid { get; }

    BatchDocument Document { get; }

    DocumentOutputState DocumentOutputState { get; }

    PlaceholderReplacer PlaceholderReplacer { get; }

    IWrappedWindowReference OwnerWindow { get; }

    IItemProgressFactory ItemProgressFactory { get; }
  }
}
