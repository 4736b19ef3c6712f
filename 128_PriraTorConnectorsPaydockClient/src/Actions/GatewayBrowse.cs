using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Paydock.Client.Actions;

/// <summary>
/// Browse for a Paydock gateway: lists the gateways the keys reach, lets the user choose one and returns its id
/// (written for the build: the connector registers it and no part held it; as the connection's gateway browse).
/// </summary>
internal class GatewayBrowse : IKfiBrowse
{
  private readonly Connector _connector;

  public GatewayBrowse(Connector connector)
  {
    _connector = connector ?? throw new ArgumentNullException(nameof(connector));
  }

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

  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    return true;
  }

  public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
  {
    try
    {
      if (!_connector.CreateClient(context, connection_settings, out var client))
      {
        return ActionResult.Error;
      }

      var gateways = client.GetGatewaysAsync().GetAwaiter().GetResult();
      if (!gateways.Success)
      {
        context.Logger.LogWarning(gateways.ErrorMessage);
        context.LogUserErrorMessage($"Browse gateways failed - {gateways.ErrorMessage}.");
        return ActionResult.Error;
      }

      // Ids and names come from the same list in the same order, so the chosen index picks the gateway's id.
      var ids = gateways.Value.Select(x => x._id).ToList();
      var names = gateways.Value.Select(x => x.name).ToList();
      if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Gateway", "", names, (IEnumerable<int>?)null, false,
            out var selected_indexes, null, context.OwnerWindowHandle) != ActionResult.Success)
      {
        return ActionResult.Cancel;
      }

      display_values.Clear();
      display_values.Add(ids[selected_indexes.First()]);
      return ActionResult.Success;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"Browse gateways error - {ex.Message}");
      return ActionResult.Error;
    }
  }
}
