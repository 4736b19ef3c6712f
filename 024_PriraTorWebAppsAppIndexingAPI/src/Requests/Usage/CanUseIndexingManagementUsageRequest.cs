/*
 * Empty request asking whether usage statistics are available.
 */
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage
{
    public class CanUseIndexingManagementUsageRequest : IRequest<bool>
    {
    }
}
