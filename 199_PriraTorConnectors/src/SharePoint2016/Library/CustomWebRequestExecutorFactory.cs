/*
 * Hands the client runtime a CustomWebRequestExecutor for each request, checking the context and
 * URL first so bad arguments fail before a request is built.
 */
using System;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	internal sealed class CustomWebRequestExecutorFactory: WebRequestExecutorFactory
	{
		public override WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
		{
			ArgumentNullException.ThrowIfNull(context, nameof(context));
			ArgumentException.ThrowIfNullOrEmpty(requestUrl, nameof(requestUrl));

			return new CustomWebRequestExecutor(context, requestUrl);
		}
	}
}
