/*
 * Read-only bundle of what an output step needs for one document: application and job settings,
 * job and batch contexts, the document and its output state, placeholder replacement,
 * cancellation, notifications, progress and the owner window. IOutputManager.Execute receives it.
 */
using System.Threading;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Placeholders;
using PriraTor.Core.Abstractions.Progress;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Jobs.Contexts
{
    public interface IOutputDocumentExecutionContext
    {
        AppContext AppContext { get; }

        IEventNotifier EventNotifier { get; }

        CancellationToken CancellationToken { get; }

        JobConfiguration Job { get; }

        JobContext JobContext { get; }

        int ViewedPageIndex { get; }

        int OutputFileNumber { get; }

        BatchContext BatchContext { get; }

        System.Guid DocumentGuid { get; }

        PriraTor.Core.Documents.BatchDocument Document { get; }

        DocumentOutputState DocumentOutputState { get; }

        PlaceholderReplacer PlaceholderReplacer { get; }

        IWrappedWindowReference OwnerWindow { get; }

        IItemProgressFactory ItemProgressFactory { get; }
    }
}
