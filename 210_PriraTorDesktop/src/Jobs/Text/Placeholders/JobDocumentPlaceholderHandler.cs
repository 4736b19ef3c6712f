/*
 * Supplies values for two job-level placeholders for one batch document. JOBSCANSETTINGS gives a
 * summary of the document's earliest scan source, and only when the batch started from a scanner.
 * JOBENHANCEMENTSETTINGS gives the job's selected enhancement profile as text, unless the batch
 * started by importing images. Any other placeholder, or either of these when its source condition
 * fails, yields null, meaning this handler supplies no value.
 */
using System;
using PriraTor.Placeholders;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Text.Placeholders
{
    internal class JobDocumentPlaceholderHandler : IPlaceholderHandler
    {
        public JobDocumentPlaceholderHandler(
            AppContext app_context,
            JobConfiguration job,
            BatchDocument document,
            BatchSources batch_initial_source,
            ILogger logger)
        {
            // The app context, job and document must not be null, because the two placeholder
            // branches use them directly; the batch source and logger are not checked.
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _job = job ?? throw new ArgumentNullException(nameof(job));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _batchInitialSource = batch_initial_source;
            _logger = logger;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // The keys are matched against the upper-case text the caller passes in, not the
            // original placeholder text.
            switch (uppercase_placeholder_text)
            {
                case "JOBSCANSETTINGS":
                {
                    if (_batchInitialSource == BatchSources.Scanner)
                        return new ReplaceResult { Value = ScanSourceSummary.Generate(_document.EarliestScanSource()) };

                    // Breaking out of either case falls through to the null result, just as an
                    // unknown placeholder does.
                    break;
                }

                case "JOBENHANCEMENTSETTINGS":
                {
                    if (_batchInitialSource != BatchSources.ImportImages)
                        return new ReplaceResult { Value = JobUtil.GetSelectedEnhancementProfile(_job, _batchInitialSource, _logger).ToString(_appContext, _job.UseLosslessCompression) };

                    break;
                }
            }

            return null;
        }

        private readonly AppContext _appContext;
        private readonly JobConfiguration _job;
        private readonly BatchDocument _document;
        private readonly BatchSources _batchInitialSource;
        private readonly ILogger _logger;
    }
}
