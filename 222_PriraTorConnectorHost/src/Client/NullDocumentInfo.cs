/*
 * A single shared document-info object with no document behind it; reading its DocumentProperties
 * always throws NotSupportedException.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using System;

namespace PriraTor.ConnectorHost.Client
{
	internal sealed class NullDocumentInfo : IDocumentInfo
	{
		private NullDocumentInfo()
		{
		}

		public static NullDocumentInfo Instance { get; } = new NullDocumentInfo();

		public IExtendedParameters DocumentProperties => throw new NotSupportedException();
	}
}
