namespace PriraTor.Connectors.IxmeVex
{
    /// <summary>
    /// Where and as whom the client calls the IxmeVex API (written for the build from its callers: the connector fills it
    /// from its connection settings, JsonHttpClient sends the three keys on every request).
    /// </summary>
    public class ConnectionSettings
    {
        public System.Uri ServiceUrl { get; set; }

        public string ClientKey { get; set; }

        public string VendorKey { get; set; }

        public string UserKey { get; set; }
    }
}
