/*
 * Output step that writes every document of a batch into one combined file. On the first call for
 * a batch it asks the user for a target path, starting in the last folder used, and stores that
 * path on the batch's extended properties. Later calls for the same batch skip the prompt. Each
 * document is then appended to that file through JobOutputCore. Any exception is logged and
 * returned as an Error result instead of propagating.
 */
using Drarivan.NotateXpress13.Net;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;


namespace PriraTor.Desktop.Jobs.Managers
{
    class CombineToFileOutputManager : IOutputManager
    {
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public CombineToFileOutputManager(
            IMemoryServices memory_services,
            ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        /// <summary>
        /// Static, so the folder chosen for one batch seeds the save prompt of later batches
        /// handled by any instance.
        /// </summary>
        public static string LastSelectedOutputFolder { get; set; }

        public async Task<OutputManagerResult> Execute(
            IOutputDocumentExecutionContext context,
            IProfileUserAction profile_action = null)
        {
            try
            {
                var job = context.Job;
                var extended_properties = context.BatchContext.Batch.ExtendedProperties as BatchExtendedProperties;

                // The path lives on the batch, so it is empty only for the first document of a
                // batch or after a cancelled prompt; every later document goes straight to the
                // append.
                if (string.IsNullOrEmpty(extended_properties.CombinedOutputFilePath))
                {
                    // With no folder remembered yet, the job's default output directory is used
                    // after placeholder expansion.
                    if (string.IsNullOrEmpty(LastSelectedOutputFolder))
                    {
                        var output_path = job.GetDefOutputDirectoryOrDefault(context.AppContext);

                        LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(output_path, null);
                    }

                    // The suggested name is fixed text plus the profile file type in lower case,
                    // e.g. ProfileFileType "PDF" gives "NEW DOCUMENT.pdf".
                    var file_path = "NEW DOCUMENT." + job.ProfileFileType.ToLowerInvariant();

                    var output_file_path = JobOutputCore.ChooseOutputFile(
                        job,
                        "Please enter the filename",
                        LastSelectedOutputFolder,
                        file_path,
                        context.OwnerWindow as System.Windows.Forms.IWin32Window);

                    // An empty path means the user dismissed the prompt; nothing is stored, so the
                    // next document of the batch prompts again.
                    if (string.IsNullOrEmpty(output_file_path))
                    {
                        return new OutputManagerResult
                        {
                            Outcome = OutputManagerOutcome.Cancelled
                        };
                    }

                    _logger.LogInformation($"Combined file path chosen = '{ output_file_path }'");

                    extended_properties.CombinedOutputFilePath = output_file_path;

                    // Keep the folder, not the file, for the next batch's prompt.
                    LastSelectedOutputFolder = Path.GetDirectoryName(output_file_path);
                }

                var document = context.Document;
                var batch_context = context.BatchContext;
                var app_context = context.AppContext;
                var placeholder_replacer = context.PlaceholderReplacer;
                var batch_page_count = batch_context.PageCount;
                var event_notifier = context.EventNotifier;
                var item_progress_factory = context.ItemProgressFactory;

                // Append mode adds this document after whatever earlier documents of the batch
                // already wrote to the file; the helper's result is returned unchanged.
                return await JobOutputCore.AppendOrPrependToTargetFile(
                    job,
                    extended_properties.CombinedOutputFilePath,
                    OutputFileMode.Append,
                    document,
                    batch_context,
                    app_context,
                    placeholder_replacer,
                    item_progress_factory,
                    event_notifier,
                    _memoryServices,
                    _logger);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());

                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Error,
                    ErrorMessage = ex.Message
                };
            }
        }
    }
}
