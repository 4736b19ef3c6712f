/*
 * Defines the settings for a routing output action and sends each routed document to the chosen
 * folder over a pooled share connection. SettingDefinitions registers a create-folders checkbox, a
 * target folder browse setting and a conflict option list, and subscribes the browse handler.
 * OutputDocument opens a connection, turns the stored settings into an OutputRequest and runs the
 * upload synchronously. On success it attaches the written path as a link; on any failure it logs
 * and returns ActionResult.Error. The connection is disposed on every path.
 */
using PriraTor.Connectors.FileSystem.Library.Models;
using PriraTor.Connectors.FileSystem.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.XmlDotNetCore;
using PriraTor.Connectors.Sdk.Connector;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FileSystem.Client.Actions
{
    internal class RoutingOutputDocument : IRoutingOutputDocument
    {
        /// <summary>
        /// String keys that bind the definitions in SettingDefinitions to the reads in LoadRequest
        /// and OutputDocument. Each read must use the same key as its definition.
        /// </summary>
        private const string TARGET_FOLDER_PARAM_ID = "TargetFolder";
        private const string CREATE_MISSING_FOLDERS_PARAM_ID = "CreateMissingFolders";
        private const string FILE_CONFLICT_PARAM_ID = "FileConflictOption";

        /// <summary>
        /// Source of the pooled connection opened at the start of each OutputDocument call.
        /// </summary>
        private readonly Connector _connector;

        public RoutingOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        #region Action Setup Methods

        /// <summary>
        /// The create-missing-folders checkbox defaults to checked. The conflict list defaults to
        /// the name of OutputFileConflictOptions.Abort, because the stored value is later parsed by
        /// name.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddCheckBoxSetting(id: CREATE_MISSING_FOLDERS_PARAM_ID, caption: "Create Missing Folders", description: "Create the missing folders in the target folder's path", checkedValue: "true", uncheckedValue: "false", default_checked: true);            
            output_settings.AddBrowseSetting(
                id: TARGET_FOLDER_PARAM_ID,
                caption: "Folder",
                description: "Enter the target folder.",
                browse_buttons: ConnectorBrowseButtons.Folder);

            output_settings.AddListSetting(
                id: FILE_CONFLICT_PARAM_ID,
                caption: "File Conflict Option",
                description: "Select the behaviour for handling file conflicts",                
                edit_mode: ConnectorEditModes.DropDownList,
                default_value: nameof(OutputFileConflictOptions.Abort),
                options: OutputFileConflictOptionsConverter.GetOptions());

            // An explicit delegate of the event's type, which behaves the same as subscribing the
            // method group.
            output_settings.SettingBrowsing += new EventHandler<SettingBrowsingEventArgs>(OnSettingBrowsing);

            return true;
        }

        /// <summary>
        /// Copies the target folder, the checkbox state and the conflict option parsed from its
        /// name into a new request, with source_file as the file to output.
        /// </summary>
        private static OutputRequest LoadRequest(IContext context, ISettings connection_settings, ISettings output_settings, string source_file)
        {
            return new OutputRequest
            {
                SourceFile = source_file,
                TargetFolder = output_settings[TARGET_FOLDER_PARAM_ID].Value,                
                CreateMissingFolders = output_settings[CREATE_MISSING_FOLDERS_PARAM_ID].Checked,
                FileConflictOption = OutputFileConflictOptionsConverter.FromName(output_settings[FILE_CONFLICT_PARAM_ID].Value),
            };
        }

        /// <summary>
        /// Acts only for the target folder setting, showing a folder dialog that starts at the
        /// current value. Cancel is set unless a folder was picked, so a dismissed dialog, another
        /// setting or an exception leaves the value unchanged.
        /// </summary>
        private void OnSettingBrowsing(
            object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                if (e.CurrentSetting.Id == TARGET_FOLDER_PARAM_ID)
                {
                    string folder = e.CurrentSetting.Value;
                    if (ClientUtils.BrowseFolders(e.Context.OwnerWindowHandle, ref folder))
                    {
                        e.NewValue = folder;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The stack trace goes to the logger, and only the short message is shown to the
                // user.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnSettingBrowsing Ex: " + ex.Message);
            }

            e.Cancel = true;
        }

        #endregion

        #region IOutputDocument Methods

        /// <summary>
        /// OutputDocument is called to output a document
        /// </summary>        
        /// <param name="context">Context</param>
        /// <param name="connection_settings">Connection Settings</param>
        /// <param name="output_settings">Output Action Settings</param>
        /// <param name="document_path">File Path of document to be outputted</param>
        /// <param name="document_references">Document References that will be embedded into the output file</param>
        /// <param name="document_info">Document Info</param>
        /// <returns>Output Status</returns>
        public ActionResult OutputDocument(IContext context,
            ISettings connection_settings,
            ISettings output_settings,
            string document_path,
            IDocumentReferenceCollection document_references,
            IDocumentInfo document_info)
        {
            // Held outside the try block so the finally block can release it after any return or
            // exception.
            IPooledConnection? share = null;

            try
            {
                // When no connection can be made, the action fails before any settings are read.
                if (!_connector.CreateConnection(context, connection_settings, out share))
                {
                    return ActionResult.Error;
                }

                // The with expression yields a request with TargetFolder and SourceFile set from
                // the output settings and the document path, on top of what LoadRequest filled in.
                OutputRequest requestSettings = LoadRequest(context, connection_settings, output_settings, document_path) with {
                    TargetFolder = output_settings[TARGET_FOLDER_PARAM_ID].Value,
                    SourceFile = document_path
                };
                context.Logger.LogInformation($"Processing file '{document_path}'");

                // The upload task is waited on synchronously. An exception it throws surfaces
                // unwrapped and is handled by the catch below.
                ClientResult<string> upload_result = FileSystemUtil.OutputFileAsync(context.Logger, requestSettings, share).GetAwaiter().GetResult();

                // A failed result carries its reason in ErrorMessage, which is shown to the user
                // before the action returns Error.
                if (!upload_result.Success)
                {
                    // handle the error upload
                    context.LogUserErrorMessage($"OutputDocument Ex: " + upload_result.ErrorMessage);

                    return ActionResult.Error;
                }

                // On success the result value is the written file's path. It is recorded three
                // times as a FILE link reference: value, text and target.
                document_references.Add("FILE", "File path", upload_result.Value, upload_result.Value, upload_result.Value, DocumentReferenceTypes.Link);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"OutputDocument Ex: " + ex.Message);
                return ActionResult.Error;
            }
            finally
            {
                // Null when no connection was handed out, so the check avoids a null dereference
                // on that path.
                if (share is not null)
                {
                    share.Dispose();
                }
            }
        }

        #endregion
    }
}
