/*
 * Answers a MediatR CheckAzureStorageRequest by checking whether configuration holds a non-empty
 * HostingOptions:BlobContainer value, reading it on each call.
 */
using MediatR;
using Microsoft.Extensions.Configuration;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler
{
    public class CheckAzureStorageRequestHandler
    : IRequestHandler<CheckAzureStorageRequest, bool>
    {
        private readonly IConfiguration _configuration;

        public CheckAzureStorageRequestHandler(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<bool> Handle(CheckAzureStorageRequest request, CancellationToken cancellationToken)
        {
            var section = _configuration?.GetSection("HostingOptions:BlobContainer");
            // A null configuration gives false, and so does a section that has only child keys,
            // because its Value is null.
            if (section != null && section.Exists() && !string.IsNullOrEmpty(section.Value)) 
            {
                return true;
            }

            return false;

        }
    }
}
