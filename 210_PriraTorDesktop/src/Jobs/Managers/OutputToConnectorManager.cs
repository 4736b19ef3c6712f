/*
 * Produces a job's output file and then hands it to a configured connector, reporting success,
 * cancellation or failure to the job pipeline. Execute resolves the output folder through
 * placeholder replacement, has JobOutputCore.GenerateOutputs write the document, and passes the
 * resulting file path to OutputToConnector. OutputToConnector wraps
 * ConnectorsUtil.OutputToConnector and turns its action result, or any exception it throws, into a
 * ConnectorOutputResult. The completion audit event is written only after both steps succeed, and
 * the document references returned by the connector go back to the caller.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Configuration.Models;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Placeholders;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Core.Abstractions.Progress;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class OutputToConnectorManager : IOutputManager
    {
        private readonly Connector _connector;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public OutputToConnectorManager(Connector connector, IMemoryServices memory_services, ILogger logger)
        {
            _connector = connector;
            _memoryServices = memory_services;
            _logger = logger;
        }

        #region Public methods

        /// <summary>
        /// The two stages must run in this order: the file has to exist before the connector can
        /// take it, so any generation failure returns before the connector is called.
        /// </summary>
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var imported_index_file = context.DocumentOutputState.SourceIndexFile;

            // This is the job's output directory, or a default taken from the app context; it can
            // still hold placeholders, which the next line expands.
            var base_location = Settings.Models.Extensions.JobExtensions.GetDefOutputDirectoryOrDefault(context.Job, context.AppContext);

            var output_location = context.PlaceholderReplacer.Replace(base_location);

            // Original is chosen when the job asks for the source document alone, otherwise the
            // marked-up rendering is produced; imported files get no fallback action.
            var output_options = new OutputDocumentOptions
            {
                BaseOutputFolder = output_location,
                OutputType = context.Job.OutputOriginalDocumentOnly ? DocumentOutputTypes.Original : DocumentOutputTypes.Markup,
                OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.None
            };

            // The owner window is passed through an 'as' cast, so a value that is not an
            // IWin32Window arrives as null instead of throwing. Exceptions from generation are not
            // caught here and reach the caller.
            var result = await JobOutputCore.GenerateOutputs(context.AppContext, context.Job, context.BatchContext, context.Document,
                                                             original_source_document, imported_index_file, context.PlaceholderReplacer, output_options, 
                                                             context.ViewedPageIndex, context.OwnerWindow.Value as System.Windows.Forms.IWin32Window, 
                                                             context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);

            // A user cancel maps to Cancelled and anything else to Failed; in both cases the
            // generation error message is passed through unchanged.
            if (!result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = result.UserCancelled ? OutputManagerOutcome.Cancelled : OutputManagerOutcome.Failed,
                    ErrorMessage = result.ErrorMessage
                };
            }

            // Only a source whose SourceDetails is a SourceDetailsIntegration yields references;
            // with no original document or another details type this is null, and null is passed
            // on.
            var import_document_references = (original_source_document?.SourceDetails as PriraTor.Core.Documents.SourceDetailsIntegration)?.DocumentReferences;

            // A new WinForms progress factory tied to the owner window's handle is built for the
            // connector step; context.ItemProgressFactory is used only for generation.
            var output_result = OutputToConnector(context.AppContext, result.OutputFile, imported_index_file, 
                                                  context.Job, import_document_references,
                                                  context.PlaceholderReplacer, context.OwnerWindow, 
                                                  new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, 
                                                                                  context.OwnerWindow.Handle, _logger));

            // A connector failure after a successful generation still reports the whole output as
            // Failed or Cancelled, and no audit event is written.
            if (!output_result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = output_result.UserCancelled ? OutputManagerOutcome.Cancelled : OutputManagerOutcome.Failed,
                    ErrorMessage = output_result.ErrorMessage
                };
            }

            // Written only once the file has reached the connector, recording its path and page
            // count.
            JobOutputCore.WriteDocumentCompletedAuditEvent(context.AppContext, context.Job, context.BatchContext.Batch, 
                                                           context.Document,
                                                           new DocumentCompletedEventOptions
                                                           {
                                                               OutputFilePath = result.OutputFile,
                                                               OutputPageCount = result.OutputPageCount
                                                           },
                                                           context.EventNotifier, _logger);

            // DocumentReferences come from the connector result, not from the import, so callers
            // get the references the connector returned.
            return new OutputManagerResult
            {
                Outcome = OutputManagerOutcome.Succeeded,
                DocumentReferences = output_result.DocumentReferences,
                OutputFile = new OutputFileInfo
                {
                    Path = result.OutputFile,
                    FileSize = result.OutputFileSize,
                    PageCount = result.OutputPageCount
                }
            };
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Every exception inside is caught, logged and returned as a failed result, so Execute
        /// only has to check Success and UserCancelled.
        /// </summary>
        private ConnectorOutputResult OutputToConnector(
            PriraTor.Core.Common.AppContext app_context,
            string output_file,
            SourceFile imported_index_file,
            JobConfiguration job,
            IIntegrationDocumentReferences import_document_references,
            PlaceholderReplacer placeholder_replacer,
            IWrappedWindowReference owner_window,
            IItemProgressFactory item_progress_factory)
        {
            try
            {
                // Extra connector parameters; the stored path of an imported index file is added
                // only when one exists, so otherwise the key is absent.
                ExtendedParameters integration_parameters = new ExtendedParameters();

                if (imported_index_file != null)
                {
                    integration_parameters.Add("ImportedIndexFileStoredPath", imported_index_file.CurrentLocation);
                }

                // Connector actions get a UI context built from the same owner window and the
                // progress factory created in Execute.
                var ui_context = WinFormsConnectorUIContextFactory.Create(owner_window, item_progress_factory);

                // A new action executor factory is requested from the app's connector services on
                // every call.
                JobOutputDocumentResult result = ConnectorsUtil.OutputToConnector(app_context.ConnectorServices.CreateConnectorActionExecutorFactory(),
                                                                                  job,
                                                                                  output_file,
                                                                                  import_document_references,
                                                                                  placeholder_replacer,
                                                                                  integration_parameters,
                                                                                  ui_context,
                                                                                  _logger);

                // Cancellation is checked first and reported with Success false and no error
                // message.
                if (result.Result == ActionProviderResult.UserCancelled)
                {
                    return new ConnectorOutputResult
                    {
                        Success = false,
                        UserCancelled = true,
                    };
                }

                if (result.Result == ActionProviderResult.Successful)
                {
                    return new ConnectorOutputResult
                    {
                        Success = true,
                        DocumentReferences = result.DocumentReferences
                    };
                }

                // Any result other than UserCancelled or Successful counts as a failure carrying
                // the connector's error message.
                return new ConnectorOutputResult
                {
                    Success = false,
                    ErrorMessage = result.ErrorMessage
                };
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while only its Message is returned to
                // the caller.
                _logger.LogError(ex, ex.ToString());

                return new ConnectorOutputResult
                {
                    Success = false,
                    ErrorMessage = ex.Message
                };
            }
        }

        #endregion
    }
}
