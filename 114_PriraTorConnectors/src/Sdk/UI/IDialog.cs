using System;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// A dialog window the SDK can position, show modally against an owner handle and hook on load
    /// and close.
    /// </summary>
    internal interface IDialog
    {
        #region IDIALOG
        /// <summary>
        /// Gets or sets the window rect.
        /// </summary>
        /// <value>
        /// The window rect.
        /// </value>
        Rect WindowRect { get; set; }

        /// <summary>
        /// Sets the state of the window (maximized, minimized, normal)
        /// </summary>
        /// <value>
        /// The state of the window.
        /// </value>
        WindowState WindowState { get; set; }

        /// <summary>
        /// Sets the initial location of the window
        /// </summary>
        /// <value>
        /// The startup location.
        /// </value>
        WindowStartupLocation StartupLocation { get; set; }

        /// <summary>
        /// Gets a value indicating whether [allow resize].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [allow resize]; otherwise, <c>false</c>.
        /// </value>
        bool AllowResize { get; }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="owner_handle">Specifies the window that owns the window handle</param>
        /// <returns></returns>
        object ShowDialog(IntPtr owner_handle);

        /// <summary>
        /// Provides access to itself as a Windows Forms control (<see cref="System.Windows.Forms.IWin32Window"/>). 
        /// </summary>        
        /// <returns></returns>
        System.Windows.Forms.IWin32Window AsWin32Window();

        #endregion

        /// <summary>
        /// Gets or sets the load callback.  Provides a callback for when the window is loaded.
        /// </summary>
        /// <value>
        /// The load callback.
        /// </value>
        System.Action LoadCallback { get; set; }

        /// <summary>
        /// Gets or sets the close callback.  Provides a callback for when the window is closed.
        /// </summary>
        /// <value>
        /// The close callback.
        /// </value>
        System.Action CloseCallback { get; set; }
    }
}
