// Joined from 222_PriraTorConnectorHost/src/Client (the connector host's copy), in the namespace Core's callers name;
// GetAuthenticationOptions added for Core's callers.
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using IActionDescriptor = PriraTor.Connectors.Manifest.Client.IActionDescriptor;

namespace PriraTor.Core.Integrations.Connectors
{
	/// <summary>
	/// Exposes a loaded connector for one operation; disposing it releases a read lock on the
	/// connector, so every instance must be disposed exactly once.
	/// </summary>
	internal sealed class OperationContext : IOperationContext, IDisposable
	{
		private readonly Connector _connector;
		private bool _isDisposed = false;

		public OperationContext(Connector connector)
        {
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }      

        public IConnector ConnectorInstance
        {
            get
            {
                ThrowIfDisposed();
                // A connector without an instance surfaces here as a NullReferenceException rather
                // than returning null to callers.
                return _connector.ConnectorInstance ?? throw new NullReferenceException($"{nameof(ConnectorInstance)} is null");
            }
        }

        public IReadOnlyList<IActionDescriptor> ActionDescriptors
        {
            get
            {
                ThrowIfDisposed();
                return _connector.ActionDescriptors ?? throw new NullReferenceException($"{nameof(ConnectorInstance)} is null");
            }
        }

		public bool ConnectionSettings(IContext context, ISettings connection_settings)
		{
			return ConnectorInstance.SettingDefinitions(context, connection_settings);
		}

		/// <summary>
		/// Reading this after disposal throws ObjectDisposedException through ConnectorInstance.
		/// </summary>
		public bool ConnectionTestable => ConnectorInstance is IConnectionTestFeature;

		/// <summary>
		/// Connectors without the test feature get a failed result with a message instead of an
		/// exception.
		/// </summary>
		public async Task<(bool success, string error_message)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
		{
			if (ConnectorInstance is IConnectionTestFeature testable)
			{
				return await testable.TestConnection(context, connection_settings, cancellation_token).ConfigureAwait(false);
			}

			return (false, "Connector does not support Connection testing");
		}

		/// <summary>
		/// A connector without the authentication feature has no OAuth2 options.
		/// </summary>
		public OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings)
		{
			return ConnectorInstance is IAuthenticationFeature authentication
				? authentication.GetAuthenticationOptions(context, connection_settings)
				: null;
		}

		private void ThrowIfDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		private void Dispose(bool disposing)
        {
	        // The flag makes repeated Dispose calls harmless, so the read lock count is
	        // decremented only once.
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
			Dispose(disposing: true);
		}
	}
}
