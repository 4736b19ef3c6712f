namespace PriraTor.Connectors.Smtp.Library
{
	/// <summary>
	/// Stores all the settings required to connect to the server
	/// </summary>
	class ConnectionSettings
	{
		/// <summary>
		/// Server, port, authentication and security choice together describe one SMTP endpoint and
		/// its login.
		/// </summary>
		public string Server { get; set; }
		public int Port { get; set; }
		public AuthenticationMethods AuthMethod { get; set; }
		public SecurityTypes SecurityType { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
	}
}
