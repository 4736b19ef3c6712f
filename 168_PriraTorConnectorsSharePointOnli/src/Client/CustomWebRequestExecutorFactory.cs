/*
 * Gives CSOM a new CustomWebRequestExecutor for each request after rejecting a null context or a
 * null or empty URL; ClientContextFactory installs it on every context.
 */
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client
{
  internal sealed class CustomWebRequestExecutorFactory : WebRequestExecutorFactory
  {
    public override WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
    {
      ArgumentNullException.ThrowIfNull(context);
      ArgumentException.ThrowIfNullOrEmpty(requestUrl);

      return new CustomWebRequestExecutor(context, requestUrl);
    }
  }
}
