/*
 * Sends a rendered document to a connector. Execute first renders the output through
 * JobOutput.GenerateOutputs, then passes the file, any imported index file and any integration
 * document references to ConnectorsUtil.OutputToConnector. Only after both steps succeed does it
 * write the document-completed audit event. Each failure becomes a UserCancelled or Failed outcome
 * with that step's error message, and a successful result carries the connector's document
 * references with the output file's path, size and page count. The private helper turns connector
 * exceptions into failure results.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Integrations.Connectors;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class OutputToConnectorTarget : IOutputTarget
    {
        private readonly IConnectorAdapter _connector;

        private readonly IMemoryServices _memoryServices;

        private readonly ILogger _logger;

        public OutputToConnectorTarget(IConnectorAdapter connector, IMemoryServices memory_services, ILogger logger)
        {
            _connector = connector;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction? profile_action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var source_index_file = context.DocumentOutputState.SourceIndexFile;

            // The job's DefOutputDirectory goes through
            // JobDefaultValues.ExpandOutputDirectoryOrDefault and then the placeholder replacer;
            // OutputOriginalDocumentOnly switches between OriginalFileOnly and
            // OriginalFileInconsistentType.
            var output_options = new OutputDocumentOptions
            {
                BaseOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(context.JobConfiguration.DefOutputDirectory)),
                OutputType = context.JobConfiguration.OutputOriginalDocumentOnly ? DocumentOutputTypes.OriginalFileOnly : DocumentOutputTypes.OriginalFileInconsistentType,
                OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType
            };

            // OwnerWindow.Value is passed as a WinForms IWin32Window, and if it is not one, the
            // as-cast passes null.
            var render_result = await JobOutput.GenerateOutputs(context.AppContext, context.JobConfiguration, context.BatchContext, context.Document, original_source_document, source_index_file, context.PlaceholderReplacer, output_options, context.ViewedPageIndex, context.OwnerWindow.Value as System.Windows.Forms.IWin32Window, context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);

            // A rendering failure ends the call here, before anything reaches the connector or the
            // audit log.
            if (!render_result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = render_result.UserCancelled ? Core.Jobs.Managers.OutputManagerOutcome.UserCancelled : Core.Jobs.Managers.OutputManagerOutcome.Failed,
                    ErrorMessage = render_result.ErrorMessage
                };
            }

            // References are taken only when the source document's SourceDetails is a
            // SourceDetailsIntegration; a null document or any other details type gives null.
            var import_document_references = (original_source_document?.SourceDetails as Core.Documents.SourceDetailsIntegration)?.DocumentReferences;

            // A null output path is replaced by an empty string, and the connector step gets a new
            // WinForms progress factory bound to the owner window's handle instead of
            // context.ItemProgressFactory.
            var connector_result = OutputToConnector(context.AppContext, render_result.OutputFile ?? string.Empty, source_index_file, context.JobConfiguration, import_document_references, context.PlaceholderReplacer, context.OwnerWindow, new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, context.OwnerWindow.Handle, _logger));

            if (!connector_result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = connector_result.UserCancelled ? Core.Jobs.Managers.OutputManagerOutcome.UserCancelled : Core.Jobs.Managers.OutputManagerOutcome.Failed,
                    ErrorMessage = connector_result.ErrorMessage
                };
            }

            // Reached only after both rendering and connector output have succeeded, so a
            // connector failure leaves no completion audit event.
            JobOutput.WriteDocumentCompletedAuditEvent(context.AppContext, context.JobConfiguration, context.BatchContext.Batch, context.Document, new DocumentCompletedEventOptions
            {
                OutputFilePath = render_result.OutputFile ?? string.Empty,
                OutputPageCount = render_result.OutputPageCount
            }, context.EventNotifier, _logger);

            return new OutputManagerResult
            {
                Outcome = Core.Jobs.Managers.OutputManagerOutcome.Success,
                DocumentReferences = connector_result.DocumentReferences,
                OutputFile = new Core.Jobs.Output.OutputFileInfo
                {
                    Path = render_result.OutputFile ?? string.Empty,
                    FileSize = render_result.OutputFileSize,
                    PageCount = render_result.OutputPageCount
                }
            };
        }

        /// <summary>
        /// Wraps the connector call so every outcome, exceptions included, comes back as a
        /// ConnectorOutputResult.
        /// </summary>
        private ConnectorOutputResult OutputToConnector(Core.Common.AppContext app_context, string output_file, SourceFile? imported_index_file, Configuration.Models.JobConfiguration job, Core.Abstractions.Integrations.IIntegrationDocumentReferences? import_document_references, global::PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer, IWrappedWindowReference owner_window, Core.Abstractions.Progress.IItemProgressFactory item_progress_factory)
        {
            try
            {
                var custom_manifest_data = new Core.Integrations.Connectors.ExtendedParameters();

                // When there is an imported index file, its stored location goes into the manifest
                // under ImportedIndexFileStoredPath; otherwise the manifest data stays empty.
                if (imported_index_file != null)
                    custom_manifest_data.Add("ImportedIndexFileStoredPath", imported_index_file.CurrentLocation);

                var ui_context = WinFormsConnectorUIContextFactory.Create(owner_window, item_progress_factory);

                var action_result = Core.Integrations.Connectors.ConnectorsUtil.OutputToConnector(app_context.ConnectorServices.CreateConnectorActionExecutorFactory(), job, output_file, import_document_references, placeholder_replacer, custom_manifest_data, ui_context, _logger);

                // Only Success and UserCancelled are told apart; any other result counts as a
                // failure carrying the action's error message.
                switch (action_result.Result)
                {
                    case ActionProviderResult.UserCancelled:
                        return new ConnectorOutputResult
                        {
                            Success = false,
                            UserCancelled = true
                        };
                    case ActionProviderResult.Success:
                        return new ConnectorOutputResult
                        {
                            Success = true,
                            DocumentReferences = action_result.DocumentReferences
                        };
                    default:
                        return new ConnectorOutputResult
                        {
                            Success = false,
                            ErrorMessage = action_result.ErrorMessage
                        };
                }

            }
            catch (Exception e)
            {
                // An exception from building the UI context or running the action is logged and
                // turned into a failed result with the exception's message.
                _logger.LogError("{ex}", e);

                return new ConnectorOutputResult
                {
                    Success = false,
                    ErrorMessage = e.Message
                };
            }
        }
    }
}
