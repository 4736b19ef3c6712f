/*
 * Internal exception for an unavailable or failing integration that pairs a fixed message with the
 * caller's error strings.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN
{
    internal class IntegrationServiceUnavailableException : Exception
    {
        /// <summary>
        /// This property has a public setter, unlike the get-only property on
        /// ForbiddenIntegrationException.
        /// </summary>
        public IEnumerable<string> DeserialisedErrors { get; set; }

        public IntegrationServiceUnavailableException(
            IEnumerable<string> deserialisedErrors) 
            : base("Integration is currently unavailable, or in an errornous state.")
        {
            DeserialisedErrors = deserialisedErrors;
        }
    }
}
