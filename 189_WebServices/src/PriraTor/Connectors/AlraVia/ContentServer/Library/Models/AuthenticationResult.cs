/*
 * Token and session expiry produced by a login; both are null after a Windows login.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class AuthenticationResult {
	public string AuthenticationToken { get; set; }
	public DateTime? SessionExpiryDate { get; set; }
}
