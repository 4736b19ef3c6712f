/*
 * Builds one initiation parameter from the fields of a single "Initiation Parameter[n]" group by
 * claiming its Name and Value entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
    internal class Parameter : ModelBase<InitiationParameterFields>
    {
        
        private Parameter(int keyNumber, ILogger logger) : base(keyNumber, logger) {}
       

        internal static Parameter Parse(int keyNumber, List<FieldValue> fieldValues, ILogger logger)
        {

            var parameter = new Parameter(keyNumber, logger);

            parameter.ParseAndRemoveFields(fieldValues);

            // Any field left over is neither Name nor Value, so the whole parameter is rejected
            // and the first key of each stray field is listed.
            if (fieldValues.Count > 0)
            {
                throw new Exception($"Invalid initiation parameter fields detected: \n\n{string.Join("\n", fieldValues.Select(field => field.Keys.Peek()))}");
            }

            return parameter;
        }
        

    }
}
