/*
 * Looks up a vendor's default 1099 box numbers through the accounts payable client.
 * SettingDefinitions adds a Vendor Id text setting, and LookupItemsAsync reads that setting back
 * and parses it as an integer. It then creates a client, fetches the vendor's 1099 information and
 * returns its DefaultBoxNumbers. Each item is displayed and output as number, state and percent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Blackbaud.SkyApi.AccountsPayable;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;

class VendorDefaultBoxNumbersLookup : LookupProviderBase<VendorDefaultBoxNumber>
{
	const string VENDOR_ID = "VendorId";

	public VendorDefaultBoxNumbersLookup(Connector connector): base(connector)
	{
	}

	public override bool SettingDefinitions(IContext context, ISettings lookup_settings)
	{
		// The key is VENDOR_ID, so LookupItemsAsync reads back the same setting the user filled
		// in.
		lookup_settings.AddTextSetting(VENDOR_ID, "Vendor Id", "Id of the vendor to query for 1099 info");

		return base.SettingDefinitions(context, lookup_settings);
    }

    protected override string DefaultDisplayValueFormat => "{Number} | {State} | {Percent}";
    protected override string DefaultOutputValueFormat => "{Number} | {State} | {Percent}";

    protected override async Task<IEnumerable<VendorDefaultBoxNumber>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
    {
        string vendor_id_value = lookup_settings[VENDOR_ID].Value;
		// Input such as "" or "12a" throws before any client is created, while "42" passes with
		// vendor_id set to 42.
		if(String.IsNullOrEmpty(vendor_id_value) || ! int.TryParse(vendor_id_value, out int vendor_id))
			throw new Exception("A valid Vendor ID is required to lookup default box numbers");
        
        using SkyApi.AccountsPayableClient client = Connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation);

		context.Logger.LogInformation("Getting Vendor {VendorId} 1099 Information", vendor_id);

		var vendor_info = await client.Get1099InfoSingleVendorAsync(vendor_id).ConfigureAwait(false);

		return vendor_info.DefaultBoxNumbers.AsEnumerable();
    }
}
