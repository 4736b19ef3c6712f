using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for validation of multiple values
    /// </summary>
    public interface IValidation : IActionProvider
    {
        /// <summary>
        /// Errors are appended to the caller's list, and is_valid carries the overall outcome.
        /// </summary>
        ActionResult ValidateValues( IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid);
    }
}
