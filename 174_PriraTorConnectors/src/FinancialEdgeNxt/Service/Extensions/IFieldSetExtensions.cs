/*
 * Turns the child field sets of an uploaded field set into typed objects. It sorts the children by
 * name with NaturalComparer, skips ignored ones and ones built from a template other than
 * template_name, and passes each remaining child to the caller's parser. The results stay in
 * sorted order.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Extensions
{
	internal static class IFieldSetExtensions
	{
		public static List<TObject> ReadAsObjectCollection<TObject>(this IFieldSet source, ILogger logger, string template_name, Func<ILogger, IFieldSet, TObject> parser)
		{
			var field_sets = source.FieldSets.OrderBy(i => i.Name, new NaturalComparer());
			var r = new List<TObject>();

			foreach (var field_set in field_sets)
			{
				if (field_set.IsIgnored)
				{
					logger.LogInformation($"Skipping '{field_set.Name}', field set is ignored");
					continue;
				}

				if (field_set.Definition.TemplateName != template_name)
				{
					logger.LogWarning($"Skipping '{field_set.Name}', field set is not derived from template '{template_name}'");
					continue;
				}

				logger.LogInformation($"Processing '{field_set.Name}'");
				// An exception from the parser is not caught, so it ends the loop and propagates;
				// if no child qualifies, an empty list is returned.
				r.Add(parser(logger, field_set));
			}

			return r;
		}
	}
}
