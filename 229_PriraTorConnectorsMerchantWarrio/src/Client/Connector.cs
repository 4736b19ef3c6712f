/*
 * Defines the Merchant Warrior connector: it declares the connection settings, registers the
 * add-card action and builds a TokenPaymentsClient from those settings when an action asks. The
 * API key is captured in a password dialog and stored encrypted with PasswordEncrypt. CreateClient
 * decrypts it before use, so storing and reading must keep using that matching pair.
 */
using System;
using System.Windows;
using PriraTor.Connectors.MerchantWarrior.Security;
using PriraTor.Connectors.MerchantWarrior.UI.Views;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.MerchantWarrior.Client;

public class Connector : IConnector
{
	// ===================================================================================
	// IConnector
	// ===================================================================================

	public string Id => "MerchantWarrior";
	public string DisplayName => "Merchant Warrior";
	public string Description => "Merchant Warrior connector for card tokenistation";
	public string DocumentationPath { get; }

	public ActionResult Heartbeat(IBasicContext context)
	{
		return ActionResult.Success;
	}

	public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
	{
		return ActionResult.Success;
	}

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// The factory passes this connector to each new AddCardBrowseProvider, which calls back
		// into CreateClient with its own connection settings.
		actions.RegisterType<IKfiBrowse, Actions.AddCardBrowseProvider>
		(
			() => new Actions.AddCardBrowseProvider(this),
			new ActionDescription
			(
				"AddCard",
				"Add New Card to Vault",
				"Add a new card to the Merchant Warrior Vault and return a token."
			)
		);
	}

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// This is the default base address; TokenPaymentsClient appends /token/ to whatever
		// address is set here.
		setting_definitions.AddTextSetting(SERVICE_ADDRESS, "Service Address", "", ConnectorTextBoxValidations.None, "https://api.merchantwarrior.com/");
		setting_definitions.AddTextSetting(MERCHANT_UUID, "Merchant UUID", "");
		setting_definitions.AddBrowseSetting(API_KEY, "API Key", "",
			ConnectorBrowseButtons.None, ConnectorEditModes.Read);

		// Browsing any setting raises this event. OnSettingBrowsing acts only on the API key and
		// ignores the rest.
		setting_definitions.SettingBrowsing += OnSettingBrowsing;

		return true;
	}

	public ActionResult Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}

	// ===================================================================================
	// Browse API Key
	// ===================================================================================

	private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
	{
		try
		{
			if (e.CurrentSetting.Id == API_KEY)
			{
				var view = new PasswordView();
				view.InputTooltip = "Enter API Key:";
				// ShowDialog returns true only when OK set DialogResult; any other close sets
				// Cancel. An empty password encrypts to null, so NewValue becomes null and
				// CreateClient later reports the key as required.
				if (view.ShowDialog() == true)
					e.NewValue = PasswordEncrypt.EncryptPassword(view.Password);
				else
					e.Cancel = true;
			}
		}
		catch (Exception ex)
		{
			e.Context.Logger.LogWarning(ex, ex.ToString());
			e.Cancel = true;
		}
	}

	// ===================================================================================
	// Client Creation
	// ===================================================================================

	internal bool CreateClient(IContext context, ISettings connection_settings, out Library.TokenPaymentsClient? client)
	{
		client = null;
		string service_address = connection_settings[SERVICE_ADDRESS].Value;
		string merchant_uuid = connection_settings[MERCHANT_UUID].Value;
		// The stored value is Base64 ciphertext from OnSettingBrowsing. An empty value decrypts to
		// null and fails the key check below. Text that is not valid Base64 makes
		// Convert.FromBase64String throw here, which ShowBrowseDialog's catch reports.
		string api_key = PasswordEncrypt.DecryptPassword(connection_settings[API_KEY].Value);

		// The checks run in the order address, UUID, key. The first failure returns false with
		// client still null.
		if (!Uri.TryCreate(service_address, UriKind.Absolute, out var base_address))
		{
			context.Logger.LogWarning($"Service address '{service_address}' is not a valid URI");
			context.LogUserErrorMessage($"Service address '{service_address}' is not a valid URI.");
			return false;
		}

		if (string.IsNullOrEmpty(merchant_uuid))
		{
			context.Logger.LogWarning($"Merchant UUID '{merchant_uuid}' is required");
			context.LogUserErrorMessage($"Merchant UUID '{merchant_uuid}' is required.");
			return false;
		}

		if (string.IsNullOrEmpty(api_key))
		{
			context.Logger.LogWarning($"API Key '{api_key}' is required");
			context.LogUserErrorMessage($"API Key '{api_key}' is required.");
			return false;
		}

		context.Logger.LogInformation("Creating TokenPaymentsClient");

		client = new Library.TokenPaymentsClient(context.Logger, base_address, merchant_uuid, api_key);
		return true;
	}

	// ===================================================================================
	// Constants
	// ===================================================================================

	private const string SERVICE_ADDRESS = "ServiceAddress";
	private const string MERCHANT_UUID = "MerchantUuid";
	private const string API_KEY = "ApiKey";

	// ===================================================================================
}
