/*
 * Gathers what one document's output step needs: app services, cancellation, the owning
 * JobContext, page and output numbering, and placeholder, window and progress helpers. Job and
 * BatchContext read through JobContext without a null check, so it must be set before they are
 * used.
 */
using System;
using System.Linq;
using System.Threading;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Placeholders;

namespace PriraTor.Core.Jobs.Contexts
{
    public class OutputDocumentExecutionContext : IOutputDocumentExecutionContext
    {
        public required Common.AppContext AppContext { get; init; }

        public required IEventNotifier EventNotifier { get; init; }

        public CancellationToken CancellationToken { get; set; }

        public JobConfiguration Job => JobContext.Job;

        public JobContext JobContext { get; set; }

        public int ViewedPageIndex { get; set; }

        public int OutputFileNumber { get; set; }

        public BatchContext BatchContext => JobContext.BatchContext;

        public Guid DocumentGuid { get; set; }

        /// <summary>
        /// Looked up afresh on each read by matching DocumentGuid within the current batch; it
        /// yields null if any link in the chain is null or no document has that Guid.
        /// </summary>
        public BatchDocument Document => JobContext?.BatchContext?.Batch?.Documents?.FirstOrDefault(d => d.Guid == DocumentGuid);

        public Models.DocumentOutputState DocumentOutputState { get; set; }

        public PlaceholderReplacer PlaceholderReplacer { get; set; }

        public IWrappedWindowReference OwnerWindow { get; set; }

        public IItemProgressFactory ItemProgressFactory { get; set; }
    }
}
