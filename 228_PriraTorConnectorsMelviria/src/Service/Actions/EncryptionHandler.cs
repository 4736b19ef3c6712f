/*
 * Service encrypt handler that checks the patient id is a whole number and returns its encrypted
 * form as the single value of a successful lookup.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Melviria.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Melviria.Service.Actions
{
	internal class EncryptionHandler : IEncryptHandler
	{
		public LookupValuesResult DoAction(IContext context, string patient_id, int? seed)
		{
			// Convert to a long
			if (long.TryParse(patient_id, out long patient_id_long) == false)
			{
				context.Logger.LogWarning($"Patient ID is not a valid number '{patient_id}'");

				// Non-numeric ids such as "12a" end here. A numeric id with leading zeros such as
				// "007" parses to 7 and is encrypted as "7".
				return new LookupValuesResult(StatusCodes.InvalidParameter, $"Patient ID is not a valid number '{patient_id}'");
			}


			context.Logger.LogInformation($"Encrypting patient id '{patient_id}'");

			// Encrypt
			return new LookupValuesResult(StatusCodes.Success, [PatientUtil.EncryptPatientId(patient_id_long, seed)]);
		}
	}
}
