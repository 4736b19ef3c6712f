/*
 * Runs a caller's delegate for a connector inside a fresh operation context and connector context,
 * after refusing unlicensed connectors. Both contexts last for one call only and are disposed when
 * it ends, the connector context before the operation context.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    internal class ConnectorExecutor
    {
        private readonly Connector _connector;
        private readonly ILoggerFactory _loggerFactoryOverride;

        public ConnectorExecutor(Connector connector, ILoggerFactory loggerFactoryOverride = null)
        {
            _connector = connector;
            _loggerFactoryOverride = loggerFactoryOverride;
        }

        public TResult Execute<TResult>(Func<IOperationContext, IContext, TResult> func)
        {
            // The license check runs first, so an unlicensed connector throws before any operation
            // context is obtained.
            if (!_connector.IsLicensed)
                throw new Exception($"Connector not licensed. Id={_connector.Id}");

            using (var operationContext = _connector.GetOperationContext())
            {
                using (var context = new ConnectorContext(_connector, _loggerFactoryOverride))
                {
                    return func(operationContext, context);
                }
            }
        }

        public async Task<TResult> ExecuteAsync<TResult>(Func<IOperationContext, IContext, Task<TResult>> func)
        {
            if (!_connector.IsLicensed)
                throw new Exception($"Connector not licensed. Id={_connector.Id}");

            using (var operationContext = _connector.GetOperationContext())
            {
                using (var context = new ConnectorContext(_connector, _loggerFactoryOverride))
                {
                    // Awaiting inside the using blocks keeps both contexts alive until the task
                    // completes; returning the task unawaited would dispose them while it still
                    // runs.
                    return await func(operationContext, context);
                }
            }
        }
    }
}
