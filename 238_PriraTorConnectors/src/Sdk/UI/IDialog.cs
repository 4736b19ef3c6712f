using System;
using System.Windows;
using System.Windows.Forms;
using IWin32Window = System.Windows.Forms.IWin32Window;


namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Interface used to wrap and manage dialogs.
    /// </summary>
    internal interface IDialog
    {
        /// <summary>
        /// Gets the window rect.
        /// </summary>
        /// <value>The window rect.</value>
        Rect WindowRect { get; set; }


        /// <summary>
        /// Gets the window state.
        /// </summary>
        /// <value>The state of the window.</value>
        WindowState WindowState { get; set; }


        /// <summary>
        /// Gets the startup location.
        /// </summary>
        /// <value>The startup location.</value>
        WindowStartupLocation StartupLocation { get; set; }


        /// <summary>
        /// Gets a value indicating whether [allow resize].
        /// </summary>
        /// <value><c>true</c> if [allow resize]; otherwise, <c>false</c>.</value>
        bool AllowResize { get; }


        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="owner_handle">The owner handle.</param>
        /// <returns></returns>
        object ShowDialog(IntPtr owner_handle);


        /// <summary>
        /// Return the window as a Win32 window.
        /// </summary>
        /// <returns></returns>
        IWin32Window AsWin32Window();


        /// <summary>
        /// Gets or sets the load callback.
        /// </summary>
        /// <value>The load callback.</value>
        Action LoadCallback { get; set; }


        /// <summary>
        /// Gets or sets the close callback.
        /// </summary>
        /// <value>The close callback.</value>
        Action CloseCallback { get; set; }
    }
}
