/*
 * Connection and login settings for one server, built on the endpoint suffix layout that the
 * constructor selects by server version. The constructor throws NotSupportedException for any
 * version other than the two it handles. EqualTo compares the settings field by field, ignores the
 * endpoint suffixes, and weighs credentials or the OTDS address only where the chosen login type
 * uses them.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

public class SessionParameters : ServiceEndpoints {
	public Uri ServerAddress { get; set; }
	public ServerVersions ServerVersion { get; set; }
	public AuthenticationTypes AuthenticationType { get; set; }
	public Uri OtdsServiceUrl { get; set; }
	public string Username { get; set; }
	public string Password { get; set; }
	public bool UseLoginPrompt { get; set; }
	public string ImpersonateUser { get; set; }
	public bool UseRecordsManagement { get; set; }
	public bool UseSecurityClearance { get; set; }

	public SessionParameters(ServerVersions server_version) {
		switch (server_version) {
			case ServerVersions.EnterpriseWebServices:
				SetEwsDefaults();
				break;

			case ServerVersions.ContentWebServices:
				SetCwsDefaults();
				break;

			default:
				throw new NotSupportedException($"Server version {server_version} is not supported.");
		}
	}

	public bool EqualTo(SessionParameters obj) {
		if (ServerVersion != obj.ServerVersion) {
			return false;
		}

		if (!string.Equals(ServerAddress?.ToString(), obj.ServerAddress?.ToString(), StringComparison.CurrentCultureIgnoreCase)) {
			return false;
		}

		if (UseRecordsManagement != obj.UseRecordsManagement) {
			return false;
		}

		if (UseSecurityClearance != obj.UseSecurityClearance) {
			return false;
		}

		if (AuthenticationType != obj.AuthenticationType) {
			return false;
		}

		if (!string.Equals(ImpersonateUser, obj.ImpersonateUser, StringComparison.CurrentCultureIgnoreCase)) {
			return false;
		}

		if (UseLoginPrompt != obj.UseLoginPrompt) {
			return false;
		}

		// User name and password count only when stored credentials are used: the user name is
		// compared ignoring case and the password exactly. The check reads this object's type,
		// which is already known to equal obj's.
		if (!UseLoginPrompt && AuthenticationType != AuthenticationTypes.Windows) {
			if (!string.Equals(Username, obj.Username, StringComparison.CurrentCultureIgnoreCase)) {
				return false;
			}

			if (!string.Equals(Password, obj.Password, StringComparison.Ordinal)) {
				return false;
			}
		}

		if (AuthenticationType == AuthenticationTypes.AlraViaDirectoryServices) {
			if (!string.Equals(OtdsServiceUrl?.ToString(), obj.OtdsServiceUrl?.ToString(), StringComparison.CurrentCultureIgnoreCase)) {
				return false;
			}
		}

		return true;
	}
}
