/*
 * Builds a ConnectorUIContext for WinForms callers by wrapping the owner in a
 * WrappedWindowReference and pairing it with an item progress factory. The overloads taking a
 * logger create a WinFormsItemProgressFactory on the shared WinFormsProgressManager instance.
 * Every overload ends in the last one, which sets DialogFilter.Any, the owner window and the
 * progress factory.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors;

internal class WinFormsConnectorUIContextFactory
{
    /// <summary>
    /// Create a connector UI context with WinForms UI elements.
    /// </summary>
    public static ConnectorUIContext Create(System.Windows.Forms.Form owner, Microsoft.Extensions.Logging.ILogger logger)
    {
        var item_progress_factory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, owner, logger);
        return Create(owner, item_progress_factory);
    }

    public static ConnectorUIContext Create(System.Windows.Forms.Form owner, PriraTor.Core.Abstractions.Progress.IItemProgressFactory item_progress_factory)
    {
        var wrapped_window = new WrappedWindowReference(owner);
        return Create(wrapped_window, item_progress_factory);
    }

    public static ConnectorUIContext Create(System.Windows.Forms.IWin32Window owner, ILogger logger)
    {
        var wrapped_window = new WrappedWindowReference(owner);
        // Here the progress factory gets the owner's handle, or IntPtr.Zero for a null owner,
        // rather than a Form.
        var item_progress_factory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, OwnerHandleOrZero(owner), logger);
        return Create(wrapped_window, item_progress_factory);
    }

    private static IntPtr OwnerHandleOrZero(System.Windows.Forms.IWin32Window owner) => owner?.Handle ?? IntPtr.Zero;

    public static ConnectorUIContext Create(PriraTor.Core.Common.IWrappedWindowReference window,
        PriraTor.Core.Abstractions.Progress.IItemProgressFactory item_progress_factory)
    {
        var context = new ConnectorUIContext
        {
            DialogFilter = DialogFilter.Any,
            OwnerWindow = window,
            ItemProgressFactory = item_progress_factory
        };
        return context;

    }
}
