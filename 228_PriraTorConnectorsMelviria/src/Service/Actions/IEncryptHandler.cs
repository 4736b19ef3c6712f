/*
 * Contract that lets the service Encryption lookup delegate to either the encrypt handler or the
 * decrypt handler.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;

namespace PriraTor.Connectors.Melviria.Service.Actions
{
	internal interface IEncryptHandler
	{
		LookupValuesResult DoAction(IContext context, string patient_id, int? seed);
	}
}
