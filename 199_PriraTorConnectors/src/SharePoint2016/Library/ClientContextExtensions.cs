/*
 * Tells whether a client context targets SharePoint Online by finding the online domain suffix in
 * the host of its URL.
 */
using System;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	public static class ClientContextExtensions
	{
		public const string SHAREPOINT_ONLINE_DOMAIN_SUFFIX = ".sharepoint.com";

		public static bool IsSharePointOnline(this ClientContext context)
		{
			// Only the host is searched, case-insensitively and anywhere within it; the path is
			// ignored.
			Uri uri = new Uri(((ClientRuntimeContext)context).Url);

			// Check whether the host is sharepoint online
			return uri.Host.IndexOf(SHAREPOINT_ONLINE_DOMAIN_SUFFIX, StringComparison.InvariantCultureIgnoreCase) > -1;
		}
	}
}
