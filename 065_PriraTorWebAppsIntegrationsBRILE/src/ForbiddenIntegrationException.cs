/*
 * Exception for rejected connector authorisation that pairs a fixed message with the error strings
 * the caller supplies.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN
{
    public class ForbiddenIntegrationException : IntegrationsClientException
    {
        public ForbiddenIntegrationException(IEnumerable<string> deserialisedErrors)
            : base("Provided authorisation for this connector is invalid.")
        {
            DeserialisedErrors = deserialisedErrors;
        }

        /// <summary>
        /// Holds the reference passed to the constructor, which may be null.
        /// </summary>
        public IEnumerable<string> DeserialisedErrors { get; }
    }
}
