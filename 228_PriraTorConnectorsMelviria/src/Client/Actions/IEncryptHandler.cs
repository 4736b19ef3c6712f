/*
 * Shared contract that lets the client Encryption action delegate to either the encrypt handler or
 * the decrypt handler.
 */
using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Connectors.Melviria.Client.Actions
{
	internal interface IEncryptHandler
	{
		ActionResult DoAction(IContext context, List<string> display_values, string patient_id, int? seed);
	}
}
