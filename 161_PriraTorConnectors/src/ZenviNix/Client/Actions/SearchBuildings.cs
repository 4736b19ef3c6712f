/*
 * Acts as a line-item KFI field whose value comes from a building search dialog. GetFieldValues
 * does no lookup; ShowBrowseDialog opens the search form, filtered by the Division ID setting, and
 * returns the chosen building's number. Browsing the Division ID setting fetches divisions from
 * the API and stores the Id of the one picked. Each of these two paths creates its own API client
 * and disposes it in finally, even on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.ZenviNix.UI.BuildingSearch;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZenviNix.Client.Actions;

// KFI field that lets the user search for a building.
internal class SearchBuildings : IKfiBrowse
{
    /// <summary>
    /// Key of the division filter setting; its raw string value is handed to the search form
    /// unparsed.
    /// </summary>
    const string DIVISION_ID = "DivisionId";
    readonly IApiClientPool _clientPool;

    public SearchBuildings(IApiClientPool client_pool)
    {
        _clientPool = client_pool;
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Only display values are ever filled, by ShowBrowseDialog, so no hidden data is reported.
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        // Values are produced through ShowBrowseDialog only; this path returns Cancel
        // unconditionally.
        return ActionResult.Cancel;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.LineItem;
        return ActionResult.Success;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // IsInteger keeps typed values numeric, matching the division Id that browsing writes
        // here.
        setting_definitions.AddTextSetting(DIVISION_ID, "Division ID", "Only find buildings in this division", ConnectorTextBoxValidations.IsInteger);
        setting_definitions.SettingBrowsing += OnSettingBrowsing;
        return true;
    }

    /// <summary>
    /// The method blocks until the divisions call completes, so changes to e.NewValue and e.Cancel
    /// are made before the event raiser continues.
    /// </summary>
    void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        // The client is created before the setting id is checked, so browsing any setting needs
        // one; if it can't be created, browsing is cancelled.
        if (!_clientPool.CreateClient(e.Context, e.ConnectionSettings, out var api_client))
        {
            e.Cancel = true;
            return;
        }

        try
        {
            if (e.CurrentSetting.Id == DIVISION_ID)
            {
                // Waits synchronously so NewValue is set before the event raiser resumes.
                var result = Task.Run(async () => await api_client.GetDivisions()).GetAwaiter().GetResult();
                var list = result.Data.Select(division => division.Name);
                if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Divisions", "Select a Division", list,
                        null, false, out IEnumerable<int> selected_items, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                {
                    // selected_items holds indexes into the name list, which follows result.Data
                    // order; picking the second name (index 1) stores result.Data[1].Id.
                    e.NewValue = result.Data[selected_items.First()].Id.ToString();
                }

                return;
            }
        }
        catch (Exception error)
        {
            e.Context.Logger.LogWarning(error, error.ToString());
            e.Context.LogUserErrorMessage(error.Message);
            e.Cancel = true;
        }
        finally
        {
            api_client.Dispose();
        }
    }

    // Shows the building search form and returns the number of the chosen building.
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
        {
            return ActionResult.Error;
        }

        try
        {
            // Search Buildings Form
            var division_id = kfi_field_settings[DIVISION_ID].Value;
            if (BuildingSearchView.ShowDialog(context.Logger, api_client, division_id, context.OwnerWindowHandle, out var building))
            {
                // Cleared so the list holds exactly the one chosen building number.
                display_values.Clear();
                display_values.Add(building.Number);
                return ActionResult.Success;
            }

            // Closing the form without a choice leaves display_values untouched.
            return ActionResult.Cancel;
        }
        catch (Exception error)
        {
            context.Logger.LogWarning(error, error.ToString());
            context.LogUserErrorMessage(error.Message);
            return ActionResult.Error;
        }
        finally
        {
            api_client.Dispose();
        }
    }
}
