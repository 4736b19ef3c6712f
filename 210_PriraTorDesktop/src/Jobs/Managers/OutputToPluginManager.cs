/*
 * Sends a document to a plugin by first generating its output file and then handing that file
 * over. Execute builds output options from the job and renders through
 * JobOutputCore.GenerateOutputs. It then passes the generated file to OutputToPlugin, which
 * creates a plugin context and calls PluginsUtil.OutputToPlugin. Only when both steps succeed does
 * it write a document-completed audit event and return a Processed result carrying the plugin's
 * document references and the output file details. A failure or cancellation at either step
 * returns a Failed or UserCancelled result instead, and any exception in Execute becomes a Failed
 * result carrying its message.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Integrations.Plugins;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Documents;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Managers
{
    /// <summary>
    /// The plugin, memory services and logger are fixed at construction, and Execute reads no other
    /// instance state, so separate calls differ only by the context passed in.
    /// </summary>
    internal class OutputToPluginManager : IOutputManager
    {
        private readonly Plugin _plugin;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public OutputToPluginManager(Plugin plugin, IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _plugin = plugin;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            try
            {
                var originalDocument = context.DocumentOutputState.OriginalSourceDocument;
                var sourceIndexFile = context.DocumentOutputState.SourceIndexFile;
                
                // The base folder is the job's default output directory with placeholders resolved
                // for this context. OutputOriginalDocumentOnly narrows output to the original
                // document, and no fallback action is taken for imported files.
                var outputDocumentOptions = new OutputDocumentOptions
                {
                    BaseOutputFolder = context.PlaceholderReplacer.Replace(context.Job.GetDefOutputDirectoryOrDefault(context.AppContext)),
                    OutputType = context.Job.OutputOriginalDocumentOnly ? DocumentOutputTypes.OriginalDocumentOnly : DocumentOutputTypes.All,
                    OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.None
                };

                // Output generation runs first and the plugin only ever receives the resulting
                // OutputFile, so nothing reaches the plugin when generation fails.
                var outputDocumentResult = await JobOutputCore.GenerateOutputs(
                    context.AppContext, context.Job, 
                    context.BatchContext, 
                    context.Document, 
                    originalDocument, sourceIndexFile, 
                    context.PlaceholderReplacer, outputDocumentOptions, 
                    context.ViewedPageIndex, 
                    context.OwnerWindow.Value as IWin32Window, 
                    context.ItemProgressFactory, 
                    context.EventNotifier, 
                    _memoryServices, 
                    _logger);

                // UserCancelled separates a cancelled save from a real error, so the caller can
                // treat the two differently.
                if (!outputDocumentResult.Success)
                {
                    return new OutputManagerResult
                    {
                        Outcome = outputDocumentResult.UserCancelled ? 
                            OutputManagerOutcome.UserCancelled : OutputManagerOutcome.Failed,
                        ErrorMessage = outputDocumentResult.ErrorMessage
                    };
                }

                // Document references are passed on only when the original document came in
                // through an integration; for other source details, or no original document, the
                // null-conditional chain yields null.
                var originalSourceDocumentIntegrationDetails = context.DocumentOutputState.OriginalSourceDocument?.SourceDetails as SourceDetailsIntegration;
                var importDocumentReferences = originalSourceDocumentIntegrationDetails?.DocumentReferences;
                // The plugin step runs synchronously, using the file path produced by generation.
                var pluginResult = OutputToPlugin(context.AppContext, outputDocumentResult.OutputFile, _plugin, context.Job, importDocumentReferences, context.PlaceholderReplacer, context.OwnerWindow as IWin32Window);
                if (!pluginResult.Success)
                {
                    return new OutputManagerResult
                    {
                        Outcome = pluginResult.UserCancelled ? 
                            OutputManagerOutcome.UserCancelled : OutputManagerOutcome.Failed,
                        ErrorMessage = pluginResult.ErrorMessage
                    };
                }
                
                // The audit event is written only after both generation and plugin output succeed,
                // so a cancelled or failed plugin call leaves no completed record.
                JobOutputCore.WriteDocumentCompletedAuditEvent(context.AppContext, context.Job, context.BatchContext.Batch, context.Document, 
                    new DocumentCompletedEventOptions
                    {
                        OutputFilePath = outputDocumentResult.OutputFile,
                        OutputPageCount = (int?) outputDocumentResult.OutputPageCount
                    },
                    context.EventNotifier,
                    _logger);

                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Processed,
                    DocumentReferences = pluginResult.DocumentReferences,
                    OutputFile = new OutputFileInfo
                    {
                        Path = outputDocumentResult.OutputFile,
                        FileSize = outputDocumentResult.OutputFileSize,
                        PageCount = (int?) outputDocumentResult.OutputPageCount
                    }
                };
            }
            catch (Exception exception)
            {
                // Exceptions from generation, plugin setup or auditing become a Failed result with
                // only the message; nothing is logged at this level.
                return new OutputManagerResult {Outcome = OutputManagerOutcome.Failed, ErrorMessage = exception.Message};
            }
        }
        
        /// <summary>
        /// Creates a plugin context, runs the output through PluginsUtil and maps its
        /// PluginActionResult onto a PluginOutputResult. The references object is named after the
        /// plugin's display name and filled during the plugin call; it is returned only on Success.
        /// </summary>
        private PluginOutputResult OutputToPlugin(AppContext app_context, string output_file, Plugin plugin, JobConfiguration job, IIntegrationDocumentReferences import_document_references, PlaceholderReplacer placeholder_replacer, IWin32Window owner_window)
        {
            if (plugin == null) throw new ArgumentNullException(nameof(plugin));

            try
            {
                var pluginDocumentReferences = new IntegrationDocumentReferences(plugin.DisplayName);
                // With no owner window the handle passed is IntPtr.Zero; the plugin's system
                // properties come from the job's plugin settings.
                var pluginContext = app_context.PluginServices.CreateContext(plugin.Id, false, owner_window?.Handle ?? IntPtr.Zero, placeholder_replacer, job.PluginSettings.SystemProperties, "", "");
                var result= PluginsUtil.OutputToPlugin(plugin, pluginContext, output_file, app_context, job, import_document_references, pluginDocumentReferences, out var error, _logger);

                switch (result)
                {
                    case PluginActionResult.Success:
                        return new PluginOutputResult {Success = true, DocumentReferences = pluginDocumentReferences};
                    case PluginActionResult.Cancelled:
                        return new PluginOutputResult {Success = false, UserCancelled = true};
                    case PluginActionResult.Failed:
                    // Any value other than Success or Cancelled, including values not listed here,
                    // is treated as a failure with the error reported by PluginsUtil.
                    default:
                        return new PluginOutputResult {Success = false, ErrorMessage = error};
                }
            }
            catch (Exception exception)
            {
                // Unlike the handler in Execute, this one logs the full exception before turning
                // it into a failed result.
                _logger.LogError(exception, exception.ToString());
                return new PluginOutputResult {Success = false, ErrorMessage = exception.Message};
            }
        }
        
    }

    /// <summary>
    /// Carries the plugin step's outcome back to Execute: Success false with UserCancelled true
    /// means cancellation, otherwise ErrorMessage explains the failure.
    /// </summary>
    internal class PluginOutputResult
    {
        public bool Success { get; set; }
        public IIntegrationDocumentReferences DocumentReferences { get; set; }
        public bool UserCancelled { get; set; }
        public string ErrorMessage { get; set; }
    }
}
