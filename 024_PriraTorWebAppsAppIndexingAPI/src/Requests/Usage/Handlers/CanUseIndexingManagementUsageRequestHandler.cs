/*
 * Answers the usage-availability request by checking which Entity Framework Core database provider
 * the read context is configured with.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using EntityFrameworkCore = Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage.Handlers
{
    public class CanUseIndexingManagementUsageRequestHandler : IRequestHandler<CanUseIndexingManagementUsageRequest, bool>
    {
        private readonly IndexingReadContext _readContext;
        
        public CanUseIndexingManagementUsageRequestHandler(IndexingReadContext readContext)
        {
            _readContext = readContext;
        }
        
        /// <summary>
        /// Returns false only when the provider name equals the SQLite provider name exactly, and
        /// true for any other provider; nothing is awaited inside.
        /// </summary>
        public async Task<bool> Handle(CanUseIndexingManagementUsageRequest request, CancellationToken cancellationToken)
        {
            var providerName = _readContext.Database.ProviderName;
            if (providerName == "Microsoft.EntityFrameworkCore.Sqlite")
            {
                return false;
            }

            return true;
        }
    }
}
