// Written for the build: with a TenantId in the settings, Startup adds this filter to every
// controller; a request whose X-Tenant-Id header (the header the clients send) names another
// tenant, or none, is refused with 403.
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;

namespace PriraTor_Authority.Filters.TenantIdHeaderFilter
{
    public class CheckTenantIdHeader : IActionFilter
    {
        public const string TENANT_ID_HEADER = "X-Tenant-Id";

        private readonly string _tenantId;
        private readonly ILogger<CheckTenantIdHeader> _logger;

        public CheckTenantIdHeader(string tenant_id, ILogger<CheckTenantIdHeader> logger)
        {
            _tenantId = tenant_id;
            _logger = logger;
        }

        public void OnActionExecuting(ActionExecutingContext context)
        {
            var header = context.HttpContext.Request.Headers[TENANT_ID_HEADER].FirstOrDefault();
            if (!string.Equals(header, _tenantId, StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogWarning("Request refused: tenant id header '{Header}' does not match this server", header);
                context.Result = new StatusCodeResult(403);
            }
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}
