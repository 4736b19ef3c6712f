/*
 * Connects core progress items to WinForms. Each property change in the ItemProgress base is
 * re-raised as a typed event that carries the new value. The factory creates items that share its
 * owner window and its WinFormsProgressManager, and attaches each one to that manager, which
 * tracks completion and decides when to show the dialog. The static wrap methods reuse an existing
 * WinForms factory's manager with a different owner, and return any other factory kind untouched.
 */
using System;
using System.Windows.Forms;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Common.Progress
{
    internal class WinFormsItemProgress : ItemProgress, IDisposable
    {
        public event EventHandler<string>? TitleChanged;
        public event EventHandler<string>? StatusMessageChanged;
        public event EventHandler<int>? StatusMaxChanged;
        public event EventHandler<int>? StatusValueChanged;
        /// <summary>
        /// Raised with the current StatusMessage; WinFormsProgressManager subscribes to it to drop
        /// the item or, for its primary item, reset the whole batch.
        /// </summary>
        public event EventHandler<string>? ProgressCompleted;

        public WinFormsItemProgress(ILogger logger, string? title = null, string? status_message = null, int status_max = 100, IWin32Window? owner = null, int status_value = 0)
            : base(logger, title, status_message, status_max, status_value)
        {
            // A Form owner is replaced by a window built from its raw handle, and reading
            // Form.Handle creates that handle if it does not exist yet. Any other IWin32Window,
            // including null, is stored as given.
            Owner = owner is Form form ? SimpleNativeWindow.FromHandleOrNull(form.Handle) : owner;
        }


        protected override void OnTitleChanged()
        {
            TitleChanged?.Invoke(this, Title);
        }

        protected override void OnStatusMessageChanged()
        {
            StatusMessageChanged?.Invoke(this, StatusMessage);
        }

        protected override void OnStatusMaxChanged()
        {
            StatusMaxChanged?.Invoke(this, StatusMax);
        }

        protected override void OnStatusValueChanged()
        {
            StatusValueChanged?.Invoke(this, StatusValue);
        }

        protected override void OnProgressCompleted()
        {
            ProgressCompleted?.Invoke(this, StatusMessage);
        }


        internal IWin32Window? Owner { get; }
        /// <summary>
        /// Target thread for Invoke; while this is null or disposed, Invoke runs delegates on the
        /// calling thread.
        /// </summary>
        internal Control? SyncronisationControl { get; set; }


        /// <summary>
        /// Queues the delegate on the control's UI thread with BeginInvoke and returns without
        /// waiting. When the control is missing, disposed or disposing, or BeginInvoke throws, the
        /// delegate runs synchronously on the caller's thread instead, so the call still happens.
        /// </summary>
        private void Invoke(Delegate method, params object?[] args)
        {
            var done = (SyncronisationControl?.IsDisposed ?? true) || SyncronisationControl?.Disposing == true;
            if (!done)
            {
                try
                {
                    if (method != null)
                    {
                        _ = (SyncronisationControl?.BeginInvoke(method, args));
                    }
                }
                catch (Exception) // We've raced with the dialog shutting down on another thread, it will have the latest state in any case
                {
                    done = true;
                }
            }

            if (done) // Call directly
            {
                method?.DynamicInvoke(args);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Cleared after base disposal so that any later Invoke runs directly instead of
            // targeting a dead control.
            SyncronisationControl = null;
        }
    }

    internal class WinFormsItemProgressFactory : IItemProgressFactory
    {
        private readonly WinFormsProgressManager _manager;
        private readonly ILogger _logger;
        private IWin32Window _owner;
        /// <summary>
        /// Falls back to NoWindow when the handle does not resolve to a window, so this path never
        /// leaves _owner null.
        /// </summary>
        internal WinFormsItemProgressFactory(WinFormsProgressManager manager, IntPtr owner_handle, ILogger logger) : this(manager, SimpleNativeWindow.FromHandleOrNull(owner_handle) ?? SimpleNativeWindow.NoWindow(), logger)
        { }

        internal WinFormsItemProgressFactory(WinFormsProgressManager manager, SimpleNativeWindow owner, ILogger logger)
        {
            _owner = owner;
            _logger = logger;
            _manager = manager;
        }


        internal WinFormsItemProgressFactory(WinFormsProgressManager manager, Form owner, ILogger logger)
        {
            if (owner.IsHandleCreated)
            {
                _owner = new SimpleNativeWindow(owner.Handle);
            }
            else
            {
                _owner = SimpleNativeWindow.NoWindow();
                owner.HandleCreated += Owner_HandleCreated;
            }
            _owner = owner;
            _logger = logger;
            _manager = manager;
        }

        /// <summary>
        /// Runs when the form's handle is created: it wraps that handle as the owner for items
        /// created afterwards, then unsubscribes. Items created earlier keep the owner they
        /// captured. Any exception is swallowed and leaves _owner as it was.
        /// </summary>
        private void Owner_HandleCreated(object? sender, EventArgs e)
        {
            try
            {
                if (sender is Form form)
                {
                    _owner = new SimpleNativeWindow(((Control)sender).Handle);
                    form.HandleCreated -= Owner_HandleCreated;
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// The new item captures the current _owner. Attach registers it for completion and, if it
        /// is the first live item, makes it primary and arms the show-dialog timer.
        /// </summary>
        public ItemProgress CreateItemProgress(string? title = null, string? status_message = null, int status_max = 100, int status_value = 0)
        {
            return _manager.Attach(new WinFormsItemProgress(_logger, title, status_message, status_max, _owner, status_value));
        }

        /// <summary>
        /// Only a WinFormsItemProgressFactory is re-created. The new factory shares the old one's
        /// manager, so all items still report to one dialog, but it uses the given owner and
        /// logger. Any other factory is returned unchanged and the owner is ignored.
        /// </summary>
        public static IItemProgressFactory WrapWinFormsOrPassThrough(IItemProgressFactory item_progress_factory, IntPtr owner_handle, ILogger logger)
        {
            if (item_progress_factory is WinFormsItemProgressFactory winforms_item_progress_factory)
            {
                IItemProgressFactory result = new WinFormsItemProgressFactory(winforms_item_progress_factory._manager, owner_handle, logger);
                return result;
            }
            else
            {
                return item_progress_factory;
            }
        }

        public static IItemProgressFactory WrapWinFormsOrPassThrough(IItemProgressFactory item_progress_factory, SimpleNativeWindow owner, ILogger logger)
        {
            if (item_progress_factory is WinFormsItemProgressFactory winforms_item_progress_factory)
            {
                IItemProgressFactory result = new WinFormsItemProgressFactory(winforms_item_progress_factory._manager, owner, logger);
                return result;
            }
            else
            {
                return item_progress_factory;
            }
        }

        /// <summary>
        /// The Form overload goes through the constructor that subscribes to HandleCreated when the
        /// form has no handle yet.
        /// </summary>
        public static IItemProgressFactory WrapWinFormsOrPassThrough(IItemProgressFactory item_progress_factory, Form owner, ILogger logger)
        {
            if (item_progress_factory is WinFormsItemProgressFactory winforms_item_progress_factory)
            {
                IItemProgressFactory result = new WinFormsItemProgressFactory(winforms_item_progress_factory._manager, owner, logger);
                return result;
            }

            return item_progress_factory;
        }


    }


}
