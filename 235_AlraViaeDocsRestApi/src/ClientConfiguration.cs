/*
 * Holds a base URL fixed at construction and an initially empty, mutable header map.
 */
using System;
using System.Collections.Generic;

namespace AlraVia.eDocs.RestApi;

public class ClientConfiguration(Uri base_url)
{
	public Uri BaseUrl { get; } = base_url;

	public Dictionary<string, string> Headers { get; } = [];
}
