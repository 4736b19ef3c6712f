/*
 * Sends a routed document to a folder on the FTP server, with the folder chosen through a browse
 * event on the TargetFolder setting. Both the upload and the browse handler first get a session
 * from the shared connector using the connection settings, and they return early when its result
 * is not Success.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Ftp.Client.Actions;

internal class RoutingOutputDocumentProvider : IRoutingOutputDocument
{
    private const string TARGET_FOLDER_PROPERTY_ID = "TargetFolder";

    private readonly Connector _connector;

    public RoutingOutputDocumentProvider(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        output_settings.SettingBrowsing += OnSettingBrowsing;

        output_settings.AddBrowseSetting(
            name: TARGET_FOLDER_PROPERTY_ID,
            label: "Target Folder",
            description: "Enter the target folder on the FTP Server");

        return true;
    }

    /// <summary>
    /// Only the target folder setting is handled, and the folder the user picks becomes NewValue.
    /// Every other outcome, including a failed session, a false browse result or an exception,
    /// cancels the event.
    /// </summary>
    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            if (e.CurrentSetting.Id == TARGET_FOLDER_PROPERTY_ID)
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
            e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
        }

        e.Cancel = true;
    }

    /// <summary>
    /// Uploads document_path into the configured folder with no temporary extension and returns
    /// FtpUtil.OutputFile's result. A failed session result is returned as is, and any exception is
    /// logged and turned into ActionResult.Error.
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

            // Read at upload time, so the value the browse handler set is the one used.
            string targetFolder = output_settings[TARGET_FOLDER_PROPERTY_ID].Value;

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
}
