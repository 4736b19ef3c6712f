using System;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts.Extensions;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Settings;
using PriraTor.Documents;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;

// ReSharper disable once InconsistentNaming

#nullable disable

namespace PriraTor.Desktop.Jobs.Output
{
    /// <summary>
    /// Output the document to a plugin for further processing and then output it to the integration server.
    /// </summary>
    internal class OutputToPluginTarget : IOutputTarget
    {
        private readonly Plugin _plugin;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="plugin">The plugin object.</param>
        /// <param name="memory_services">Memory services.</param>
        /// <param name="logger">The logger.</param>
        public OutputToPluginTarget(Plugin plugin, IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _plugin = plugin;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            try
            {
                var job_config = context.JobConfiguration;
                var result = await JobOutput.GenerateOutputs(
                    context.AppContext,
                    job_config,
                    context.BatchContext,
                    context.Document,
                    context.DocumentOutputState.OriginalSourceDocument,
                    context.DocumentOutputState.SourceIndexFile,
                    context.PlaceholderReplacer,
                    new OutputDocumentOptions
                    {
                        BaseOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(job_config.DefOutputDirectory)),
                        OutputType = job_config.OutputOriginalDocumentOnly ? DocumentOutputTypes.OriginalDocumentOnly : DocumentOutputTypes.StandardOutputs,
                        // Do not default to using imported files; the value has already been decided
                        OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType,
                    },
                    context.ViewedPageIndex,
                    context.OwnerWindow.Value as System.Windows.Forms.IWin32Window,
                    context.ItemProgressFactory,
                    context.EventNotifier,
                    _memoryServices,
                    _logger);

                // A cancelled generation becomes Abort rather than Error, so the caller can stop
                // without reporting a failure.
                if (!result.Success)
                {
                    return new OutputManagerResult
                    {
                        Outcome = result.UserCancelled ? OutputManagerOutcome.Abort : OutputManagerOutcome.Error,
                        ErrorMessage = result.ErrorMessage
                    };
                }

                // Only documents imported through an integration carry references; any other
                // source leaves this null.
                var import_document_references = (context.DocumentOutputState.OriginalSourceDocument?.SourceDetails as SourceDetailsIntegration)?.DocumentReferences;
                var plugin_result = OutputToPlugin(
                    context.AppContext,
                    result.OutputFile ?? string.Empty,
                    _plugin,
                    context.JobConfiguration,
                    import_document_references,
                    context.PlaceholderReplacer,
                    context.OwnerWindow.Value as System.Windows.Forms.IWin32Window);

                // The plugin step runs only after the output file exists; a failure here still
                // leaves the generated file on disk.
                if (!plugin_result.Success)
                {
                    return new OutputManagerResult
                    {
                        Outcome = plugin_result.UserCancelled ? OutputManagerOutcome.Abort : OutputManagerOutcome.Error,
                        ErrorMessage = plugin_result.ErrorMessage
                    };
                }

                // Write audit event
                JobOutput.WriteDocumentCompletedAuditEvent(
                    context.AppContext,
                    context.JobConfiguration,
                    context.BatchContext.Batch,
                    context.Document,
                    new DocumentCompletedEventOptions
                    {
                        OutputFilePath = result.OutputFile ?? string.Empty,
                        OutputPageCount = result.OutputPageCount,
                    },
                    context.EventNotifier,
                    _logger);

                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Complete,
                    DocumentReferences = plugin_result.DocumentReferences,
                    OutputFile = new OutputFileInfo
                    {
                        Path = result.OutputFile ?? string.Empty,
                        FileSize = result.OutputFileSize,
                        PageCount = result.OutputPageCount
                    }
                };
            }
            catch (Exception ex)
            {
                // Exceptions are turned into an Error result so one failing document does not tear
                // down the job loop.
                _logger.LogError("{ex}", ex);
                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Error,
                    ErrorMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Output the specified file to the specified plugin.
        /// </summary>
        /// <returns>An <see cref="PluginOutputResult"/> object that describes the result.</returns>
        private PluginOutputResult OutputToPlugin(
            PriraTor.Core.Common.AppContext app_context,
            string output_file,
            Plugin plugin,
            JobConfiguration job,
            IIntegrationDocumentReferences import_document_references,
            PlaceholderReplacer placeholder_replacer,
            System.Windows.Forms.IWin32Window owner_window)
        {
            // Checked before the try block, so a null plugin throws rather than becoming an error
            // result.
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }

            try
            {
                var document_references = new IntegrationDocumentReferences(plugin.DisplayName);
                // With no owner window a zero handle is passed to the plugin context.
                var context = app_context.PluginServices.CreateContext(plugin.Id, false, owner_window?.Handle ?? IntPtr.Zero, placeholder_replacer, job.PluginSettings.SystemProperties);
                var r = PluginsUtil.OutputToPlugin(plugin, context, output_file, app_context, job, import_document_references, document_references, out var error_message, _logger);
                switch (r)
                {
                    case PluginActionResult.Success:
                        return new PluginOutputResult
                        {
                            Success = true,
                            DocumentReferences = document_references
                        };
                    case PluginActionResult.Cancelled:
                        return new PluginOutputResult
                        {
                            Success = false,
                            UserCancelled = true
                        };
                    // Any result other than Success or Cancelled is reported as an error with the
                    // plugin's message.
                    default:
                        return new PluginOutputResult
                        {
                            Success = false,
                            ErrorMessage = error_message
                        };
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new PluginOutputResult
                {
                    Success = false,
                    ErrorMessage = ex.Message
                };
            }
        }
    }

    /// <summary>
    /// Result of outputting a document to a plugin.
    /// </summary>
    internal class PluginOutputResult
    {
        /// <summary>
        /// If true, the operation was successful and the result of <see cref="DocumentReferences"/> will not be <c>null</c>.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// If <see cref="Success"/> is true, this details the document references; otherwise it will be <c>null</c>.
        /// </summary>
        public IIntegrationDocumentReferences DocumentReferences { get; set; }

        /// <summary>
        /// If true, the user cancelled this operation; the result of <see cref="Success"/> will be <c>false</c>.
        /// </summary>
        public bool UserCancelled { get; set; }

        /// <summary>
        /// An optional message that may be attached to this result; if the result of <see cref="Success"/> it will be an error message,
        /// otherwise if the result of <see cref="UserCancelled"/> it will be the reason for user cancellation.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }
}
