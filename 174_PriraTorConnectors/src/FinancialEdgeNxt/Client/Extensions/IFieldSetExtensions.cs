/*
 * Turns the child field sets of an upload field set into a list of parsed objects. Children are
 * visited in natural name order. Ignored children and children built from a different template are
 * skipped, and each skip is logged. The caller's parser maps each remaining child, and the list
 * keeps that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Extensions
{
  internal static class IFieldSetExtensions
  {
    public static List<TObject> ReadAsObjectCollection<TObject>(this IFieldSet source, ILogger logger, string template_name, Func<ILogger, IFieldSet, TObject> parser)
    {
      // Sorting with NaturalComparer rather than by raw position fixes the order of the output
      // list.
      var field_sets = source.FieldSets.OrderBy(i => i.Name, comparer: new NaturalComparer());
      var result = new List<TObject>();
      foreach (var field_set in field_sets) {
        if (field_set.IsIgnored) {
          logger.LogInformation($"Skipping '{field_set.Name}', field set is ignored");
          continue;
        }

        // A template mismatch is logged as a warning and skipped, not treated as an error.
        if (field_set.Definition.TemplateName != template_name) {
          logger.LogWarning($"Skipping '{field_set.Name}', field set is not derived from template '{template_name}'");
          continue;
        }

        logger.LogInformation($"Processing '{field_set.Name}'");
        result.Add(parser.Invoke(logger, field_set));
      }

      return result;
    }
  }
}
