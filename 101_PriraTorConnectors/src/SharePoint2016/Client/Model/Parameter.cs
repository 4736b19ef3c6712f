/*
 * Builds an initiation parameter from field values and requires every field to map to an
 * InitiationParameterFields member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.SharePoint2016.Client.Model
{
    internal class Parameter : ModelBase<InitiationParameterFields>
    {
        private Parameter(int key_number, ILogger logger) : base(key_number, logger)
        {
        }

        /// <summary>
        /// Consumes matching fields from field_values. Any field left over is invalid, so the
        /// method throws, listing the first key of each leftover field on its own line.
        /// </summary>
        internal static Parameter Parse(int key_number, List<FieldValue> field_values, ILogger logger)
        {
            Parameter parameter = new Parameter(key_number, logger);

            parameter.ParseAndRemoveFields(field_values);

            // At this stage all fields should have been processed, so raise an error if we didn't
            if (field_values.Count > 0)
            {
                throw new Exception($"Invalid initiation parameter fields detected: \n\n{string.Join("\n", field_values.Select(field => $"{field.Keys.Peek()}"))}");
            }

            return parameter;
        }
    }
}
