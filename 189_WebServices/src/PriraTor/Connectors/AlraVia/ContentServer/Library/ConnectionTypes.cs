namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

/// <summary>The web services layout of the server (SessionParameters picks the endpoint suffixes from it).</summary>
public enum ServerVersions {
	ContentWebServices,
	EnterpriseWebServices,
}

/// <summary>How a session signs in (AuthenticationHandler).</summary>
public enum AuthenticationTypes {
	Credentials,
	Windows,
	AlraViaDirectoryServices,
}
