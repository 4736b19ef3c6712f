using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common
{
    /// <summary>
    /// Represents a creation workflow slip options serialiser.
    /// </summary>
    internal class CreateWorkflowSlipOptionsSerialiser
    {
        private const string DELIMITER = "||";

        /// <summary>
        /// Serialises a <see cref="CreateWorkflowSlipOptions"/> object to a <see cref="string"/>.
        /// </summary>
        /// <param name="slip_options">The <see cref="CreateWorkflowSlipOptions"/> object to serialise.</param>
        public string Serialise(CreateWorkflowSlipOptions slip_options)
        {
            // Fields are written in a fixed order that Deserialise reads back by position; a null
            // Owner or Comment is joined as an empty field, so later fields keep their index.
            var items = new List<string?>() { slip_options.Workflow.Id, slip_options.Owner?.Id, slip_options.NamePrefix, slip_options.Comment};

            return string.Join($" {DELIMITER} ", items);
        }

        /// <summary>
        /// Deserialises an input string to a <see cref="CreateWorkflowSlipOptions"/> object.
        /// </summary>
        /// <param name="input">The string to deserialise.</param>
        public CreateWorkflowSlipOptions Deserialise(string input)
        {
            // StringSplitOptions.None keeps empty fields, so a missing owner still holds index 1;
            // Trim removes the spaces added around the delimiter.
            var items = input.Split(new[] { DELIMITER }, StringSplitOptions.None).Select(s => s.Trim()).ToArray();

            // Missing trailing fields come back null, e.g. "wf || || pre" gives an empty owner
            // (stored as null) and a null Comment.
            var workflow_id = items.ElementAtOrDefault(0);
            var owner_id = items.ElementAtOrDefault(1);

            return new CreateWorkflowSlipOptions()
            {
                Workflow = new WorkflowRef(workflow_id!, null),
                Owner = string.IsNullOrEmpty(owner_id) ? null : new SlipOwnerRef(owner_id, null),
                NamePrefix = items.ElementAtOrDefault(2)!,
                Comment = items.ElementAtOrDefault(3)
            };
        }
    }
}
