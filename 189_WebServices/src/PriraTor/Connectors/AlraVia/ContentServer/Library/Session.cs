/*
 * Shared login state for clients: a token with an optional expiry. With no expiry the session
 * never counts as expired, and an empty token counts as unauthenticated. Invalidate clears both.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

public class Session {
	public Session(SessionParameters session_parameters) {
		SessionParameters = session_parameters ?? throw new ArgumentNullException(nameof(session_parameters));
	}

	public SessionParameters SessionParameters { get; }
	public string AuthenticationToken { get; set; }
	public bool IsAuthenticated => !string.IsNullOrEmpty(AuthenticationToken);
	public DateTime? ExpiryTime { get; set; }
	public bool HasExpired => ExpiryTime is not null && ExpiryTime.Value < DateTime.Now;

	public void Invalidate() {
		AuthenticationToken = null;
		ExpiryTime = null;
	}
}
