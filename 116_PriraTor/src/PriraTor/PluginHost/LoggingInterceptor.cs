// Missing from the shipped part: the interceptor GrpcServer gives every service (as in the connector host, 222).
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Logs entry, exit and unhandled exceptions for every unary call this host serves.
    /// </summary>
    internal sealed class LoggingInterceptor : Interceptor
    {
        private readonly ILogger _logger;

        public LoggingInterceptor(ILogger logger)
        {
            _logger = logger;
        }

        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(
            TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
        {
            _logger.LogTrace("Enter {Method}", context.Method);
            try
            {
                return await continuation(request, context);
            }
            catch (System.Exception ex)
            {
                _logger.LogError("Unhandled exception in {Method}: Ex={ex}", context.Method, ex);
                throw;
            }
            finally
            {
                _logger.LogTrace("Exit {Method}", context.Method);
            }
        }
    }
}
