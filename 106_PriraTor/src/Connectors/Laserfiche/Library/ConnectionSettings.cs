/*
 * Describes how to reach and sign in to a repository. EqualTo decides whether a pooled session
 * opened with one set of settings can serve a request made with another.
 */
using System;

namespace PriraTor.Connectors.Laserfiche.Library
{
	internal class ConnectionSettings
	{
		public const int DEFAULT_PORT = 80;
		public const int DEFAULT_SECURE_PORT = 443;

		public string Server { get; set; }

		public string Repository { get; set; }

		public AuthenticationTypes AuthenticationType { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public int Port { get; set; } = ConnectionSettings.DEFAULT_PORT;

		public int SecurePort { get; set; } = ConnectionSettings.DEFAULT_SECURE_PORT;

		public bool UseSsl { get; set; }

		public SecureTokenServiceConnectionSettings SecureTokenService { get; set; }

		/// <summary>
		/// Server, repository and user name match ignoring case under the current culture, the
		/// password must match case-sensitively, and all other values must match exactly. For
		/// example, "SRV1" matches "srv1", but "Secret" does not match "secret". A null target is
		/// never equal.
		/// </summary>
		public bool EqualTo(ConnectionSettings target)
		{
			if (target == null)
			{
				return false;
			}

			return
				   string.Equals(Server, target.Server, StringComparison.CurrentCultureIgnoreCase)
				&& string.Equals(Repository, target.Repository, StringComparison.CurrentCultureIgnoreCase)
				&& AuthenticationType == target.AuthenticationType
				&& string.Equals(Username, target.Username, StringComparison.CurrentCultureIgnoreCase)
				&& string.Equals(Password, target.Password, StringComparison.CurrentCulture)
				&& Port == target.Port
				&& SecurePort == target.SecurePort
				&& UseSsl == target.UseSsl
				&& SecureTokenServiceConnectionSettings.AreEqual(SecureTokenService, target.SecureTokenService);
		}
	}
}
