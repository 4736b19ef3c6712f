/*
 * Implements the "Add Card to Vault" browse action. It defines three text settings for card name,
 * number and expiry, validates and parses them, and sends a vault request through a Paydock client
 * obtained from the shared Connector. ShowBrowseDialog drives the flow: LoadSettings turns the
 * placeholder-expanded settings into an AddCardtoVaultBrowseSettings record, and
 * CreateVaultRequest maps that record onto the SDK request. The returned vault token then becomes
 * the single display value. The field is reported as plain text with no hidden data, so the token
 * travels in display_values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Tools;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Paydock.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Paydock.Client.Actions;

internal class AddCardtoVaultBrowse : IKfiBrowse
{
  /// <summary>
  /// Setting IDs: SettingDefinitions registers them and LoadSettings reads them back by the same
  /// keys, so each pair must match.
  /// </summary>
  private const string CARD_NAME = "CardName";

  private const string CARD_NUMBER = "CardNumber";

  private const string EXPIRY_DATE = "ExpiryDate";
  
  public AddCardtoVaultBrowse(Connector connector)
  {
    _connector = connector ?? throw new ArgumentNullException(nameof(connector));
  }

  public ActionResult FieldReturnsHiddenData(IContext context,
    ISettings connection_settings,
    ISettings kfi_field_settings, out bool returns_hidden_data)
  {
    returns_hidden_data = false;
    return ActionResult.Success;
  }

  public ActionResult GetFieldValues(IContext context, ISettings connection_settings,
    ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
  {
    throw new NotSupportedException();
  }

  public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings,
    ISettings kfi_field_settings, out KfiFieldTypes field_type)
  {
    // The vault token is returned as plain text rather than as a typed value.
    field_type = KfiFieldTypes.Text;
    return ActionResult.Success;
  }

  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    setting_definitions.AddTextSetting(CARD_NAME, "Card Name",
      "[Mandatory] The card name. Must be between 3 and 255 characters in length.");
    setting_definitions.AddTextSetting(CARD_NUMBER, "Card Number",
      "[Mandatory] The card number with no spaces. Must be between 13 and 16 digits in length.");
    setting_definitions.AddTextSetting(EXPIRY_DATE, "Expiry Date",
      "[Mandatory] The card expiry date formatted as MM/YY.");

    return true;
  }

  /// <summary>
  /// Load the Form settings
  /// </summary>
  /// <param name="context"></param>
  /// <param name="action_settings">Form Settings</param>
  /// <returns>AddCardtoVaultBrowseSettings</returns>
  /// <exception cref="ArgumentOutOfRangeException">Throws ArgumentOutOfRangeException when card name is not in range or card number not in range.</exception>
  private static AddCardtoVaultBrowseSettings LoadSettings(IContext context, ISettings action_settings)
  {
    // Placeholders are expanded before validation, so the length limits apply to the final text,
    // not to the template.
    var cardName =
      context.ReplacePlaceholders(action_settings[CARD_NAME].Value);
    // Accepts 3 to 255 characters; null or empty fails the same way as too short.
    if (string.IsNullOrEmpty(cardName) ||
        cardName.Length < 3 ||
        cardName.Length > 255)
    {
      throw new ArgumentOutOfRangeException("Card Name must be between 3 and 255 characters in length.");
    }

    var cardNumber =
      context.ReplacePlaceholders(action_settings[CARD_NUMBER].Value);
    // The test is on length alone, 13 to 16 characters: a 16-character number passes, while a
    // 12-character one throws.
    if (string.IsNullOrEmpty(cardNumber) ||
        cardNumber.Length < 13 ||
        cardNumber.Length > 16)
    {
      throw new ArgumentOutOfRangeException("Card Number must be between 13 and 16 digits in length.");
    }

    var expiryDate =
      context.ReplacePlaceholders(action_settings[EXPIRY_DATE].Value);
    // Exactly five characters with '/' at index 2, so "07/26" passes while "7/26" or "07-26"
    // throw. This also guarantees both Split parts are two characters long, which the IsDigit
    // calls at indexes 0 and 1 depend on.
    if (string.IsNullOrEmpty(expiryDate) ||
        expiryDate.Length != 5 ||
        expiryDate[2] != '/')
    {
      throw new ArgumentException("Expiry Date must be formatted as MM/YY.");
    }
    // For "07/26" the month part is "07".
    var expiryDateMonth = expiryDate.Split('/')[0];
    if (!Char.IsDigit(expiryDateMonth, 0) ||
        !Char.IsDigit(expiryDateMonth, 1))
    {
      throw new ArgumentException("Expiry Date must be formatted as MM/YY.");
    }

    // For "07/26" the year part is "26".
    var expiryDateYear = expiryDate.Split('/')[1];
    if (!Char.IsDigit(expiryDateYear, 0) ||
        !Char.IsDigit(expiryDateYear, 1))
    {
      throw new ArgumentException("Expiry Date YY contains invalid characters.");
    }

    // The combined expiry string is kept alongside its parts, but CreateVaultRequest sends only
    // the month and year.
    var addCardtoVaultBrowseSettings = new AddCardtoVaultBrowseSettings
    {
      CardName = cardName,
      CardNumber = cardNumber,
      ExpiryDate = expiryDate,
      ExpiryDateMonth = expiryDateMonth,
      ExpiryDateYear = expiryDateYear
    };

    return addCardtoVaultBrowseSettings;
  }

  /// <summary>
  /// Convert from the form settings to typed request data.
  /// </summary>
  /// <param name="addCardtoVaultBrowseSettings">Add card to vault form settings</param>
  /// <returns>VaultRequest data</returns>
  private static Paydock_dotnet_sdk.Models.VaultRequest CreateVaultRequest(
    AddCardtoVaultBrowseSettings addCardtoVaultBrowseSettings)
  {
    return new Paydock_dotnet_sdk.Models.VaultRequest()
    {
      card_name = addCardtoVaultBrowseSettings.CardName,
      card_number = addCardtoVaultBrowseSettings.CardNumber,
      expire_month = addCardtoVaultBrowseSettings.ExpiryDateMonth,
      expire_year = addCardtoVaultBrowseSettings.ExpiryDateYear
    };
  }

  public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings,
    ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
  {
    try
    {
      // Settings are validated before a client is built, so bad input throws into the catch below
      // without any connection work.
      var parsedSettings = LoadSettings(context, kfi_field_settings);

      // On failure, CreateClient has already logged a user-facing message.
      if (!_connector.CreateClient(context, connection_settings, out var client))
      {
        return ActionResult.Error;
      }

      // The request runs only when display_values is null, empty or holds only empty entries, so a
      // field that already holds a token is not vaulted again.
      if (display_values is not { } || !display_values.Any() || display_values is { } && display_values.All(x => string.IsNullOrEmpty(x)))
      {
        // Blocks on the async call because this browse method is synchronous.
        var result = client.AddCardtoVaultAsync(CreateVaultRequest(parsedSettings)).GetAwaiter().GetResult();

        if (result.Success == true)
        {
          var data = result.Value.resource.data;
          context.Logger.LogInformation($"Response Code = '{result.Value.status}'");
          context.Logger.LogInformation($"Vault Token = '{data.vault_token}'");
          context.Logger.LogInformation($"Card Number = '{data.card_number_last4}'");
          // Clearing first leaves the vault token as the list's only entry.
          display_values.Clear();
          display_values.Add(data.vault_token);
          return ActionResult.Success;
        }
        else
        {
          context.Logger.LogWarning(result.ErrorMessage);
          context.LogUserErrorMessage($"Add card failed - {result.ErrorMessage}.");
          return ActionResult.Error;
        }
      }
    }
    catch (Exception ex)
    {
      // Any validation, client or request exception is logged in full, shown to the user by its
      // message only, and ends in Error.
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"Add card error - {ex.Message}");
      return ActionResult.Error;
    }
    
    // Reached when display_values already had a non-empty entry: no request is made and the
    // default ActionResult is returned.
    return default(ActionResult);
  }

  private readonly Connector _connector;
}
