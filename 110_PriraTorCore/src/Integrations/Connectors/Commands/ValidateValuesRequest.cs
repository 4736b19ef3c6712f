/*
 * Request holding the strings to validate, and a result reporting whether all of them were valid
 * along with the validation error messages.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record ValidateValuesRequest : ConnectorActionRequest
    {
        public required IReadOnlyList<string> ValuesToValidate
        {
            get; init;
        }
    }

    internal class ValidateValuesResult : ConnectorActionResult
    {
        public bool ValuesAreValid
        {
            get; init;
        }

        public IReadOnlyList<string> ValidationErrors
        {
            get; init;
        }
    }
}
