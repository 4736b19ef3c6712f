/*
 * Uploads one finished job document to a folder on the FTP server and lets the user pick that
 * folder through a browse event. Both OutputDocument and the browse handler first obtain a session
 * from the shared connector using the connection settings, and they give up when its result is not
 * Success. The chosen folder is stored in the TargetFolder setting and read back at upload time.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Ftp.Client.Actions;

internal class JobOutputDocumentProvider : IJobOutputDocument
{
    private const string TARGET_FOLDER_PARAM_ID = "TargetFolder";
    private readonly Connector _connector;

    public JobOutputDocumentProvider(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        output_settings.SettingBrowsing += OnOutputDocumentSettingBrowsing;

        output_settings.AddBrowseSetting(TARGET_FOLDER_PARAM_ID,
                                        "Folder",
                                        "Enter the target folder on the FTP server.");
        return true;
    }

    /// <summary>
    /// Returns the connector's failing result as is, and otherwise whatever FtpUtil.OutputFile
    /// returns; any exception is logged for the developer and the user and becomes
    /// ActionResult.Error.
    /// </summary>
    public ActionResult OutputDocument(
        IContext context,
        ISettings connection_settings,
        ISettings output_settings,
        string document_path,
        Sdk.Core.IDocumentReferenceCollection document_references,
        IDocumentInfo document_info)
    {
        try
        {
            var (result, session) = _connector.GetOrCreateSession(context, connection_settings);
            if (result != ActionResult.Success)
            {
                return result;
            }

            string targetFolder = output_settings[TARGET_FOLDER_PARAM_ID].Value;
            context.Logger.LogDebug(
                $"Uploading file '{document_path}'");
            // No temporary extension is used for job output, so the empty extension string
            // accompanies a false flag.
            return FtpUtil.OutputFile(session,
                                                   document_path,
                                                   targetFolder,
                                                   tempExtension: false,
                                                   tempExtensionString: "",
                                                   context,
                                                   context.OwnerWindowHandle);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Only the target-folder setting is handled. A failed session, a browse that returns false,
    /// another setting id or an exception all fall through to cancelling the event. No position
    /// setting is passed to the folder browser here.
    /// </summary>
    private void OnOutputDocumentSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            if (e.CurrentSetting.Id == TARGET_FOLDER_PARAM_ID)
            {
                var (result, Session) = _connector.GetOrCreateSession(e.Context, e.ConnectionSettings);

                if (result != ActionResult.Success)
                {
                    e.Cancel = true;
                    return;
                }

                var currentPath = e.CurrentSetting.Value;

                if (FtpUtil.BrowseFolders(Session, "", e.Context, null, e.Context.OwnerWindowHandle, out currentPath))
                {
                    e.NewValue = currentPath;
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnOutputDocumentSettingBrowsing Ex: {ex.Message}");
        }

        e.Cancel = true;
    }
}
