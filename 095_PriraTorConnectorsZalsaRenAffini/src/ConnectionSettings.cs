/*
 * Init-only record holding the service address and the username and password used to reach it; two
 * instances compare by value.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public record ConnectionSettings
    {
        public Uri ServiceUrl
        {
            get;
            init;
        }

        public string Username
        {
            get;
            init;
        }

        public string Password
        {
            get;
            init;
        }
    }
}
