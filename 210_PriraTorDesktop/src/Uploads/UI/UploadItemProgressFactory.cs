/*
 * Creates per-item progress objects that all drive the single progress bar and status text of one
 * upload form. Each new item is subscribed to four events. The handlers ignore senders that are
 * not ItemProgress. When raised off the UI thread, they queue their work onto the form with
 * BeginInvoke, so controls are touched only on the form's thread. Max and value changes both go
 * through UpdateSharedProgressBar, so the item that raised the latest change sets the bar's range
 * and position.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Uploads.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;

namespace PriraTor.Desktop.Uploads.UI;


internal class UploadItemProgressFactory : IItemProgressFactory
{
    private readonly Upload_Form _dialog;
    private readonly ILogger _logger;

    public UploadItemProgressFactory(Upload_Form dialog, ILogger logger)
    {
        _dialog = dialog;
        _logger = logger;
    }

    /// <summary>
    /// With the defaults, an item starts at 0 of 100. Note that status_value is passed last to
    /// WinFormsItemProgress, after the dialog.
    /// </summary>
    public ItemProgress CreateItemProgress(string title = null, string status_message = null, int status_max = 100, int status_value = 0)
    {
        var progress = new WinFormsItemProgress(_logger, title, status_message, status_max, _dialog, status_value);
        
        progress.StatusMaxChanged += StatusMaxChanged;
        progress.StatusMessageChanged += StatusMessageChanged;
        progress.StatusValueChanged += StatusValueChanged;
        progress.ProgressCompleted += ItemCompleted;
        
        return progress;
    }

    private void ItemCompleted(object sender, string status)
    {
        if (sender is not ItemProgress) return;
        
        if (_dialog.InvokeRequired)
        {
            // BeginInvoke does not wait, so this handler returns before the bar is filled.
            _dialog.BeginInvoke(new Action(() => { ItemCompletedCore(status); }));
            return;
        }

        ItemCompletedCore(status);
    }

    private void ItemCompletedCore(string status)
    {
        // Completion fills the bar to its maximum whatever value the item last reported.
        _dialog.Upload_ToolStripProgressBar.Value = _dialog.Upload_ToolStripProgressBar.Maximum;
        _dialog.SetStatus(status);
    }
    
    private void StatusValueChanged(object sender, int status_value)
    {
        if (sender is not ItemProgress item) return;
        if (_dialog.InvokeRequired)
        {
            _dialog.BeginInvoke(new Action(() => { UpdateSharedProgressBar(item); }));
            return;
        }
        
        UpdateSharedProgressBar(item);
    }
    
    private void UpdateSharedProgressBar(ItemProgress item)
    {
        // Lowers the position before the range can shrink. Example: the bar is at 80 of 100 and
        // the item reports 10 of 50; the value becomes 10, then the maximum becomes 50.
        if (_dialog.Upload_ToolStripProgressBar.Value > item.StatusMax)
            _dialog.Upload_ToolStripProgressBar.Value = item.StatusValue;

        if (_dialog.Upload_ToolStripProgressBar.Maximum != item.StatusMax)
            _dialog.Upload_ToolStripProgressBar.Maximum = item.StatusMax;

        // The value is set last, so it is applied against the maximum just updated.
        if (_dialog.Upload_ToolStripProgressBar.Value != item.StatusValue)
            _dialog.Upload_ToolStripProgressBar.Value = item.StatusValue;
        
    }

    private void StatusMessageChanged(object sender, string status_message)
    {
        if (sender is not ItemProgress) return;
        
        if (_dialog.InvokeRequired)
        {
            // status_message is captured by the lambda, so the text shown is the one sent with
            // this event.
            _dialog.BeginInvoke(new Action(() => { _dialog.SetStatus(status_message); })); 
            
            return;
        }
        _dialog.SetStatus(status_message);
        
    }

    private void StatusMaxChanged(object sender, int status_max)
    {
        if (sender is not ItemProgress item) return;
        
        if (_dialog.InvokeRequired)
        {
            _dialog.BeginInvoke(new Action(() => { UpdateSharedProgressBar(item); })); 
            return;

        }
        UpdateSharedProgressBar(item);
        
    }
}
