/*
 * Holds one API key string, set at construction and read-only afterward.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN
{
    public class ApiKeyAuthorisation
    {
        public ApiKeyAuthorisation(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
