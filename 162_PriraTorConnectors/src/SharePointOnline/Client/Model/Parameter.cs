/*
 * Builds an initiation parameter from field values. The base class claims the fields whose first
 * key names an InitiationParameterFields member and removes them from the caller's list. If any
 * fields remain, an exception lists their keys.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
	internal class Parameter : ModelBase<InitiationParameterFields>
	{
		private Parameter(int key_number, ILogger logger) : base(key_number, logger)
		{
		}
		internal static Parameter Parse(int key_number, List<FieldValue> field_values, ILogger logger)
		{
			var parameter = new Parameter(key_number, logger);

			parameter.ParseAndRemoveFields(field_values);

			if (field_values.Count > 0)
			{
				throw new Exception($"Invalid initiation parameter fields detected: \n\n{string.Join("\n", field_values.Select(field => field.Keys.Peek()))}");
			}

			return parameter;
		}
	}
}
