/*
 * Wraps a Connector for the span of one operation and forwards settings declaration, user-auth
 * checks and interactive authorisation requests to its ConnectorInstance. Disposing the context
 * calls DecrementReadLockCount on the connector once. After that, every member that reaches the
 * connector throws ObjectDisposedException.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors
{
    internal class OperationContext : IOperationContext, IDisposable
    {
        private readonly Connector _connector;
        private bool _isDisposed;

        public OperationContext(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public IConnector ConnectorInstance
        {
            get
            {
                ThrowIfDisposed();
                // Throws NullReferenceException with a message instead of returning null, so the
                // forwarding methods below fail with a clear message when the connector holds no
                // instance.
                return _connector.ConnectorInstance ?? throw new NullReferenceException("ConnectorInstance is null");
            }
        }

        public IReadOnlyList<IActionDescriptor> ActionDescriptors
        {
            get
            {
                ThrowIfDisposed();
                return _connector.ActionDescriptors ?? throw new NullReferenceException("ActionDescriptors is null");
            }
        }

        /// <summary>
        /// Each forwarding method goes through the ConnectorInstance property, so all of them share
        /// its disposed and null checks.
        /// </summary>
        public bool ConnectionSettings(IContext context, ISettings connectionSettings)
        {
            return ConnectorInstance.SettingDefinitions(context, connectionSettings);
        }

        public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        {
            return ConnectorInstance.CheckUserAuthAsync(context, connectionSettings, clientAuthorisation, cancellationToken);
        }

        public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters)
        {
            return ConnectorInstance.InteractiveAuthorisationParameters(context, connectionSettings, authorisationParameters);
        }

        private void ThrowIfDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// The _isDisposed flag makes repeated Dispose calls do nothing, so the read lock count
        /// drops at most once per context. When disposing is false, the flag is set without
        /// touching the count.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _connector.DecrementReadLockCount();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
