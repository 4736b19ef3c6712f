// Written for the build (not shipped): the wait cursor the client's forms show around a long step
// (using (new ShowWaitCursor(this, _logger)) { ... }).
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
    /// <summary>
    /// Shows the wait cursor over a control until disposed, then puts back the cursor it had.
    /// </summary>
    internal sealed class ShowWaitCursor : IDisposable
    {
        private readonly Control _control;
        private readonly Cursor _previousCursor;
        private readonly ILogger _logger;
        private bool _disposed;

        public ShowWaitCursor(Control control, ILogger logger)
        {
            _control = control;
            _logger = logger;
            _previousCursor = control.Cursor;
            control.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            try
            {
                if (!_control.IsDisposed)
                {
                    _control.Cursor = _previousCursor;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
