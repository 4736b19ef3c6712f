/*
 * Implements a browse action for a text field. Each dialog call reads the field's root folder and
 * browse-window settings, builds a client through the connector, and passes both to the injected
 * handler, which shows the window and fills display_values. The handler decides what is browsed,
 * so one class serves both folder and document browsing. The same field settings also define the
 * root folder setting, and its browse button is served by OnBrowseSetting with a folder picker.
 * All work runs synchronously and is wrapped in completed tasks.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal class BrowseItems : IAsyncKfiBrowse, IActionProvider
{
    /// <summary>
    /// This key is shared by the setting definition, LoadSettings and the Id check in
    /// OnBrowseSetting, so a change must reach all three.
    /// </summary>
    private const string ROOT_FOLDER = "RootFolder";

    private readonly Connector _connector;

    private readonly IBrowseItemsHandler _browseItemsHandler;

    public BrowseItems(Connector connector, IBrowseItemsHandler browse_items_handler)
    {
        _connector = connector;
        _browseItemsHandler = browse_items_handler;
    }

    /// <summary>
    /// The handler is subscribed before the setting is added, so browse-button presses on these
    /// field settings reach OnBrowseSetting.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.SettingBrowsing += new EventHandler<SettingBrowsingEventArgs>(OnBrowseSetting);
        kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder", "Select the folder to start at when browsing for a document or folder");
        kfi_field_settings.AddBrowseWindowSettings("");
        return true;
    }

    /// <summary>
    /// An empty root folder value is stored as null rather than an empty string, so handlers see a
    /// single form for "no root folder".
    /// </summary>
    private static BrowseItemsSettings LoadSettings(ISettings action_settings)
    {
        string value = action_settings[ROOT_FOLDER].Value;
        return new BrowseItemsSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(""),
            RootFolder = ((!string.IsNullOrEmpty(value)) ? value : null)
        };
    }

    /// <summary>
    /// There is no hidden data, because the handlers used here only fill display_values.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Text;
        return ActionResult.Success;
    }

    /// <summary>
    /// Settings are loaded before the client is created. A failed client creation has already shown
    /// its message through the connector, and any exception is logged and shown to the user. Both
    /// failure paths return the same cast result.
    /// </summary>
    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            BrowseItemsSettings browseItemsSettings = LoadSettings(kfi_field_settings);
            if (!_connector.CreateClient(context, connection_settings, out IAltusEcmClient client))
            {
                return Task.FromResult((ActionResult)(-1));
            }
            return Task.FromResult(_browseItemsHandler.ShowWindow(context, browseItemsSettings, client, display_values, hidden_values));
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
            return Task.FromResult((ActionResult)(-1));
        }
    }

    /// <summary>
    /// Values come only from the dialog, so this path always reports Error.
    /// </summary>
    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.Error);
    }

    /// <summary>
    /// Only the root folder setting is handled. A folder picker opens at the currently saved root
    /// folder, and the chosen folder's RecId becomes the new value. A failed client, any other
    /// setting, a picker closed without a choice, or an exception each set Cancel.
    /// </summary>
    internal virtual void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            BrowseItemsSettings browseItemsSettings = LoadSettings(e.ActionSettings);
            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out IAltusEcmClient client))
            {
                e.Cancel = true;
            }
            else if (e.CurrentSetting.Id == ROOT_FOLDER)
            {
                AltusEcmBrowseWindowMediator mediator = new AltusEcmBrowseWindowMediator(e.Context.Logger, client, BrowseTypes.FOLDER);
                Folder folder = DialogUtil.ShowBrowseWindow<Folder>(e.Context, mediator, browseItemsSettings.RootFolder, browseItemsSettings.BrowseWindowSettings);
                e.Context.Logger.LogInformation("Showing Browse Form");
                if (folder != null)
                {
                    e.NewValue = folder.RecId;
                    e.Context.Logger.LogInformation("Item returned = " + folder.RecId);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            e.Cancel = true;
        }
    }
}
