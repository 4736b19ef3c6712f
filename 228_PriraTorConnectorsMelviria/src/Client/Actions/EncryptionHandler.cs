/*
 * Encrypts the patient id on the client after checking that it is a whole number, then replaces
 * display_values with the single encrypted string.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Melviria.Library;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Connectors.Melviria.Client.Actions
{
	internal class EncryptionHandler : IEncryptHandler
	{
		public ActionResult DoAction(IContext context, List<string> display_values, string patient_id, int? seed)
		{
			// Convert to a long
			if (long.TryParse(patient_id, out long patient_id_long) == false)
			{
				context.Logger.LogWarning($"Patient ID is not a valid number '{patient_id}'");
				context.LogUserErrorMessage($"Patient ID is not a valid number '{patient_id}'");

				// Returned before display_values is cleared, so a rejected id leaves earlier
				// values in place. An accepted "00123" parses to 123 and is encrypted as "123".
				return ActionResult.InvalidSettingsValue;
			}


			context.Logger.LogInformation($"Encrypting patient id '{patient_id}'");

			// Clear the Values List
			display_values.Clear();

			// Add the value
			display_values.Add(PatientUtil.EncryptPatientId(patient_id_long, seed));


			return ActionResult.Success;
		}
	}
}
