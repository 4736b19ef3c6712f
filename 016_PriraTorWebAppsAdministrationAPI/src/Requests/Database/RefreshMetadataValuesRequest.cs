/*
 * Parameterless MediatR request whose handler reports its outcome as a bool.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Database
{
    public class RefreshMetadataValuesRequest : IRequest<bool>
    {
        public RefreshMetadataValuesRequest()
        {
        }
    }
}
