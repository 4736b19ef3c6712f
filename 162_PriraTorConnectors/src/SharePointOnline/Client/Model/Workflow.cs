/*
 * Builds a workflow model from a flat list of field values, collecting its "Initiation Parameter"
 * groups into a list sorted by key number. Any other group makes Parse throw.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
    internal class Workflow : ModelBase<WorkflowFields>
    {

        /// <summary>
        /// Filled only by Parse and sorted by KeyNumber before Parse returns.
        /// </summary>
        private readonly List<Parameter> _initiationParameters;

        internal Workflow(int key_number, ILogger logger) : base(key_number, logger)
        {
            _initiationParameters = new List<Parameter>();
        }

        internal List<Parameter> InitiationParameters { get { return _initiationParameters; } }

        internal static Workflow Parse(int key_number, List<FieldValue> field_values, ILogger logger)
        {

            var parsed_object = new Workflow(key_number, logger);

            parsed_object.ParseAndRemoveFields(field_values);

            // The grouping calls Dequeue, so each field loses its first key, and Parameter.Parse
            // then sees only the keys that remain; ToList runs this exactly once.
            var groups = field_values.GroupBy(field =>
            {

                return field.Keys.Dequeue();

            }).ToList();

            // The loop runs backwards, but order does not matter because the list is sorted
            // afterwards.
            for (int i = groups.Count() - 1; i >= 0; --i)
            {

                var group = groups[i];

                var field_name = Utility.FieldValueUtility.NameFromKey(group.Key);
                var group_key_number = Utility.FieldValueUtility.NumberFromKey(group.Key);

                if (string.Equals(field_name, "Initiation Parameter", StringComparison.CurrentCultureIgnoreCase))
                {

                    var group_data = group.ToList();
                    parsed_object._initiationParameters.Add(Parameter.Parse(group_key_number, group_data, logger));

                }
                else
                {

                    // The message lists the field names of every group, not just the rejected one.
                    throw new System.Exception(string.Format("Invalid workflow field(s) detected: \n\n{0}", string.Join("\n", groups.SelectMany(group => group.Select(field => field.FieldName)))));

                }

            }

            // E.g. parameters keyed 3, 1, 2 end up in the order 1, 2, 3.
            parsed_object._initiationParameters.Sort((item1, item2) => item1.KeyNumber.CompareTo(item2.KeyNumber));

            return parsed_object;

        }

    }

}
