/*
 * Builds a workflow model. Its own Name, Type and Version fields are claimed first. The remaining
 * fields are grouped by key segment into initiation parameters, and each group is parsed by
 * Parameter.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
    internal class Workflow: ModelBase<WorkflowFields>
    {
        private readonly List<Parameter> _initiationParameters;

        internal Workflow(int keyNumber, ILogger logger) : base(keyNumber, logger) {
            _initiationParameters = new List<Parameter>();
        }
        
        internal List<Parameter> InitiationParameters => _initiationParameters;
        
        internal static Workflow Parse(int keyNumber, List<FieldValue> fieldValues, ILogger logger)
        {
            var workflow = new Workflow(keyNumber, logger);

            workflow.ParseAndRemoveFields(fieldValues);

            // Dequeue drops the group segment, so each Parameter sees the next segment, such as
            // "Name", as its first key; ToList runs this once per field.
            var groups = fieldValues.GroupBy(field => field.Keys.Dequeue()).ToList();

            for (var i = groups.Count()-1; i >= 0; i--) {
                
                var group = groups[i];
                var name = FieldValueUtility.NameFromKey(group.Key);
                var number = FieldValueUtility.NumberFromKey(group.Key);

                // Any group other than an initiation parameter aborts the parse and lists the
                // names of every field in every group.
                if (string.Equals(name, "Initiation Parameter", StringComparison.CurrentCultureIgnoreCase)) {
                    
                    var parameterFields = group.ToList();
                    workflow._initiationParameters.Add(Parameter.Parse(number, parameterFields, logger));
                    
                } else {
                
                    throw new Exception($"Invalid workflow field(s) detected: \n\n{string.Join("\n", groups.SelectMany(group => group.Select(field => field.FieldName)))}");
                    
                }
                    
            }

            // Groups are handled in reverse order, so sorting by key number puts "[1]" before
            // "[2]" whatever the input order.
            workflow._initiationParameters.Sort((item1, item2) => item1.KeyNumber.CompareTo(item2.KeyNumber));
            return workflow;
        }
    }
}
