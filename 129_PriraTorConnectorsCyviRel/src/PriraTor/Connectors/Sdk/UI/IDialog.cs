/*
 * Describes a dialog window that can be positioned, sized and shown modally against an owner
 * handle. It also exposes the dialog as a WinForms window and carries load and close callbacks.
 */
using System.Windows;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI
{
    internal interface IDialog
    {
        Rect WindowRect
        {
            get;
            set;
        }
       
        WindowState WindowState
        {
            get;
            set;
        }
       
        WindowStartupLocation StartupLocation
        {
            get;
            set;
        }
       
        bool AllowResize
        {
            get;
        }

        /// <summary>
        /// Returns object rather than a typed result, so callers must cast whatever the
        /// implementation produces.
        /// </summary>
        object ShowDialog(nint owner_handle);

        System.Windows.Forms.IWin32Window AsWin32Window();

        System.Action LoadCallback
        {
            get;
            set;
        }

        System.Action CloseCallback
        {
            get;
            set;
        }
    }
}
