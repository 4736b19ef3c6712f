/*
 * Builds the settings that let a user write a job's output document to a folder, then copies each
 * document there through a pooled share connection. SettingDefinitions registers three settings
 * and hooks the folder browse handler. OutputDocument later reads those same settings by ID
 * through LoadRequest, passes the request to FileSystemUtil, and records the resulting path as a
 * link reference. The setting ID constants are the only tie between setup and output. Failures are
 * logged and returned as ActionResult.Error rather than thrown.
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
    internal class JobOutputDocument : IJobOutputDocument
    {
        /// <summary>
        /// These IDs are shared by SettingDefinitions, LoadRequest and OnSettingBrowsing, because
        /// stored values are looked up by these exact strings. Changing one here changes which
        /// stored setting is read.
        /// </summary>
        private const string TARGET_FOLDER_PARAM_ID = "TargetFolder";
        private const string CREATE_MISSING_FOLDERS_PARAM_ID = "CreateMissingFolders";
        private const string FILE_CONFLICT_PARAM_ID = "FileConflictOption";

        /// <summary>
        /// Supplies the pooled share connection for each OutputDocument call.
        /// </summary>
        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        #region Action Setup Methods

        /// <summary>
        /// The list default is stored as the enum member name, such as "Abort", and LoadRequest
        /// turns it back with FromName. Stored values must therefore be names, not numbers. The
        /// method always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {

            // 'CreateMissingFolders' to account for the Commission Framework that creates folders during workflow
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

            // Folder browsing is delivered through this event, and OnSettingBrowsing acts only on
            // the target folder setting.
            output_settings.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// Builds the upload request from the output settings and the given source path alone.
        /// Checked reads the checkbox state. The conflict option is parsed from its stored name, so
        /// the default "Abort" becomes OutputFileConflictOptions.Abort.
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
        /// Opens a folder picker seeded with the current target folder value. Only a confirmed
        /// selection sets NewValue and returns early. Any other setting, a dismissed dialog or an
        /// exception falls through to Cancel = true, so the setting keeps its old value.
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
                // The full exception text goes to the log, while the user sees only the message.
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
            // Declared outside the try so the finally block can dispose any connection obtained.
            // This also covers an exception thrown after CreateConnection.
            IPooledConnection? share = null;

            try
            {
                // A false result ends the action as an error, and no user message is written here.
                if (!_connector.CreateConnection(context, connection_settings, out share))
                {
                    return ActionResult.Error;
                }

                OutputRequest requestSettings = LoadRequest(context, connection_settings, output_settings, document_path);

                context.Logger.LogInformation($"Processing file '{document_path}'");

                // The async upload is blocked on because this interface method is synchronous.
                // GetResult rethrows the original exception, which the catch below turns into
                // Error.
                ClientResult<string> upload_result = FileSystemUtil.OutputFileAsync(context.Logger, requestSettings, share).GetAwaiter().GetResult();                

                if (!upload_result.Success)
                {
                    // handle the error upload
                    context.LogUserErrorMessage($"OutputDocument Ex: " + upload_result.ErrorMessage);

                    return ActionResult.Error;
                }

                // The returned value is the output file path. It serves as the value, the display
                // text and the link target of a FILE reference.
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
                // Runs on every exit path, including the early returns above.
                if (share is not null)
                {
                    share.Dispose();
                }
            }
        }

        #endregion
    }
}
