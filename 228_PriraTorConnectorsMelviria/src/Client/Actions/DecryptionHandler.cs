/*
 * Decrypts the configured patient id on the client and replaces the contents of display_values
 * with the single decrypted number.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Melviria.Library;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Connectors.Melviria.Client.Actions
{
	internal class DecryptionHandler : IEncryptHandler
	{
		public ActionResult DoAction(IContext context, List<string> display_values, string patient_id, int? seed)
		{
			context.Logger.LogInformation($"Decrypting patient id '{patient_id}'");

			// Clear the Values List
			display_values.Clear();

			// Add the value
			display_values.Add(PatientUtil.DecryptPatientId(patient_id, seed).ToString());

			// Reached only when decryption succeeds. DecryptPatientId throws otherwise, after
			// display_values has already been cleared, and the caller's catch returns
			// InvalidSettingsValue.
			return ActionResult.Success;
		}
	}
}
