/*
 * Registers the Paydock connector: its three browse actions, its connection settings and the
 * editors behind two of them, and the construction of the PaydocksClient that the actions use.
 * SettingDefinitions hooks OnSettingBrowsing, which stores the secret key encrypted via a password
 * dialog and fills the gateway ID by listing gateways from Paydock. LoadConnectionSettings
 * reverses that encryption when the CreateClient overloads build a client. TestConnection reuses
 * the same path, with a gateway query as its probe.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using PriraTor.Connectors.Paydock.Client.Actions;
using PriraTor.Connectors.Paydock.Library;
using PriraTor.Connectors.Paydock.Security;
using PriraTor.Connectors.Paydock.UI.Views;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Paydock.Client;

public class Connector : IConnector, IConnectionTestFeature
{
  public string Id { get; } = "Paydock";

  public string DisplayName { get; } = "Paydock";

  public string Description { get; } = "Paydock Connector";

  public string DocumentationPath { get; }

  /// <summary>
  /// Setting IDs shared by SettingDefinitions, LoadConnectionSettings and the OnSettingBrowsing
  /// switch; the three must use the same strings.
  /// </summary>
  private const string ENVIRONMENT = "Environment";

  private const string GATEWAY_ID = "GatewayId";

  private const string PUBLIC_KEY = "PublicKey";

  private const string SECRET_KEY = "SecretKey";

  public ActionResult Heartbeat(IBasicContext context)
  {
    return ActionResult.Success;
  }

  public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
  {
    service_collection.AddSharedUI();
    return ActionResult.Success;
  }

  public ActionResult Unload(IBasicContext context)
  {
    return ActionResult.Success;
  }

  public void RegisterActions(IBasicContext context, IConnectorActions actions)
  {
    // Each factory passes this connector so the action can call CreateClient with its connection
    // settings.
    actions.RegisterType<IKfiBrowse, AddCustomerBrowse>(() => new AddCustomerBrowse(this),
      new ActionDescription("AddCustomer", "Add a New Customer", "Add a new Customer and return a token."));
    actions.RegisterType<IKfiBrowse, AddCardtoVaultBrowse>(() => new AddCardtoVaultBrowse(this),
      new ActionDescription("AddCardtoVault", "Add Card to Vault",
        "Add a new Card to the Vault and return a token."));
    actions.RegisterType<IKfiBrowse, GatewayBrowse>(() => new GatewayBrowse(this),
      new ActionDescription("GatewayBrowse", "Browse for Gateways", "Browse Paydock for a Gateway."));
  }

  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    // The two browse settings below, Gateway Id and Secret Key, get their values through this
    // handler.
    setting_definitions.SettingBrowsing += OnSettingBrowsing;

    // Defaults to "Sandbox"; the allowed values come from EnvironmentTypes.ENVIRONMENTS and are
    // parsed back in LoadConnectionSettings.
    setting_definitions.AddListSetting(ENVIRONMENT, "Paydock Environment",
      "The Environment for the Paydock instance", ConnectorEditModes.ReadWriteSetup, "Sandbox",
      EnvironmentTypes.ENVIRONMENTS);

    setting_definitions.AddBrowseSetting(GATEWAY_ID, "Gateway Id", "");
    setting_definitions.AddTextSetting(PUBLIC_KEY, "Public Key", "");
    setting_definitions.AddBrowseSetting(SECRET_KEY, "Secret Key", "");

    return true;
  }

  /// <summary>
  /// Load the Form settings
  /// </summary>
  /// <param name="action_settings">Form Settings</param>
  /// <returns>ConnectionSettings</returns>
  public static ConnectionSettings LoadConnectionSettings(ISettings action_settings)
  {
    // The secret key is held encrypted in settings and decrypted here, pairing with
    // EncryptPassword in OnSettingBrowsing; the other values are used as stored.
    var connection_settings = new ConnectionSettings
    {
      Environment = EnvironmentTypes.Parse(action_settings[ENVIRONMENT].Value),
      GatewayId = action_settings[GATEWAY_ID].Value,
      PublicKey = action_settings[PUBLIC_KEY].Value,
      SecretKey = PasswordEncrypt.DecryptPassword(action_settings[SECRET_KEY].Value)
    };

    return connection_settings;
  }

  private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
  {
    try
    {
      switch (e.CurrentSetting.Id)
      {
        case SECRET_KEY:
          var passwordDetail = new PasswordView();
          passwordDetail.InputTooltip = "Enter API Key:";
          var result = passwordDetail.ShowDialog();
          // ShowDialog returns a nullable bool, so anything but true cancels the edit and keeps
          // the old value.
          if (result == true)
          {
            e.NewValue = PasswordEncrypt.EncryptPassword(passwordDetail.Password);
          }
          else
          {
            e.Cancel = true;
          }

          break;
        case GATEWAY_ID:
          // On failure the bool overload has already logged a user message; the handler returns
          // here without setting Cancel.
          if (!CreateClient(e.Context, e.ConnectionSettings, out var client))
          {
            return;
          }

          // Blocks on the async call because the event handler is synchronous.
          var gateways = client.GetGatewaysAsync().GetAwaiter().GetResult();
          if (!gateways.Success)
          {
            e.Cancel = true;
            break;
          }

          // Ids and names are projected in the same order, so a list index picked from names
          // selects the matching id: choosing the second name returns values[1].
          var values = gateways.Value.Select(x => x._id).ToList();
          var names = gateways.Value.Select(x => x.name).ToList();

          if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Gateway", "", names,
                (IEnumerable<int>?)null,
                false, out var selected_gateways, null, e.Context.OwnerWindowHandle) ==
              ActionResult.Success)
          {
            // Takes the first selected index and stores that gateway's id.
            e.NewValue = values[selected_gateways.First()];
          }
          else
          {
            e.Cancel = true;
          }

          break;
        default:
          // No other setting has a browse editor here, so the browse is cancelled.
          e.Cancel = true;
          break;
      }
    }
    catch (Exception ex)
    {
      // Errors from the dialog, the client or the gateway call are logged and cancel the edit.
      e.Context.Logger.LogWarning(ex, ex.ToString());
      e.Cancel = true;
    }
  }

  /// <summary>
  /// Wraps the tuple overload for callers that want a bool: failures are shown to the user and the
  /// client comes back null.
  /// </summary>
  internal bool CreateClient(IContext context, ISettings connection_settings, out PaydocksClient paydocks_client)
  {
    var result = CreateClient(context, connection_settings);

    paydocks_client = result.PaydocksClient;
    if (result.Success == false)
    {
      context.LogUserErrorMessage(result.ErrorMessage);
    }

    return result.Success;
  }

  /// <summary>
  /// Returns a failure tuple instead of throwing. The public key is checked first, then the secret
  /// key. Any exception, such as one from decryption or environment parsing, becomes a failure
  /// carrying the full exception text.
  /// </summary>
  internal (bool Success, string ErrorMessage, PaydocksClient PaydocksClient) CreateClient(IContext context,
    ISettings connection_settings)
  {
    try
    {
      var settings = LoadConnectionSettings(connection_settings);

      if (string.IsNullOrEmpty(settings.PublicKey))
      {
        context.Logger.LogWarning($"Public Key '{settings.PublicKey}' is required");
        return (false, $"Public Key '{settings.PublicKey}' is required", null);
      }

      if (string.IsNullOrEmpty(settings.SecretKey))
      {
        context.Logger.LogWarning($"Secret Key '{settings.SecretKey}' is required");
        return (false, $"Secret Key '{settings.SecretKey}' is required", null);
      }

      context.Logger.LogInformation($"Creating PaydocksClient");
      var client = new PaydocksClient(context.Logger, settings.Environment, settings.PublicKey, settings.SecretKey);

      return (true, string.Empty, client);
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      return (false, $"{ex}", null);
    }
  }

  /// <summary>
  /// Success means a client could be built and the gateway list call succeeded; that call's error
  /// message is passed straight through.
  /// </summary>
  public async Task<(bool, string?)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
  {
    try
    {
      var result = CreateClient(context, connection_settings);
      if (result.Success == false)
      {
        return (false, result.ErrorMessage);
      }
      var gateways = await result.PaydocksClient.GetGatewaysAsync().ConfigureAwait(false);
      return (gateways.Success, gateways.ErrorMessage);
    }
    catch (OperationCanceledException)
    {
      // Cancellation is rethrown so the caller sees it, while other exceptions become a failed
      // result with the exception message.
      throw;
    }
    catch (Exception ex)
    {
      return (false, ex.Message);
    }
  }
}
