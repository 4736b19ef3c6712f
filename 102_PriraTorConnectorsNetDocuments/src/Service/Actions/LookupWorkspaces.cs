/*
 * Finds one workspace from a cabinet ID and two custom values and returns it as a lookup name and
 * ID pair. SettingDefinitions declares three text settings, and LoadSettings reads them back by
 * the same keys. LookupValuesAsync loads those settings, builds a client through the connector,
 * checks the cabinet, calls WorkspaceByCustomsGetAsync and maps the reply. Failures, including
 * thrown exceptions, come back as a LookupValuesResult carrying a status code and message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.NetDocuments.Service.Actions;

/// <inheritdoc />
internal class LookupWorkspaces : ILookup
{
  /// <summary>
  /// These keys are shared by SettingDefinitions and LoadSettings, so changing one in only one
  /// place makes LoadSettings look up a setting that was never defined.
  /// </summary>
  private const string ROOT_CABINET = "RootCabinet";
  private const string CUSTOM1 = "Custom1";
  private const string CUSTOM2 = "Custom2";

  private readonly Connector _connector;

  /// <summary>
  /// Initializes a new instance of the <see cref="LookupWorkspaces"/> class.
  /// </summary>
  public LookupWorkspaces(Connector connector)
  {
    _connector = connector;
  }

  public bool SettingDefinitions(IContext context, ISettings lookup_settings)
  {
    lookup_settings.AddTextSetting(ROOT_CABINET, "Cabinet", "Select the Cabinet to search for Custom Attributes");
    lookup_settings.AddTextSetting(CUSTOM1, "Custom 1", "The Custom 1.");
    lookup_settings.AddTextSetting(CUSTOM2, "Custom 2", "The Custom 2.");
    return true;
  }

  private static LookupWorkspacesSettings LoadSettings(ISettings action_settings)
  {
    return new LookupWorkspacesSettings
    {
      RootCabinet = action_settings[ROOT_CABINET].Value,
      Custom1 = action_settings[CUSTOM1].Value,
      Custom2 = action_settings[CUSTOM2].Value
    };
  }

  /// <inheritdoc />
  public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
  {
    try
    {
      var settings = LoadSettings(lookup_settings);

      // The client is built before the cabinet is checked, so a connection failure is reported
      // even when the cabinet is also blank.
      StatusCodes status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out NetDocumentsClient client, out string error_message);
      if (status_code != StatusCodes.OK)
      {
        return new LookupValuesResult(status_code, error_message);
      }

      // Only the cabinet is required. Custom1 and Custom2 go to the call as they are, even when
      // null or empty.
      if (string.IsNullOrEmpty(settings.RootCabinet))
      {
        return new LookupValuesResult(StatusCodes.INTERNAL_ERROR, "A valid Cabinet ID is required to perform this operation");
      }

      var result = await client.WorkspaceByCustomsGetAsync(settings.RootCabinet, settings.Custom1, settings.Custom2, cancellation_token).ConfigureAwait(false);
      if (!result.Success)
      {
        return new LookupValuesResult(result.ToStatusCode(), result.ErrorMessage);
      }

      // A successful call with no value gives OK and an empty list. Otherwise the list has exactly
      // one entry, whose Name and Value are null when Attributes is null.
      if (result.Value != null)
      {
        return new LookupValuesResult(StatusCodes.OK, [
          new LookupValue
          {
            Name = result.Value?.Attributes?.Name,
            Value = result.Value?.Attributes?.Id
          }
        ]);
      }

      return new LookupValuesResult(StatusCodes.OK, []);
    }
    catch (Exception e)
    {
      // The full exception text goes to the log, while the caller gets only the message.
      context.Logger.LogWarning(e, e.ToString());
      return new LookupValuesResult(StatusCodes.INTERNAL_ERROR, e.Message);
    }
  }
}

/// <summary>
/// Holds the three values read by LoadSettings; they are init-only, so they cannot change after
/// loading.
/// </summary>
internal record LookupWorkspacesSettings
{
  public string RootCabinet { get; init; }

  public string Custom1 { get; init; }

  public string Custom2 { get; init; }
}
