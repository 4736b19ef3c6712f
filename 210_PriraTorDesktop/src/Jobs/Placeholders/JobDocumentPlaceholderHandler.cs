/*
 * Supplies values for two job-level placeholders by matching the uppercase placeholder text. It
 * gives a scan-settings summary for scanner batches and an enhancement-settings summary for
 * batches not imported from files or folders. It returns null for every other placeholder, or when
 * the batch source rules the value out.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using PriraTor.Documents;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Placeholders;

/// <summary>
/// Handles job-document scoped placeholders that can't be handled by any other placeholder handlers.
/// </summary>
internal class JobDocumentPlaceholderHandler : IPlaceholderHandler
{
    private readonly AppContext _appContext;
    private readonly JobConfiguration _job;
    private readonly BatchDocument _document;
    private readonly BatchSources _batchInitialSource;
    private readonly ILogger _logger;

    public JobDocumentPlaceholderHandler(AppContext app_context, JobConfiguration job, BatchDocument document, BatchSources batch_initial_source,
        ILogger logger)
    {
        // App context, job and document are required and throw ArgumentNullException when null;
        // the batch source and logger are stored as given.
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _job = job ?? throw new ArgumentNullException(nameof(job));
        _document = document ?? throw new ArgumentNullException(nameof(document));
        _batchInitialSource = batch_initial_source;
        _logger = logger;
    }

    /// <summary>
    /// Matching uses only the uppercase argument, so callers must pass the uppercased placeholder
    /// there for a match.
    /// </summary>
    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "JOBSCANSETTINGS":
                {
                    // only applies to scans
                    if (_batchInitialSource == BatchSources.Scanner)
                    {
                        return new ReplaceResult
                        {
                            Value = ScanSourceSummary.Generate(_document.EarliestScanSource()),
                        };
                    }
                    break;
                }
            case "JOBENHANCEMENTSETTINGS":
                {
                    // doesn't apply to file or folder imports
                    if (_batchInitialSource != BatchSources.FileOrFolder)
                    {
                        // The enhancement profile is chosen from the job and batch source; the
                        // job's lossless-compression flag is passed in so the summary text
                        // reflects that setting.
                        var selected_enhance_profile = JobUtil.GetSelectedEnhancementProfile(_job, _batchInitialSource, _logger);
                        var is_selected_enhance_profile_lossless = _job.UseLosslessCompression;
                        return new ReplaceResult
                        {
                            Value = selected_enhance_profile.ToString(_appContext, is_selected_enhance_profile_lossless)
                        };
                    }
                    break;
                }
        }
        return null;
    }
}
