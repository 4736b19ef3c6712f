/*
 * Transforms pages concurrently while still completing and saving them strictly in source order. A
 * single writer loop feeds source pages into a bounded input channel. A Parallel.ForEachAsync
 * worker pool runs the filters and pushes finished page contexts into a bounded output channel.
 * The writer reads them back and parks out-of-order pages in a buffer until their index comes up.
 * PendingCount, touched only by the writer, caps pages enqueued but not yet completed at the batch
 * size, and a failure on either side cancels or completes the other.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf
{
    internal class ParallelPdfDocumentTransformer : PdfDocumentTransformer
    {
        private readonly int _batchSize;

        public ParallelPdfDocumentTransformer(PdfFixedDocument document, IReadOnlyList<IPageFilter> filters,
            PdfOutputOptions options, ILogger logger)
            : base(document, filters, options, logger)
        {
            // The parallelism setting doubles as the in-flight page limit and the capacity of both
            // channels.
            _batchSize = options.MaxDegreeOfParallelism;
        }

        protected override async Task ProcessPagesAsync(IReadOnlyList<SourcePageReference> sourcePages,
            CancellationToken cancellationToken)
        {
            using var cts = new CancellationTokenSource();
            // Workers observe both the caller's token and a local one, so a failure in the writer
            // can stop them.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cancellationToken);
            using var transformContext = new PdfTransformContext(sourcePages, _batchSize);
            _logger.LogInformation("Starting transform pages using {TaskCount} concurrent tasks", _batchSize);
            
            // Not awaited here: the workers must run while the writer below feeds and drains them.
            var transformTask = TransformPagesAsync(transformContext, linkedCts.Token);
            try
            {
                _logger.LogInformation("Starting page output to pdf");
                await WriteOutputPagesAsync(transformContext, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch
            {
                // Stops the workers when writing fails or is cancelled, before waiting for them in
                // the finally block.
                cts.Cancel();
                throw;
            }
            finally
            {
                try
                {
                    // Worker exceptions are swallowed here; a worker failure has already reached
                    // the writer through the output channel completed with that exception.
                    await transformTask.ConfigureAwait(false);
                }
                catch
                {
                    // ignored
                }
            }
        }

        private async Task TransformPagesAsync(PdfTransformContext context, CancellationToken cancellationToken)
        {
            try
            {
                var options = new ParallelOptions
                {
                    CancellationToken = cancellationToken,
                    MaxDegreeOfParallelism = _batchSize
                };
                // Ends when the writer completes the input channel after the last source page has
                // been enqueued.
                await Parallel.ForEachAsync(context.InputChannel.Reader.ReadAllAsync(cancellationToken), options,
                        async (sourcePage, ct) =>
                        {
                            var pageContext = CreatePageContext(sourcePage);
                            await TransformPageAsync(pageContext).ConfigureAwait(false);
                            await context.OutputChannel.Writer.WriteAsync(pageContext, ct).ConfigureAwait(false);
                        })
                    .ConfigureAwait(false);

                // Completing the output tells the writer no more pages will come; when it is
                // completed with an exception, the writer's next read rethrows it.
                context.OutputChannel.Writer.Complete();
            }
            catch (Exception ex)
            {
                context.OutputChannel.Writer.Complete(ex);
                throw;
            }
        }

        private async Task WriteOutputPagesAsync(PdfTransformContext context, CancellationToken cancellationToken)
        {
            // Primes up to batch-size pages before waiting for the first result.
            await FillInputChannelAsync(context, cancellationToken).ConfigureAwait(false);
            try
            {
                for (var pageIndex = 0; pageIndex < context.SourcePages.Count; pageIndex++)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    using var pageContext =
                        await ConsumeUntilPageIndexAsync(context, pageIndex, cancellationToken).ConfigureAwait(false);
                    var sourcePage = context.SourcePages[pageIndex];

                    CompletePage(sourcePage, pageContext);

                    // Forces a collection on index 0, on every multiple of the batch size and on
                    // the last page; with batch size 4 and 10 pages that is indexes 0, 4, 8 and 9.
                    if (pageIndex % _batchSize == 0 || pageIndex == context.SourcePages.Count - 1)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            finally
            {
                // Disposes pages left in the buffer when the loop exits early.
                context.OutputBuffer.ForEach(pageContext => { pageContext.Dispose(); });
            }
        }

        /// <summary>
        /// Returns the context for pageIndex, first from the out-of-order buffer, otherwise by
        /// reading the output channel and buffering every other page read on the way. Each hit
        /// lowers PendingCount and refills the input, which keeps the workers supplied.
        /// </summary>
        private async Task<PageFilterContext> ConsumeUntilPageIndexAsync(PdfTransformContext context, int pageIndex,
            CancellationToken cancellationToken)
        {
            PageFilterContext pageContext;
            foreach (var p in context.OutputBuffer)
            {
                pageContext = p;
                if (pageContext.Index == pageIndex)
                {
                    // The enumeration is abandoned by the return just after, so changing the list
                    // does not disturb it.
                    context.OutputBuffer.Remove(pageContext);
                    context.PendingCount--;
                    await FillInputChannelAsync(context, cancellationToken).ConfigureAwait(false);
                    return pageContext;
                }
            }

            while (await context.OutputChannel.Reader.WaitToReadAsync(cancellationToken).ConfigureAwait(false))
            {
                pageContext = await context.OutputChannel.Reader.ReadAsync(cancellationToken).ConfigureAwait(false);
                if (pageContext.Index == pageIndex)
                {
                    context.PendingCount--;
                    await FillInputChannelAsync(context, cancellationToken)
                        .ConfigureAwait(false);

                    return pageContext;
                }

                context.OutputBuffer.Add(pageContext);
            }

            // Reached when the output channel completes normally without yielding the wanted
            // index.
            throw new System.Exception($"Page index #{pageIndex + 1} was not read from channel");
        }

        private async Task FillInputChannelAsync(PdfTransformContext context, CancellationToken cancellationToken)
        {
            // PendingCount never exceeds the batch size, so writes to either bounded channel
            // cannot wait forever. Example with batch size 3 and 5 pages: pages 1 to 3 are
            // enqueued first, and each completed page lets one more in.
            while (context.PendingCount < _batchSize)
            {
                if (context.TryGetNextSourcePage(out var page))
                {
                    _logger.LogInformation("Enqueuing input page #{index} (PendingCount = {count})", page.Number,
                        context.PendingCount + 1);
                    await context.InputChannel.Writer.WriteAsync(page, cancellationToken).ConfigureAwait(false);
                    context.PendingCount++;
                }
                else
                {
                    // TryComplete, because this branch runs again after every consumed page once
                    // the source is exhausted.
                    context.InputChannel.Writer.TryComplete();
                    return;
                }
            }
        }

        internal sealed class PdfTransformContext : IDisposable
        {
            /// <summary>
            /// Shared cursor into the source pages; only the writer advances it.
            /// </summary>
            private readonly IEnumerator<SourcePageReference> _sourcePageEnumerator;
            private bool _isDisposed;

            public PdfTransformContext(IReadOnlyList<SourcePageReference> sourcePages, int batchSize)
            {
                SourcePages = sourcePages;
                _sourcePageEnumerator = sourcePages.GetEnumerator();

                InputChannel =
                    Channel.CreateBounded<SourcePageReference>(new BoundedChannelOptions(batchSize)
                        { SingleWriter = true });
                OutputChannel = Channel.CreateBounded<PageFilterContext>(new BoundedChannelOptions(batchSize)
                    { SingleReader = true });
                // Out-of-order results; never holds more than the batch size.
                OutputBuffer = new List<PageFilterContext>(batchSize);
            }

            public IReadOnlyList<SourcePageReference> SourcePages { get; }

            public Channel<SourcePageReference> InputChannel { get; }

            public Channel<PageFilterContext> OutputChannel { get; }

            public List<PageFilterContext> OutputBuffer { get; }

            public int PendingCount { get; set; }

            public bool TryGetNextSourcePage([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out SourcePageReference sourcePage)
            {
                if (_sourcePageEnumerator.MoveNext())
                {
                    sourcePage = _sourcePageEnumerator.Current;
                    return true;
                }

                sourcePage = null;
                return false;
            }

            /// <summary>
            /// Disposes every page still buffered or still waiting in the output channel, so
            /// rasters are released when processing stops early.
            /// </summary>
            private void ClearOutput()
            {
                foreach (var o in OutputBuffer)
                    o.Dispose();
                OutputBuffer.Clear();

                while (OutputChannel.Reader.TryRead(out var pageContext))
                {
                    pageContext.Dispose();
                }
            }

            private void Dispose(bool disposing)
            {
                if (!_isDisposed)
                {
                    if (disposing)
                    {
                        ClearOutput();
                        _sourcePageEnumerator.Dispose();
                    }

                    _isDisposed = true;
                }
            }

            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
