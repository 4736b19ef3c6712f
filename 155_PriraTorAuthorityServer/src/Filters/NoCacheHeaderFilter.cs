// Written for the build: the global MVC filter Startup adds; API answers carry headers that keep
// browsers and proxies from caching them.
using Microsoft.AspNetCore.Mvc.Filters;

namespace PriraTor_Authority.Filters
{
    public class NoCacheHeaderFilter : IResultFilter
    {
        public void OnResultExecuting(ResultExecutingContext context)
        {
            var headers = context.HttpContext.Response.Headers;
            headers["Cache-Control"] = "no-cache, no-store, must-revalidate";
            headers["Pragma"] = "no-cache";
            headers["Expires"] = "0";
        }

        public void OnResultExecuted(ResultExecutedContext context)
        {
        }
    }
}
