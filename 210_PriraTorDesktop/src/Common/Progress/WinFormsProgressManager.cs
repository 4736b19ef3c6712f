/*
 * Decides when slow operations deserve a progress dialog and runs that dialog on its own UI
 * thread. Items enter through Attach. The first item becomes primary and arms a one-shot timer,
 * which each tick re-arms at 250 ms while items remain. A tick weighs each item's elapsed time
 * against its completed fraction: a slow primary item starts the dialog thread, and slow secondary
 * items join an existing dialog. When the primary item completes, every item is cleared and the
 * next tick stops re-arming. Items is guarded by ItemLock, and _timerLock keeps ticks from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Interop;
using PriraTor.Core.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms;
using Microsoft.Extensions.Logging;
using static PriraTor.Core.Abstractions.Progress.ItemProgress;

namespace PriraTor.Desktop.Common.Progress
{
    internal class WinFormsProgressManager
    {
        private static WinFormsProgressManager? _instance;
        /// <summary>
        /// Each registered item mapped to its display state; only the item added to an empty
        /// dictionary is marked Primary.
        /// </summary>
        private readonly Dictionary<WinFormsItemProgress, ProgressControls> Items = new();
        private readonly object ItemLock = new();
        private readonly object _timerLock = new();
        private readonly ILogger _logger;
        private Progress_Dialog? _dialog;
        private IWin32Window? _owner;
        private ManualResetEvent? _shownWaitHandle;
        private bool _formShown;
        private System.Threading.Timer? _showFormTimer;

        public static WinFormsProgressManager Instance => _instance ??= new WinFormsProgressManager();

        private WinFormsProgressManager()
        {
            _logger = PriraTor.Core.Logging.LoggerFactory.Instance.CreateLogger("WinFormsProgressManager");
        }

        public WinFormsItemProgress Attach(WinFormsItemProgress item)
        {
            try
            {
                lock (ItemLock)
                {
                    // Dictionary.Add throws for an item that is already attached; the catch below
                    // logs it and the item is still returned.
                    Items.Add(item, new ProgressControls());
                    AttachEvents(item);

                    // The first item of a new batch becomes primary and resets the dialog state.
                    // The timer is created once and reused across batches, because ItemCompleted
                    // leaves it in place.
                    if (Items.Count == 1)
                    {
                        Items[item].Primary = true;
                        _formShown = false;
                        _dialog = null;
                        if (_showFormTimer == null)
                        {
                            _showFormTimer = new System.Threading.Timer(ShowFormTimerEvent, null, Timeout.Infinite, Timeout.Infinite);
                        }
                        // The first check runs after 1010 ms, once the 1000 ms minimum that a tick
                        // requires before showing anything has passed.
                        StartShowFormTimer();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return item;
        }

        internal WinFormsItemProgress CreateItem(string? title = null, string? status_message = null, int status_max = 100, IWin32Window? owner = null, int status_value = 0)
        {
            var item = new WinFormsItemProgress(_logger, title, status_message, status_max, owner, status_value);
            return Attach(item);
        }

        /// <summary>
        /// Starts the dialog on a background STA thread, as WinForms needs for its message loop. It
        /// blocks the caller up to one second until StartMessageLoop signals that the dialog is set
        /// up. _formShown is set even if the wait times out, which lets secondary items be
        /// considered on later ticks.
        /// </summary>
        internal void ShowDialogOnNewThread(IWin32Window? owner)
        {
            try
            {
                _owner = owner;
                Thread thread;
                thread = new Thread(new ThreadStart(StartMessageLoop))
                {
                    IsBackground = true
                };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Name = "Progress Dialog";
                // The handle is disposed right after the wait. If the dialog thread signals after
                // a timeout, its Set throws and StartMessageLoop catches and logs that.
                using (_shownWaitHandle = new ManualResetEvent(false))
                {
                    thread.Start();
                    _ = _shownWaitHandle.WaitOne(1000);
                    _formShown = true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }


        /// <summary>
        /// Dialog thread body: it builds the dialog, attaches the primary item, centres the dialog
        /// over the owner's rectangle and signals the waiting caller. It then runs a message loop
        /// that ends when the dialog closes, because the ApplicationContext treats the dialog as
        /// its main form.
        /// </summary>
        private void StartMessageLoop()
        {
            try
            {
                var dialog = new Progress_Dialog(_logger);

                using var context = new ApplicationContext(dialog);

                try
                {
                    _dialog = dialog;

                    dialog.ShowInTaskbar = false;


                    // Items is read without ItemLock because the timer tick that started this
                    // thread holds that lock while it waits for the signal below; locking here
                    // would stall until that one-second wait expired. When no item is primary,
                    // FirstOrDefault yields a pair with a null Value.
                    var primary = Items.FirstOrDefault(kv => kv.Value.Primary);
                    if (primary.Value != null)
                    {
                        dialog.AttachItem(primary.Key, primary.Value);
                    }

                    dialog.AddPrimaryItem();
                    dialog.SetupPriraTorForm();

                    try
                    {
                        if (_owner != null && _owner.Handle != IntPtr.Zero)
                        {
                            WinFormWindow.CenterForm(dialog, Win32Window.GetFormRectangle(_owner.Handle));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }

                    try
                    {
                        _ = _shownWaitHandle!.Set();
                    }
                    catch (Exception ex)
                    {
                        if (!Debugger.IsAttached)
                        {
                            _logger.LogError("{ex}", ex);
                        }
                    }


                    Application.Run(context);
                }
                finally
                {
                    if (dialog != null)
                    {
                        if (!dialog.Disposing && !dialog.IsDisposed)
                        {
                            ((Component?)dialog)?.Dispose();
                        }

                        // Shared state is cleared only if no later change has replaced this
                        // dialog; ItemCompleted nulls _dialog when the primary item finishes, and
                        // then this cleanup leaves the fields alone.
                        var irrelevant = (_dialog == dialog);
                        if (irrelevant)
                        {
                            _dialog = null;
                            _formShown = false;
                        }

                        dialog = null;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }


        /// <summary>
        /// When called off the dialog thread, it re-posts itself so that Close runs on the thread
        /// that owns the dialog, then goes on to dispose the timer and clear Items.
        /// </summary>
        public void CloseForm()
        {
            try
            {
                if (_dialog != null)
                {
                    if (_dialog.InvokeRequired)
                    {
                        Action method = new(CloseForm);
                        _ = _dialog.BeginInvoke(method);
                    }
                    else
                    {
                        try
                        {
                            _dialog.Close();
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                        }
                    }
                }

                if (_showFormTimer != null)
                {
                    using (var dispose_wait_handle = new ManualResetEvent(false))
                    {
                        _logger.LogInformation("Disposing progress dialog show form timer");
                        // Timer.Dispose(WaitHandle) signals once any running callback has
                        // finished. Waiting up to 5 seconds lets a tick in progress finish before
                        // Items is cleared.
                        _showFormTimer.Dispose(dispose_wait_handle);
                        _ = dispose_wait_handle.WaitOne(1000 * 5);
                    }
                    _showFormTimer = null;
                }
                lock (ItemLock)
                {
                    Items.Clear();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// One-shot timer callback. TryEnter skips the whole tick while a previous tick still holds
        /// _timerLock, and the skipped tick does not re-arm the timer.
        /// </summary>
        private void ShowFormTimerEvent(object? state)
        {
            try
            {
                if (Monitor.TryEnter(_timerLock))
                {
                    var restart_timer = true;
                    try
                    {
                        lock (ItemLock)
                        {
                            if (Items.Count == 0)
                            {
                                restart_timer = false; // Application closed
                            }
                            else
                            {
                                // Only timed, unfinished items are checked, and secondary items
                                // wait until the dialog has been shown.
                                foreach (var kv in Items.Where(i => i.Value.Stopwatch != null && !i.Key.Completed && (i.Value.Primary || _formShown)))
                                {
                                    var controls = kv.Value;
                                    var period = controls.Stopwatch.ElapsedMilliseconds;
                                    // An item shows once at least 1000 ms have passed and
                                    // elapsed/2500 exceeds its completed fraction plus 0.1. At 20
                                    // of 100 the threshold is 750 ms, so the 1000 ms floor
                                    // decides. At 90 of 100 it needs over 2500 ms, and at 100 of
                                    // 100 over 2750 ms. A StatusMax of 0 gives an infinite or NaN
                                    // fraction, so that item never qualifies.
                                    if (period >= 1000 && period / 2500d > (kv.Key.StatusValue / Convert.ToDouble(kv.Key.StatusMax) + 0.1))
                                    {
                                        // Only show dialog if required, AND owner is enabled
                                        if (!kv.Value.Primary || kv.Key.Owner == null || UnsafeNativeMethods.IsWindowEnabled(kv.Key.Owner.Handle))
                                        {
                                            if (kv.Value.Primary)
                                            {
                                                controls.ClearStopwatch();
                                                // This runs while ItemLock and _timerLock are held,
                                                // so the tick blocks for up to one second while the
                                                // dialog thread starts.
                                                ShowDialogOnNewThread(kv.Key.Owner);
                                            }
                                            else if (_dialog != null)
                                            {
                                                lock (_dialog.ItemLock)
                                                {
                                                    controls.ClearStopwatch();
                                                    _dialog.AttachItem(kv.Key, kv.Value);
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Re-arming in finally means an exception inside the tick still schedules
                        // the next tick. An empty Items leaves the timer idle until the next
                        // Attach arms it again.
                        if (restart_timer)
                        {
                            RestartShowFormTimer();
                        }
                        Monitor.Exit(_timerLock);
                    }
                }
            }
            catch (Exception ex)
            {
                // including if the timer is disposed while in progress
                _logger.LogError("{ex}", ex);
            }
        }

        private void StartShowFormTimer()
        {
            _ = (_showFormTimer?.Change(1010, Timeout.Infinite));
        }
        private void RestartShowFormTimer()
        {
            _ = (_showFormTimer?.Change(250, Timeout.Infinite));
        }

        /// <summary>
        /// Handles ProgressCompleted. A finished secondary item is simply removed. A finished
        /// primary item ends the batch: the other items are unhooked and dropped, and _dialog is
        /// detached so the dialog thread's cleanup leaves the state alone. The emptied Items then
        /// makes the next tick stop re-arming.
        /// </summary>
        private void ItemCompleted(object? sender, string status)
        {
            try
            {
                if (sender is WinFormsItemProgress item)
                {
                    UnhookEvents(item);

                    lock (ItemLock)
                    {
                        if (Items.TryGetValue(item, out var controls))
                        {
                            controls.ClearStopwatch();
                            if (controls.Primary)
                            {
                                _formShown = false;
                                _dialog = null;
                                foreach (var kv2 in Items.Where(kv => !kv.Value.Primary))
                                {
                                    UnhookEvents(kv2.Key);
                                    kv2.Value.ClearStopwatch();
                                }
                                Items.Clear();
                            }
                            else
                            {
                                _ = Items.Remove(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void AttachEvents(WinFormsItemProgress item)
        {
            item.ProgressCompleted += ItemCompleted;
        }

        private void UnhookEvents(WinFormsItemProgress item)
        {
            item.ProgressCompleted -= ItemCompleted;
        }

    }


}
