// Written for the build: the first middleware of the pipeline (Startup.Configure). An exception
// that escapes a request is logged and answered with status 500 and an ErrorResponse body.
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.Middleware
{
    /// <summary>
    /// Wraps the rest of the pipeline so that an exception from any later middleware or endpoint
    /// becomes a JSON 500 body, as long as nothing has been written to the response yet.
    /// </summary>
    public class ErrorHandlingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ErrorHandlingMiddleware> _logger;

        public ErrorHandlingMiddleware(RequestDelegate next, ILogger<ErrorHandlingMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unhandled error for {Method} {Path}", context.Request.Method, context.Request.Path);
                // Once the response has started, the status and headers can no longer be replaced,
                // so the exception is rethrown to the server after logging.
                if (context.Response.HasStarted)
                {
                    throw;
                }

                // Clear drops any headers and buffered body the failed request had already set,
                // before the 500 is written.
                context.Response.Clear();
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                context.Response.ContentType = "application/json";
                var body = ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
                // Property names are written in camelCase, and the body carries ex.Message as
                // passed to ActionResultErrorHelper.
                await context.Response.WriteAsync(JsonConvert.SerializeObject(body, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
            }
        }
    }
}
