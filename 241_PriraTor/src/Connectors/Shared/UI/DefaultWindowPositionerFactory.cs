/*
 * Hands out DefaultWindowPositioner instances for a given owner handle. Every positioner it
 * creates receives the same WindowPosition object, so placement remembered by one is what the next
 * one applies.
 */
using PriraTor.Connectors.Sdk.UI;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.Shared.UI
{
	public sealed class DefaultWindowPositionerFactory : IWindowPositionerFactory
	{
		private readonly WindowPosition _position;
		private readonly IWindowManager _windowManager;
		private readonly ILogger _logger;

		public DefaultWindowPositionerFactory(WindowPosition position, IWindowManager window_manager, ILogger logger)
		{
			_position = position;
			_windowManager = window_manager;
			_logger = logger;
		}

		public IWindowPositioner Create(IntPtr owner_window_handle)
		{
			return new DefaultWindowPositioner(_position, _windowManager, owner_window_handle);
		}
	}
}
