/*
 * Exception that holds error strings for a search that was not found. Its constructor passes no
 * message to the base class.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN
{
    public class SearchNotFoundException : IntegrationsClientException
    {
        public SearchNotFoundException(IEnumerable<string> deserialisedErrors)
        {
            DeserialisedErrors = deserialisedErrors;
        }

        public IEnumerable<string> DeserialisedErrors { get; set; }
    }
}
