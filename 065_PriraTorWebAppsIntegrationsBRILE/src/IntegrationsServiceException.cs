namespace PriraTor.WebApps.Integrations.BRILELIN
{
    /// <summary>
    /// General service exception.
    /// </summary>
    public class IntegrationsServiceException : Exception
    {
        /// <summary>
        /// Base for service-side failures; callers can catch this to handle every subtype.
        /// </summary>
        public IntegrationsServiceException(string message) : base(message){}
    }

    /// <summary>
    /// When integrations API for some reason cannot satisfy the request.
    /// </summary>
    internal class IntergationsServiceErrorException : IntegrationsServiceException
    {
        public IEnumerable<string> DeserialisedErrors { get; }

        /// <summary>
        /// Internal, so code outside this assembly can only catch it as
        /// IntegrationsServiceException.
        /// </summary>
        public IntergationsServiceErrorException(IEnumerable<string> deserialisedErrors) : base("Integration encountered an error in processing the request.")
        {
            DeserialisedErrors = deserialisedErrors;
        }
    }
}
