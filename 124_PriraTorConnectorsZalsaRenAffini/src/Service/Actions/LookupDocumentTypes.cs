/*
 * Supplies lookup values built from the document type codes returned by the Affinity API. It
 * builds an API client from the connection settings, fetches all document types and turns each one
 * into a lookup entry. A failed client creation, an unsuccessful API result or a thrown exception
 * each becomes a failing LookupValuesResult instead of propagating.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class LookupDocumentTypes : ILookup
{
	private readonly Connector _connector;

	public LookupDocumentTypes(Connector connector)
	{
		this._connector = connector;
	}

	/// <summary>
	/// This lookup defines no settings; it only reports success.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		return true;
	}

	public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
	{
		try
		{
			// The 200 fills the same argument that SearchAction sets from its Max Results setting.
			StatusCodes status_code = this._connector.CreateClient(context, connection_settings, out var client, out var error_message, 200);
			if (status_code != StatusCodes.Success)
			{
				return new LookupValuesResult(status_code, error_message);
			}

			var result = await client.ListAllDocumentTypesAsync<BasePaginatedRequest>(null).ConfigureAwait(continueOnCapturedContext: false);
			if (!result.Success)
			{
				return new LookupValuesResult(StatusCodes.Error, result.ErrorMessage);
			}

			// Each document type's Code serves as both the shown name and the stored value; the
			// projection is lazy, so it runs only when the result is enumerated.
			var values = from document_type in result.Value.Items
						 select new LookupValue
						 {
							 Name = document_type.Code,
							 Value = document_type.Code
						 };

			return new LookupValuesResult(StatusCodes.Success, values);
		}
		catch (ApiException ex)
		{
			context.Logger.LogWarning((Exception?)ex, ex.ToString());
			return new LookupValuesResult(ex.GetServiceStatusCode(), ex.Message);
		}
		catch (Exception ex2)
		{
			context.Logger.LogWarning(ex2, ex2.ToString());
			return new LookupValuesResult(StatusCodes.Error, ex2.Message);
		}
	}
}
