using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.SharePoint2016.Client.Utility;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Client.Model
{
  /// <summary>
  /// A workflow item.
  /// </summary>
  internal class Workflow : ModelBase<WorkflowFields>
  {
    // The initiation parameters assigned to this workflow.
    private readonly List<Parameter> _initiationParameters;

    /// <summary>
    /// Initializes a workflow item.
    /// </summary>
    internal Workflow(int key_number, ILogger logger)
      : base(key_number, logger)
    {
      _initiationParameters = new List<Parameter>();
    }

    /// <summary>
    /// The initiation parameters assigned to this workflow.
    /// </summary>
    internal List<Parameter> InitiationParameters
    {
      get { return _initiationParameters; }
    }

    /// <summary>
    /// Parse a workflow
    /// </summary>
    internal new static Workflow Parse(int key_number, List<FieldValue> field_values, ILogger logger)
    {
      // An empty field list gives a workflow with no initiation parameters.
      Workflow workflow = new Workflow(key_number, logger);
      // Known workflow fields are parsed and removed here first, so that only indexed sub-fields,
      // such as initiation parameters, reach the grouping below.
      workflow.ParseAndRemoveFields(field_values);

      // Convert the remaining fields to a list, and group them by their name.
      List<IGrouping<string, FieldValue>> field_groups = field_values.GroupBy(delegate (FieldValue field)
      {
        // Remove the rightmost key, as that is the index number.
        return field.Keys.Dequeue();
      }).ToList();
      // Walk the groups from last to first; the order of parsing doesn't matter because the
      // parameters are sorted by key number once all groups are read.
      for (int group_index = field_groups.Count() - 1; group_index >= 0; group_index--)
      {
        IGrouping<string, FieldValue> field_group = field_groups[group_index];
        string field_name = FieldValueUtility.NameFromKey(field_group.Key);
        int key_index = FieldValueUtility.NumberFromKey(field_group.Key);

        // The name match ignores case under the current culture. Any group whose name differs
        // fails the whole parse, and the error message lists every remaining field, not only the
        // unknown ones.
        if (string.Equals(field_name, "Initiation Parameter", System.StringComparison.CurrentCultureIgnoreCase))
        {
          List<FieldValue> parameter_fields = field_group.ToList();
          workflow._initiationParameters.Add(Parameter.Parse(key_index, parameter_fields, logger));
        }
        else
        {
          // Throw an exception, as this section should parse ALL remaining fields.
          // If we can't parse all fields, it means it can't be saved properly, and therefore
          // can't be used.  We stop the processing because we don't know where the value
          // belongs, and would potentially save it at the wrong location if we continued the save.
          throw new System.Exception(string.Format("Invalid workflow field(s) detected: \n\n{0}",
            string.Join("\n", field_groups.SelectMany(group => group.Select(field => field.FieldName)))));
        }
      }
      // Parameters are ordered by their key number, so a caller sees them in index order whatever
      // order the groups were parsed in.
      workflow._initiationParameters.Sort(
          (item1, item2) => item1.KeyNumber.CompareTo(item2.KeyNumber));

      return workflow;
    }
  }
}
