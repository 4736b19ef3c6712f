/*
 * ListView that raises ScrollEvent for Win32 scroll, key-down and mouse-wheel messages, before the
 * list handles them.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using EventHandler = System.EventHandler;
    using EventArgs = System.EventArgs;

internal class ListViewExtended : ListView
{
    #region Private Constants

    /// <summary>
    /// Win32 message ids tested in WndProc.
    /// </summary>
    private const int WM_HSCROLL = 0x0114;
    private const int WM_VSCROLL = 0x0115;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_MOUSEWHEEL = 0x020A;

    #endregion

    #region Events

    public event EventHandler ScrollEvent;

    #endregion

    protected override void WndProc(ref Message m)
    {
        // Any key press counts, not only navigation keys, and handlers run before the base
        // WndProc, so they see the view as it was before the scroll.
        if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL || m.Msg == WM_KEYDOWN || m.Msg == WM_MOUSEWHEEL)
            if (ScrollEvent != null)
            {
                ScrollEvent(this, EventArgs.Empty);
            }

        base.WndProc(ref m);
    }

    #region Component Designer generated code

    private IContainer components;

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            // Releases the component container only when one was created.
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    #endregion
}
}
