/*
 * Bundles everything an output target needs to output one document: application services, the
 * event notifier, a cancellation token, the job, the viewed page index, the output file number,
 * the per-document output state, the placeholder replacer, the owner window and the progress
 * factory. JobConfiguration and BatchContext are read through Job on every access. Document is
 * looked up by DocumentGuid in the batch each time it is read.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Jobs.Output.Processing;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Jobs.Output
{
    internal sealed class OutputDocumentExecutionContext : IOutputDocumentExecutionContext
    {
        public required Core.Common.AppContext AppContext { get; init; }

        public required IEventNotifier EventNotifier { get; init; }

        public required CancellationToken CancellationToken { get; init; }

        public JobConfiguration JobConfiguration => Job.JobConfiguration;

        public required Job Job { get; init; }

        public required int ViewedPageIndex { get; init; }

        public required int OutputFileNumber { get; init; }

        public BatchContext BatchContext => Job.BatchContext;

        public required Guid DocumentGuid { get; init; }

        /// <summary>
        /// First throws InvalidOperationException when no batch document has this DocumentGuid, and
        /// the linear search runs again on every read.
        /// </summary>
        public BatchDocument Document => Job.BatchContext.Batch.Documents.First(d => d.Guid == DocumentGuid);

        public required DocumentOutputState DocumentOutputState { get; init; }

        public required PlaceholderReplacer PlaceholderReplacer { get; init; }

        public required IWrappedWindowReference OwnerWindow { get; init; }

        public required IItemProgressFactory ItemProgressFactory { get; init; }
    }
}
