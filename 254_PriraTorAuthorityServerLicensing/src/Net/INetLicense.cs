namespace PriraTor.AuthorityServer.Licensing.Net
{
    /// <summary>
    /// Interface for the connection to the Authority Server license server
    /// </summary>
    public interface INetLicense
    {

        /// <summary>
        /// Initialises the communication. Sets the license server address and port.
        /// </summary>
        /// <param name="server_ip_or_hostname">The server ip or hostname.</param>
        /// <param name="server_port">The server port.</param>
        /// <returns></returns>
        bool Initialise(string server_ip_or_hostname, int server_port);

        /// <summary>
        /// Gets the error description.
        /// </summary>
        /// <value>
        /// The error description.
        /// </value>
        string ErrorDescription { get; }

        /// <summary>
        /// Gets the command parameters.
        /// </summary>
        /// <value>
        /// The command parameters.
        /// </value>
        string[] CommandParameters { get; }

        /// <summary>
        /// Gets the received text.
        /// </summary>
        /// <value>
        /// The received text.
        /// </value>
        string ReceivedText { get; }

        /// <summary>
        /// Claims the license.
        /// </summary>
        /// <param name="network_key">The network key.</param>
        /// <returns></returns>
        bool GrabLicense(string network_key);

        /// <summary>
        /// Sends a heartbeat pulse.
        /// </summary>
        /// <returns></returns>
        bool HeartBeat();

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <returns></returns>
        bool ReleaseLicense();

        /// <summary>
        /// Gets the server information.
        /// </summary>
        /// <returns></returns>
        bool GetServerInfo();

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <returns></returns>
        bool GetFile();

        /// <summary>
        /// Gets the connected clients.
        /// </summary>
        /// <returns></returns>
        bool GetConnectedClients();
    }
}
