/*
 * Saves a local document into iManage Work as a new document, a new version, or a replacement of
 * an existing one. OutputDocument opens the upload file, loads settings and creates a client. When
 * earlier document references exist, it checks that the first one still exists and asks the user
 * in a dialog how to save. It then shows a browse window for a destination folder or an existing
 * document and uploads to it, and on success it records the resulting id as a DOCID reference.
 * Cancelling the dialog returns Incomplete, and failures are logged and returned as
 * ActionResult.Exception.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    class JobOutputDocument : IJobOutputDocument
    {
        private const string MAX_RESULTS = "MaxResults";
        /// <summary>
        /// This hidden setting is used here only to hand the save-as dialog a setting object, and
        /// its default is empty.
        /// </summary>
        private const string OPTION_FORM_POSITION = "OptionFormPosition";

        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddBrowseWindowSettings();
            output_settings.AddTextSetting(
                MAX_RESULTS,
                "Max Results",
                "Specify the maximum number of results that search can return",
                ConnectorTextBoxValidations.Integer,
                "200");
            output_settings.AddTextSetting(OPTION_FORM_POSITION, "Option Form Position", "", ConnectorTextBoxValidations.None, "");
            // Made invisible so the user does not edit it in the settings form.
            output_settings[OPTION_FORM_POSITION].Visible = false;

            return true;
        }

        JobOutputDocumentSettings LoadSettings(ISettings action_settings)
        {
            // OptionFormPosition holds the ISetting itself, not its value, and MaxResults falls
            // back to 200 as in the definition.
            return new JobOutputDocumentSettings
            {
                OptionFormPosition = action_settings[OPTION_FORM_POSITION],
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
            };
        }

        public ActionResult OutputDocument(
            IContext context,
            ISettings connection_settings,
            ISettings output_settings,
            string document_path,
            IDocumentReferenceCollection document_references,
            IDocumentInfo document_info)
        {
            try
            {
                // Opened before anything else and disposed when the method leaves its scope, on
                // every return or exception.
                using var file = UploadDocumentManager.GetUploadFile(context, document_path);
                var settings = LoadSettings(output_settings);

                if (!_connector.CreateClient(context, connection_settings, out var client, settings.MaxResults)) return ActionResult.Exception;

                // NewDocument stays the choice when there are no previous references, and only the
                // dialog below can change it.
                var save_as_option = SaveAsOption.NewDocument;
                var previous_document_id = "";

                if (context.PreviousDocumentReferences.Count > 0)
                {
                    // Only the first previous reference is used. Its id is checked against the
                    // server and the document is shown in the dialog, but the save target is
                    // picked again later in the browse window.
                    previous_document_id = context.PreviousDocumentReferences[0].InternalValue;

                    // Check the document ID is still valid
                    var document = client.GetDocumentAsync(previous_document_id).GetAwaiter().GetResult().Data;
                    // A document the server no longer returns ends the action with Exception
                    // before any dialog opens.
                    if (document is null)
                    {
                        context.Logger.LogWarning("Could not find document " + previous_document_id);
                        context.LogUserErrorMessage("Could not find document " + previous_document_id);
                        return ActionResult.Exception;
                    }

                    using var save_as_option_dialog = new SaveAsOptions_Dialog();
                    // The dialog writes the chosen option back through ref, and any result other
                    // than OK counts as a cancel.
                    var dialog_result = save_as_option_dialog.ShowDialog(context, settings.OptionFormPosition, context.OwnerWindowHandle, document, ref save_as_option);

                    if (dialog_result != System.Windows.Forms.DialogResult.OK)
                    {
                        context.Logger.LogWarning("User cancelled dialog");
                        return ActionResult.Incomplete;
                    }
                }

                context.Logger.LogInformation("Using save option " + save_as_option);

                var document_id = "";
                var save_as_option_result = ActionResult.Incomplete;
                var document_upload = new UploadDocument() { DocumentProfile = new DocumentProfile() };
                // The last argument tells the helper whether this is a new document, and the
                // version and replace paths call it again with false.
                UploadDocumentManager.SetUploadSettingsProfileFile(document_upload, file, save_as_option == SaveAsOption.NewDocument);

                switch (save_as_option)
                {
                    case SaveAsOption.NewDocument:
                    {
                        // New documents need a destination folder, so the window opens in folder
                        // mode with no user id or start folder.
                        var browse_window = new iManageBrowseWindowMediator(context, client, null, BrowseTypes.FOLDER);
                        var folder = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Folder>(context, browse_window, null, settings.BrowseWindowSettings);

                        // Closing the folder window without a choice is reported as Exception
                        // here, not Incomplete.
                        if (folder is null)
                        {
                            context.Logger.LogWarning("Folder ID is missing");
                            context.LogUserErrorMessage("Folder ID is missing");
                            save_as_option_result = ActionResult.Exception;
                            break;
                        }

                        // New documents are given class DOC before creation.
                        document_upload.DocumentProfile.Class = "DOC";
                        try
                        {
                            // The new document's id comes from the create response and becomes the
                            // reference recorded below.
                            document_id = client.CreateDocumentAsync(folder.Id, document_upload, file).GetAwaiter().GetResult().Data.Id;
                            save_as_option_result = ActionResult.Complete;
                        }
                        catch (AggregateException aggregate_ex)
                        {
                            throw aggregate_ex.Flatten().InnerException;
                        }
                        break;
                    }
                    default:
                    {
                        // NewVersion and any other non-new option both need an existing document,
                        // chosen in document mode.
                        var browse_window = new iManageBrowseWindowMediator(context, client, null, BrowseTypes.DOCUMENT);
                        var document = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Document>(context, browse_window, null, settings.BrowseWindowSettings);

                        if (document is not null)
                        {
                            document_id = document.Id;
                        }

                        if (string.IsNullOrEmpty(document_id))
                        {
                            context.Logger.LogWarning("Document ID is missing");
                            context.LogUserErrorMessage("Document ID is missing");
                            save_as_option_result = ActionResult.Exception;
                            break;
                        }

                        try
                        {
                            // NewVersion revises the chosen document, every other option replaces
                            // its content, and both responses are discarded.
                            if (save_as_option == SaveAsOption.NewVersion)
                            {
                                UploadDocumentManager.SetUploadSettingsProfileFile(document_upload, file, false);
                                _ = client.ReviseDocumentAsync(document_id, document_upload, file).GetAwaiter().GetResult().Data;
                            }
                            else
                            {
                                UploadDocumentManager.SetUploadSettingsProfileFile(document_upload, file, false);
                                _ = client.ReplaceDocumentAsync(document_id, document_upload, file).GetAwaiter().GetResult().Data;
                            }
                        }
                        catch (AggregateException aggregate_ex)
                        {
                            // Unwraps the aggregate so the outer catch logs the inner cause.
                            throw aggregate_ex.Flatten().InnerException;
                        }

                        save_as_option_result = ActionResult.Complete;
                        break;
                    }
                }

                context.Logger.LogInformation($"SaveFileUsingDialog returned code: {save_as_option_result}");

                // Maps the branch outcome to the return value, and only Complete records the DOCID
                // reference, with the same id in all three value slots.
                switch (save_as_option_result)
                {
                    case ActionResult.Incomplete:
                        return ActionResult.Incomplete;
                    case ActionResult.Complete:
                        context.Logger.LogDebug($"Adding document reference: DocumentId={document_id}");
                        document_references.Add("DOCID", "Document ID", document_id.ToString(), document_id.ToString(), document_id.ToString(), DocumentReferenceTypes.Internal1);
                        return ActionResult.Complete;
                    default:
                        return ActionResult.Exception;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including those rethrown from the upload branches, is logged,
                // shown to the user and returned as Exception.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");
                return ActionResult.Exception;
            }
        }
    }
}
