/*
 * Adds a card to a Merchant Warrior vault as a generated-new KFI field. ShowBrowseDialog asks the
 * Connector for a TokenPaymentsClient built from the connection settings, reads and checks the
 * card fields, calls AddCardAsync and puts the returned card ID into display_values.
 * SettingDefinitions declares the setting IDs that ShowBrowseDialog later reads back, so the
 * constants at the end serve both places. Every failure is logged, shown to the user and returned
 * as ActionResult.Error, whether it is a bad setting, a non-zero response code or an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.MerchantWarrior.Library;
using PriraTor.Connectors.MerchantWarrior.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.MerchantWarrior.Client.Actions;

/// <summary>
/// Holds only the connector. A client is built anew on every ShowBrowseDialog call from the
/// settings passed in, so nothing is cached between calls.
/// </summary>
internal class AddCardBrowseProvider : IKfiBrowse
{
	// ===================================================================================
	// Private Fields
	// ===================================================================================

	private readonly Connector _connector;

	// ===================================================================================
	// Constructor
	// ===================================================================================

	public AddCardBrowseProvider(Connector connector)
	{
		_connector = connector ?? throw new ArgumentNullException(nameof(connector));
	}

	// ===================================================================================
	// IKfiBrowse
	// ===================================================================================

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		// False matches ShowBrowseDialog, which fills only display_values and leaves hidden_values
		// untouched.
		returns_hidden_data = false;
		return ActionResult.Success;
	}

	public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
	{
		throw new NotSupportedException();
	}

	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.GeneratedNew;
		return ActionResult.Success;
	}

	// ===================================================================================
	// IActionProvider
	// ===================================================================================

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// The list offers Global and Local, with Local as the default. ShowBrowseDialog treats any
		// value other than exactly Global as the local vault.
		setting_definitions.AddListSetting(VAULT_TYPE, "Vault", "The vault to add the card to.", ConnectorEditModes.Read, LOCAL_VAULT, VAULT_TYPES);
		setting_definitions.AddTextSetting(CARD_NAME, "Card Name", "[Mandatory] The card name. Must be between 3 and 255 characters in length.");
		setting_definitions.AddTextSetting(CARD_NUMBER, "Card Number", "[Mandatory] The card number with no spaces. Must be between 13 and 16 digits in length.");
		setting_definitions.AddTextSetting(EXPIRY_DATE, "Expiry Date", "[Mandatory] The card expiry date formatted as MM/YY.");
		setting_definitions.AddTextSetting(EMAIL_ADDRESS, "Email Address", "[Optional] The email address.");
		setting_definitions.AddTextSetting(CONTACT_NUMBER, "Contact Number", "[Optional] The contact number. Must be in a valid Australian or International mobile number format.");
		return true;
	}

	// ===================================================================================
	// Browse
	// ===================================================================================

	public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
	{
		// This outer try turns any exception into a logged user error and ActionResult.Error,
		// including ones from CreateClient and the rethrow below.
		try
		{
			//
			// Create the Merchant Warrior client from the configuration
			//
			if (!_connector.CreateClient(context, connection_settings, out var token_client))
				return ActionResult.Error;

			//
			// Gather and validate the method parameters
			//
			bool global_vault = (kfi_field_settings[VAULT_TYPE].Value == GLOBAL_VAULT);

			// Placeholders are replaced before the checks, so the length and format rules apply to
			// the substituted text rather than the raw setting.
			string card_name = context.ReplacePlaceholders(kfi_field_settings[CARD_NAME].Value);
			string card_number = context.ReplacePlaceholders(kfi_field_settings[CARD_NUMBER].Value);
			string expiry_date = context.ReplacePlaceholders(kfi_field_settings[EXPIRY_DATE].Value);

			// The bounds are inclusive: a 3-character name passes, while 2 or 256 characters fail.
			if (string.IsNullOrEmpty(card_name) || card_name.Length < 3 || card_name.Length > 255)
			{
				context.Logger.LogWarning("Card Name must be between 3 and 255 characters in length");
				context.LogUserErrorMessage("Card Name must be between 3 and 255 characters in length.");
				return ActionResult.Error;
			}

			// The range is inclusive on character count: 12 fails, 13 and 16 pass, and 17 fails.
			if (string.IsNullOrEmpty(card_number) || card_number.Length < 13 || card_number.Length > 16)
			{
				context.Logger.LogWarning("Card Number must be between 13 and 16 digits in length");
				context.LogUserErrorMessage("Card Number must be between 13 and 16 digits in length.");
				return ActionResult.Error;
			}

			// Requiring exactly five characters with '/' at index 2 guarantees that both halves of
			// the split below are two characters long. That is why indexing [0] and [1] of
			// expiry_month and expiry_year cannot go out of range.
			if (string.IsNullOrEmpty(expiry_date) || expiry_date.Length != 5 || expiry_date[2] != '/')
			{
				context.Logger.LogWarning("Expiry Date must be formatted as MM/YY");
				context.LogUserErrorMessage("Expiry Date must be formatted as MM/YY.");
				return ActionResult.Error;
			}

			string expiry_month = expiry_date.Split('/')[0];
			string expiry_year = expiry_date.Split('/')[1];

			if (!char.IsDigit(expiry_month[0]) || !char.IsDigit(expiry_month[1]))
			{
				context.Logger.LogWarning("Expiry Date MM contains invalid characters");
				context.LogUserErrorMessage("Expiry Date MM contains invalid characters.");
				return ActionResult.Error;
			}

			if (!char.IsDigit(expiry_year[0]) || !char.IsDigit(expiry_year[1]))
			{
				context.Logger.LogWarning("Expiry Date YY contains invalid characters");
				context.LogUserErrorMessage("Expiry Date YY contains invalid characters.");
				return ActionResult.Error;
			}

			// Empty optional values become null because AddCardAsync adds cardEmail and
			// cardContact only for non-null arguments. A blank setting therefore leaves the
			// parameter out of the request instead of sending it empty.
			string email_address = context.ReplacePlaceholders(kfi_field_settings[EMAIL_ADDRESS].Value);
			if (string.IsNullOrEmpty(email_address))
				email_address = null;

			string contact_number = context.ReplacePlaceholders(kfi_field_settings[CONTACT_NUMBER].Value);
			if (string.IsNullOrEmpty(contact_number))
				contact_number = null;

			try
			{
				// Task.Run with .Result blocks this synchronous action until the request finishes.
				// Any exception from the request arrives wrapped in an AggregateException, which
				// is handled below.
				AddCardResponse response = Task.Run(async () => await token_client.AddCardAsync(card_name, card_number, expiry_month, expiry_year, global_vault, email_address, contact_number)).Result;
				// Only a response code of 0 counts as success. Any other code is reported to the
				// user with the server's message.
				if (response.ResponseCode == 0)
				{
					context.Logger.LogInformation($"Response Code = '{response.ResponseCode}'");
					context.Logger.LogInformation($"Response Message = '{response.ResponseMessage}'");
					context.Logger.LogInformation($"Card ID = '{response.CardId}'");
					context.Logger.LogInformation($"Card Key = '{response.CardKey}'");
					context.Logger.LogInformation($"IVR Card ID = '{response.IvrCardId}'");
					context.Logger.LogInformation($"Card Number = '{response.CardNumber}'");

					// Clearing first leaves exactly one display value, the new card ID.
					display_values.Clear();
					display_values.Add(response.CardId);

					return ActionResult.Success;
				}
				else
				{
					context.Logger.LogWarning($"Response Code = '{response.ResponseCode}'");
					context.Logger.LogWarning($"Response Message = '{response.ResponseMessage}'");
					context.LogUserErrorMessage($"Add card failed - {response.ResponseMessage} [{response.ResponseCode}].");
					return ActionResult.Error;
				}
			}
			catch (AggregateException aggregate_ex)
			{
				// Flatten unwraps nested aggregates, and InnerException is the first inner
				// exception. The outer catch therefore logs and shows that exception's own message
				// instead of the aggregate's text.
				throw aggregate_ex.Flatten().InnerException!;
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage("Add card error - " + ex.Message);
			return ActionResult.Error;
		}
	}

	// ===================================================================================
	// Constants
	// ===================================================================================

	private const string VAULT_TYPE = "VaultType";
	private const string CARD_NAME = "CardName";
	private const string CARD_NUMBER = "CardNumber";
	private const string EXPIRY_DATE = "ExpiryDate";
	private const string EMAIL_ADDRESS = "EmailAddress";
	private const string CONTACT_NUMBER = "ContactNumber";

	private const string GLOBAL_VAULT = "Global";
	private const string LOCAL_VAULT = "Local";

	/// <summary>
	/// These are the choices handed to the Vault list setting, in this order.
	/// </summary>
	private readonly string[] VAULT_TYPES = [GLOBAL_VAULT, LOCAL_VAULT];

	// ===================================================================================
}
