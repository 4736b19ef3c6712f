/*
 * Wraps each unary gRPC server call with trace entries on entry and exit, and writes an error
 * entry for any exception escaping the handler.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace PriraTor.ConnectorHost
{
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
                // A bare throw rethrows the same exception with its stack trace, so gRPC still
                // handles the failure. The finally block logs Exit on both success and failure.
                throw;
            }
            finally
            {
                _logger.LogTrace("Exit {Method}", context.Method);
            }
        }
    }
}
