/*
 * Supplies lookup values naming the employees returned by the Affinity API. It follows the same
 * steps as the document type lookup: build a client, list employees, project each one to a lookup
 * entry, and turn any failure or exception into an error result instead of throwing.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class LookupEmployees : ILookup
{
	private readonly Connector _connector;

	public LookupEmployees(Connector connector)
	{
		this._connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		return true;
	}

	public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
	{
		try
		{
			// The 200 fills the argument that SearchAction sets from its MaxResults setting.
			StatusCodes status_code = this._connector.CreateClient(context, connection_settings, out var client, out var error_message, 200);
			if (status_code != StatusCodes.Success)
			{
				return new LookupValuesResult(status_code, error_message);
			}

			var result = await client.ListEmployeesAsync<BasePaginatedRequest>(null).ConfigureAwait(continueOnCapturedContext: false);
			if (!result.Success)
			{
				return new LookupValuesResult(StatusCodes.Error, result.ErrorMessage);
			}

			// The employee's Name is both label and value, so employees who share a name give
			// entries that cannot be told apart.
			var values = from employee in result.Value.Items
						 select new LookupValue
						 {
							 Name = employee.Name,
							 Value = employee.Name
						 };

			return new LookupValuesResult(StatusCodes.Success, values);
		}
		catch (ApiException ex)
		{
			// ApiException is caught first so its status maps through GetServiceStatusCode; any
			// other exception falls to the handler below and reports StatusCodes.Error.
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
