/*
 * Implements the output-document action that uploads a file to a folder chosen from DocuShare
 * Flex. SettingDefinitions declares a browsable OutputFolder setting and attaches OnBrowseSetting
 * to it. OutputDocument and OnBrowseSetting both read settings through LoadSettings and get a
 * client from the shared connector. OutputDocument uploads synchronously and converts the result.
 * OnBrowseSetting opens a folder picker and stores the picked folder's handle as the new value,
 * cancelling in every other case.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal class JobOutputDocument(Connector connector) : IJobOutputDocument
{
    private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

    private readonly Connector _connector = connector;

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        // Attaches the handler that opens the folder picker when the browse button of the setting
        // below is pressed.
        output_settings.SettingBrowsing += OnBrowseSetting;
        output_settings.AddBrowseSetting
        (
            OUTPUT_FOLDER_PARAM_ID,
            "Output Folder",
            "Enter the target folder on DocuShare Flex",
            ConnectorBrowseButtons.Button1
        );
        // LoadSettings reads the window settings back with the same key string, so the two calls
        // must keep matching keys.
        output_settings.AddBrowseWindowSettings("");
        return true;
    }

    private static JobOutputDocumentSettings LoadSettings(ISettings action_settings)
    {
        // An empty value becomes null, so the upload receives null rather than an empty folder.
        var folder = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;
        
        return new JobOutputDocumentSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(""),
            OutputFolder = string.IsNullOrEmpty(folder) ? null : folder
        };
    }

    public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings,
        string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        try
        {
            var settings = LoadSettings(output_settings);

            // When no client can be created, nothing is uploaded.
            if (!_connector.CreateClient(context, connection_settings, out IFlexClient? client))
            {
                return ActionResult.Failed;
            }
            
            // Blocks on the async upload, so any exception it throws reaches the catch below.
            return client.UploadFileAsync(document_path, settings.OutputFolder).GetAwaiter().GetResult()
                .ToActionResult();
        }
        catch (Exception ex)
        {
            // Logs the full exception, shows a short message to the user, and reports failure
            // instead of rethrowing.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
            return ActionResult.Failed;
        }
    }

    protected void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out IFlexClient? client))
            {
                e.Cancel = true;
                return;
            }

            // Only the OutputFolder setting opens the window; other setting ids fall through to
            // the cancel at the end.
            if (e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
            {
                // Restricts the browse window to folders.
                FlexBrowseWindowMediator mediator = new(e.Context, client, [BrowseTypes.FOLDER]);

                var item = DialogUtil.ShowBrowseWindow<Folder>(e.Context, mediator,
                    settings.OutputFolder, settings.BrowseWindowSettings);

                e.Context.Logger.LogInformation("Showing Browse Form");
                
                if (item is not null)
                {
                    // Stores the folder's Handle, which OutputDocument later passes to the upload.
                    e.NewValue = item.Handle;
                    e.Context.Logger.LogInformation("Item returned = " + item.Handle);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
        }

        // Reached when the client fails, the setting id differs, nothing is picked, or an
        // exception was caught.
        e.Cancel = true;
    }
}
