/*
 * Shows a progress window with one row per attached item (title label, status label and bar) and
 * keeps each row in step with its item's events. AttachItem records each item with its controls
 * under ItemLock and hooks its events. AddPrimaryItem builds the primary row once the window is
 * up, and rows for secondary items that join later are built through PostToDialog. Every change
 * event looks up the sender's controls in the shared list and posts UpdateRow to the window's
 * thread. Completion unhooks the item, then closes the window for the primary item or removes the
 * row of a secondary one, and Dispose unhooks whatever is left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Common.Progress
{
    /// <summary>
    /// The progress window <see cref="WinFormsProgressManager"/> runs on its own thread: one row
    /// (title, status message, bar) per attached item, the primary item first. Item events may come
    /// from any thread and are posted to this one. Cancel marks the primary item UserCancelled; the
    /// window closes when the primary item completes.
    /// </summary>
    internal class Progress_Dialog : Form
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Each attached item paired with its row's controls, in attach order. It is read and
        /// written only under ItemLock, because attaching and the event handlers can run on other
        /// threads.
        /// </summary>
        private readonly List<(WinFormsItemProgress Item, ProgressControls Controls)> _items = new();
        private readonly FlowLayoutPanel _rows;
        private readonly Button _cancelButton;

        /// <summary>
        /// Held while items are attached or iterated.
        /// </summary>
        public readonly object ItemLock = new();

        public Progress_Dialog(ILogger logger)
        {
            _logger = logger;
            // Rows stack top to bottom without wrapping and the panel grows and shrinks with them,
            // so with the form's own AutoSize the window resizes as rows are added or removed.
            _rows = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                Padding = new Padding(8),
            };
            _cancelButton = new Button { Text = "Cancel", AutoSize = true, Anchor = AnchorStyles.Right };
            _cancelButton.Click += CancelButton_Click;
            var buttons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Dock = DockStyle.Bottom,
                Padding = new Padding(8),
            };
            buttons.Controls.Add(_cancelButton);
            Controls.Add(_rows);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Gives the window its fixed look: a tool-style dialog sized to its rows.
        /// </summary>
        public void SetupPriraTorForm()
        {
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MinimumSize = new Size(420, 0);
        }

        /// <summary>
        /// Hooks the item's events and, for a secondary item joining a shown window, adds its row.
        /// The primary item's row is added by <see cref="AddPrimaryItem"/>.
        /// </summary>
        public void AttachItem(WinFormsItemProgress item, ProgressControls controls)
        {
            lock (ItemLock)
            {
                _items.Add((item, controls));
            }
            // Gives the item this form as its synchronisation control; Dispose sets it back to
            // null.
            item.SyncronisationControl = this;
            item.TitleChanged += Item_Changed;
            item.StatusMessageChanged += Item_Changed;
            item.StatusMaxChanged += Item_ValueChanged;
            item.StatusValueChanged += Item_ValueChanged;
            item.ProgressCompleted += Item_Completed;

            // No row is built here before the handle exists, and PostToDialog would drop the call
            // anyway. Once the window is shown, the row is created on the window thread, because
            // AttachItem may be called from any thread.
            if (!controls.Primary && IsHandleCreated)
            {
                PostToDialog(() => AddRow(item, controls));
            }
        }

        public void AddPrimaryItem()
        {
            lock (ItemLock)
            {
                foreach (var (item, controls) in _items)
                {
                    if (controls.Primary)
                    {
                        // AddRow creates and adds controls directly, so this call belongs on the
                        // window's thread, after the items have been attached.
                        AddRow(item, controls);
                    }
                }
            }
        }

        private void AddRow(WinFormsItemProgress item, ProgressControls controls)
        {
            // A non-null bar marks a row that already exists, so a second AddRow for the same item
            // adds nothing.
            if (controls.ProgressBar != null)
                return;
            controls.TitleLabel = new Label { AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            controls.StatusLabel = new Label { AutoSize = true, MaximumSize = new Size(400, 0) };
            controls.ProgressBar = new ProgressBar { Width = 400, Height = 16 };
            _rows.Controls.Add(controls.TitleLabel);
            _rows.Controls.Add(controls.StatusLabel);
            _rows.Controls.Add(controls.ProgressBar);
            UpdateRow(item, controls);
        }

        private static void UpdateRow(WinFormsItemProgress item, ProgressControls controls)
        {
            if (controls.ProgressBar == null)
                return;
            controls.TitleLabel!.Text = item.Title;
            controls.StatusLabel!.Text = item.StatusMessage;
            // A max below 1 is raised to 1 and the value is clamped into 0..max, keeping Value
            // inside the bar's range. For example, StatusMax 0 with StatusValue 5 shows as Maximum
            // 1, Value 1.
            var max = Math.Max(1, item.StatusMax);
            controls.ProgressBar.Maximum = max;
            controls.ProgressBar.Value = Math.Clamp(item.StatusValue, 0, max);
        }

        private ProgressControls? ControlsOf(object? sender)
        {
            lock (ItemLock)
            {
                foreach (var (item, controls) in _items)
                {
                    // Matches by reference, so an item attached twice resolves to its first entry;
                    // a null or unknown sender yields null.
                    if (ReferenceEquals(item, sender))
                        return controls;
                }
            }
            return null;
        }

        private void Item_Changed(object? sender, string e) => Refresh(sender);

        private void Item_ValueChanged(object? sender, int e) => Refresh(sender);

        private void Refresh(object? sender)
        {
            // Events may fire on any thread, so only the lookup happens here and the writes to the
            // labels and bar are posted.
            if (sender is WinFormsItemProgress item && ControlsOf(sender) is { } controls)
            {
                PostToDialog(() => UpdateRow(item, controls));
            }
        }

        private void Item_Completed(object? sender, string e)
        {
            if (sender is not WinFormsItemProgress item)
                return;
            // Unhooked first, so no more updates are queued for an item that is finishing.
            Unhook(item);
            var controls = ControlsOf(sender);
            if (controls?.Primary == true)
            {
                // Completing the primary item closes the whole window, secondary rows included.
                PostToDialog(Close);
            }
            else if (controls != null)
            {
                PostToDialog(() =>
                {
                    // A secondary row's three controls leave the panel; the item itself stays in
                    // _items.
                    _rows.Controls.Remove(controls.TitleLabel);
                    _rows.Controls.Remove(controls.StatusLabel);
                    _rows.Controls.Remove(controls.ProgressBar);
                });
            }
        }

        private void Unhook(WinFormsItemProgress item)
        {
            item.TitleChanged -= Item_Changed;
            item.StatusMessageChanged -= Item_Changed;
            item.StatusMaxChanged -= Item_ValueChanged;
            item.StatusValueChanged -= Item_ValueChanged;
            item.ProgressCompleted -= Item_Completed;
        }

        private void CancelButton_Click(object? sender, EventArgs e)
        {
            // Only primary items are flagged; secondary items are not touched.
            lock (ItemLock)
            {
                foreach (var (item, controls) in _items)
                {
                    if (controls.Primary)
                        item.UserCancelled = true;
                }
            }
            // Cancel works once; the window stays open until the primary item reports completion.
            _cancelButton.Enabled = false;
        }

        /// <summary>
        /// Runs the action on the dialog thread; a dialog already closing drops it.
        /// </summary>
        private void PostToDialog(Action action)
        {
            try
            {
                // A disposed window, or one whose handle is not yet created, drops the action,
                // since invoking needs a live handle.
                if (IsDisposed || Disposing || !IsHandleCreated)
                    return;
                // On the window thread the action runs at once; other threads queue it with
                // BeginInvoke and don't wait for it.
                if (InvokeRequired)
                    _ = BeginInvoke(action);
                else
                    action();
            }
            catch (Exception ex) when (ex is InvalidOperationException or ObjectDisposedException)
            {
                // The handle can go away between the check and the invoke; that case is logged at
                // debug level and ignored.
                _logger.LogDebug("Progress dialog closed while posting an update");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from every item so that events raised after disposal no longer reach
                // this form.
                lock (ItemLock)
                {
                    foreach (var (item, _) in _items)
                    {
                        Unhook(item);
                        item.SyncronisationControl = null;
                    }
                    _items.Clear();
                }
            }
            base.Dispose(disposing);
        }
    }
}
