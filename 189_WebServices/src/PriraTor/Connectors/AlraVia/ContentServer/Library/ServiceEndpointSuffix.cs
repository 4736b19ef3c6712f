/*
 * Wraps a path that is appended to the server address. Trailing slashes are trimmed from the base
 * first, so a base ending in a slash plus a suffix starting with one gives a single slash. Strings
 * convert implicitly, so suffixes can be assigned as literals.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

[DebuggerDisplay("{Suffix}")]
public class ServiceEndpointSuffix {
	public string Suffix { get; set; }

	internal EndpointAddress ToEndpointAddress(Uri base_address) {
		return new EndpointAddress(base_address.ToString().TrimEnd('/') + Suffix);
	}

	public static implicit operator ServiceEndpointSuffix(string suffix) {
		return new ServiceEndpointSuffix { Suffix = suffix };
	}
}
