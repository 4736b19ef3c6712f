using PriraTor.Connectors.MyobAccountRight.Utils;

namespace PriraTor.Connectors.MyobAccountRight.Library;

public static class MyobHost
{
    /// <summary>
    /// Tests whether the product is connecting to a MYOB Account Right cloud server
    /// or a local server by testing the service url.
    /// </summary>
    /// <remarks>
    /// The cloud server product connects to https://api.myob.com/accountright, ignoring spelling
    /// case, or path variations.
    ///
    /// Background: The user can type in the service_url on our settings page however they want
    /// and the product might access a cloud or local dataset.
    /// </remarks>
    /// <param name="server_url">The service URL from the settings page.</param>
    /// <returns>True if the connection is to the cloud server, false if the server is local.</returns>
    public static bool IsCloudServer( string server_url )
    {
        // Uses the same UriComparer settings as ConnectionOptions.Equals, so URLs that count as
        // equal there agree here on cloud versus local.
        var uri_comparer = new UriComparer( System.UriComponents.SchemeAndServer, System.StringComparison.CurrentCultureIgnoreCase );
        var is_cloud_server = uri_comparer.Equals( server_url, AccountRightConstants.CLOUD_SERVICE_URL );

        return is_cloud_server;
    }
}
