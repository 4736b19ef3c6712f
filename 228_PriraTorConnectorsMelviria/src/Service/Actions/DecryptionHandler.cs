/*
 * Service-side decrypt handler that returns the decrypted patient id as the single value of a
 * successful lookup result.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Melviria.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Melviria.Service.Actions
{
	internal class DecryptionHandler : IEncryptHandler
	{
		public LookupValuesResult DoAction(IContext context, string patient_id, int? seed)
		{
			context.Logger.LogInformation($"Decrypting patient id '{patient_id}'");

			// Exceptions from DecryptPatientId are not caught here; Encryption.LookupValuesAsync
			// turns them into InvalidParameter results.
			return new LookupValuesResult(StatusCodes.Success, [PatientUtil.DecryptPatientId(patient_id, seed).ToString()]);
		}
	}
}
