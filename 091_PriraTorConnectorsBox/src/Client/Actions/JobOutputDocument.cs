/*
 * Uploads a document produced by a job to a Box folder, and lets the user pick that folder in a
 * browse window. SettingDefinitions registers the folder setting and wires OnBrowseSetting to its
 * browse event. The handler stores the chosen folder as a serialised ItemMoniker string, which
 * LoadSettings turns back into an object when OutputDocument runs. Both the handler and the upload
 * build a new client from the connection settings before any Box work.
 */
namespace PriraTor.Connectors.Box.Client.Actions;

using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Extensions;
using Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

internal class JobOutputDocument : IJobOutputDocument
{
    /// <summary>
    /// Key shared by the setting registration, LoadSettings and the browse handler, so all three
    /// must use the same string.
    /// </summary>
    private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

    private readonly Connector _connector;

    public JobOutputDocument(Connector connector)
    {
        _connector = connector;
    }

    #region IActionProvider

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        // Without this subscription, pressing browse on the folder setting would not reach
        // OnBrowseSetting.
        output_settings.SettingBrowsing += OnBrowseSetting;

        output_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID, "Output Folder",
                                                    "Enter the target folder on Box");

        output_settings.AddBrowseWindowSettings();

        return true;
    }

    #endregion

    #region IJobOutputDocument

    /// <inheritdoc />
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
            var settings = LoadSettings(output_settings);

            // If no client can be built, the action fails without attempting the upload.
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.Error;
            }

            // The interface method is synchronous, so the async upload is blocked on here.
            // GetResult rethrows the original exception rather than an AggregateException, so the
            // catch below sees its real message. With no folder saved, a null id is passed and the
            // client decides where the file goes.
            return client.UploadFileAsync(document_path, settings.OutputFolder?.Id, default).GetAwaiter().GetResult().ToActionResult();
        }
        catch (Exception ex)
        {
            // Every failure, including a failed deserialisation in LoadSettings, is logged,
            // reported to the user and turned into an Error result rather than thrown.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");

            return ActionResult.Error;
        }
    }

    #endregion

    private static JobOutputDocumentSettings LoadSettings(ISettings action_settings)
    {
        // The setting holds the serialised moniker written by OnBrowseSetting. A null or empty
        // value means no folder was chosen, so OutputFolder stays null.
        var export_folder = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;

        var settings = new JobOutputDocumentSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            OutputFolder = string.IsNullOrEmpty(export_folder) ? null : ItemMoniker.Deserialise(export_folder)
        };

        return settings;
    }

    /// <summary>
    /// The only path that returns without setting Cancel is a successful folder pick. A failed
    /// client, another setting id, a non-Ok result, a selection that is not a BoxFolder, or an
    /// exception all cancel the edit.
    /// </summary>
    protected void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        // Example of how to invoke browse window
        try
        {
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            // Only the output folder setting is handled; browse events for any other setting fall
            // through to the cancel below.
            if (e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
            {
                e.Context.Logger.LogInformation("Showing Browse Form");

                // Show the Browse window
                var (action_result, browse_result) = e.Context.GetService<IBrowseWindowService>()
                                                           .ShowBrowseWindow(
                                                          new BoxBrowseWindowMediator(
                                                              e.Context, client, BrowseTypes.FOLDER),
                                                          settings.OutputFolder?.Id,
                                                          e.Context.OwnerWindowHandle,
                                                       settings.BrowseWindowSettings);

                // Process the result
                if (action_result == ActionResult.Ok)
                {
                    // A null browse result or a selected file fails this type test and counts as a
                    // cancel.
                    if (browse_result?.BaseObject is global::Box.V2.Models.BoxFolder box_folder)
                    {
                        // Return the selected item
                        var select = new ItemMoniker
                                    {
                                        Id = box_folder.Id, Name = box_folder.Name
                                    };

                        // Id and Name are serialised together, so LoadSettings can later restore
                        // both from this one string.
                        e.NewValue = select.Serialise();

                        e.Context.Logger.LogInformation($"Item returned = {box_folder.Id}");

                        return;
                    }
                }
            }

            // Specify that the Cancel button has been pressed
            e.Cancel = true;
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");

            e.Cancel = true;
        }
    }
}

/// <summary>
/// Settings for the Job Output Document action
/// </summary>
internal record JobOutputDocumentSettings
{
    /// <summary>
    /// LoadSettings always sets this, so the null-forgiving default is not seen on instances it
    /// builds.
    /// </summary>
    public IBrowseWindowSettings BrowseWindowSettings { get; init; } = null!;

    public ItemMoniker? OutputFolder { get; init; }
}
