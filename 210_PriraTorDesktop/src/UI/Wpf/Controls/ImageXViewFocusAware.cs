/*
 * An ImagXpress view that raises its GotFocus and LostFocus events from the raw window messages,
 * after the base class has processed each message.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls;

using Drarivan.ImagXpressSdk;

using System;
using System.Windows.Forms;

public sealed class ImageXViewFocusAware : ImageXView
{
    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);
        if (m.Msg == UINative.WindowMessages.GotFocusMessage)
        {
            InvokeGotFocus(this, new EventArgs());
        }
        else if (m.Msg == UINative.WindowMessages.LostFocusMessage)
        {
            InvokeLostFocus(this, new EventArgs());
        }
    }
}
