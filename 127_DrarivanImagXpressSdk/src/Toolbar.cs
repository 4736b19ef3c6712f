using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Represents an application's toolbar.
	/// </summary>
	/// <remarks>Use this class to alter the toolbar's appearance and 
	/// behavior. (Only applicable to Windows Forms applications using
	/// PrivateWindow or EmbeddedWindow display modes)
	/// </remarks>
	public class Toolbar
	{
#region Attributes

		/// <summary>Context menu object</summary>
		private ToolbarContextMenu _contextMenu;

		/// <summary>Internal use only</summary>
		private IntPtr _viewPointer = IntPtr.Zero;

#endregion

#region Constructor/Destructor

		/// <summary>
		/// No-argument constructor.  Do not use!  The ViewPort.Toolbar 
		/// property returns an instantiated Toolbar.
		/// </summary>
		public Toolbar()
		{
		}

		/// <summary>Internal use only</summary>
		internal Toolbar(IntPtr viewPointer)
		{
			_viewPointer = viewPointer;
			// The menu shares the view handle; a parameterless Toolbar has no menu, so ContextMenu
			// returns null for it.
			_contextMenu = new ToolbarContextMenu(_viewPointer);
		}

#endregion

#region Properties

		internal bool IsAttached
		{
			get
			{
				// A zero handle marks a detached instance; every member then does nothing and
				// returns a default.
				return (_viewPointer != IntPtr.Zero);
			}
		}

		/// <summary>Whether to enable the toolbar</summary>
		/// <remarks><p>If set to true, ImagXpress will display a toolbar 
		/// along the bottom of the application window (when applicable).</p>
		/// <p>If set to false, no such toolbar will be displayed.  This is 
		/// useful in situations where you need loading information to be 
		/// displayed, but you wish to exclude toolbar capabilities from 
		/// being exposed to the user.</p></remarks>
		public bool Activated
		{
			get
			{
				bool result = false;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_GetRequireToolbar(_viewPointer);
				}
				return result;
			}
			set
			{
				if (this.IsAttached)
				{
					WorkerImports.PS_SetRequireToolbar(_viewPointer, value);
				}
			}
		}

		/// <summary>Whether to enable the toolbar</summary>
		/// <remarks>Indicates if the toolbar is enabled</remarks>
		public bool Enabled
		{
			get
			{
				bool result = false;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_GetToolbarEnabled(_viewPointer);
				}
				return result;
			}
			set
			{
				if (this.IsAttached)
				{
					WorkerImports.PS_SetToolbarEnabled(_viewPointer, value);
				}
			}
		}

		/// <summary>Whether to display the toolbar</summary>
		/// <remarks>Indicates if the toolbar is visible</remarks>
		public bool Visible
		{
			get
			{
				bool result = false;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_GetToolbarVisible(_viewPointer);
				}
				return result;
			}
			set
			{
				if (this.IsAttached)
				{
					WorkerImports.PS_SetToolbarVisible(_viewPointer, value);
				}
			}
		}

		/// <summary>Toolbar's icon size</summary>
		/// <remarks>Specifies the size of the icons on the toolbar</remarks>
		public ToolbarIconSize IconSize
		{
			get
			{
				// A detached toolbar reports Large.
				ToolbarIconSize size = ToolbarIconSize.Large;
				if (this.IsAttached)
				{
					// Large is checked first, so it wins if both flags are set; neither flag set
					// means Medium.
					bool smallIcons = WorkerImports.PS_GetToolbarSmallIcons(_viewPointer);
					if (WorkerImports.PS_GetToolbarLargeIcons(_viewPointer))
					{
						size = ToolbarIconSize.Large;
					}
					else if (smallIcons)
					{
						size = ToolbarIconSize.Small;
					}
					else
					{
						size = ToolbarIconSize.Medium;
					}
				}
				return size;
			}
			set
			{
				if (this.IsAttached)
				{
					switch (value)
					{
						case (ToolbarIconSize.Large):
							// The small flag is cleared before large is set so the two are never
							// both on.
							WorkerImports.PS_SetToolbarSmallIcons(_viewPointer, false);
							WorkerImports.PS_SetToolbarLargeIcons(_viewPointer, true);
							break;
						case (ToolbarIconSize.Medium):
							WorkerImports.PS_SetToolbarSmallIcons(_viewPointer, false);
							WorkerImports.PS_SetToolbarLargeIcons(_viewPointer, false);
							break;
						default:
							// Small and any value other than Large or Medium both set small icons.
							WorkerImports.PS_SetToolbarSmallIcons(_viewPointer, true);
							WorkerImports.PS_SetToolbarLargeIcons(_viewPointer, false);
							break;
					}
				}
			}
		}

		
		/// <summary>Toolbar's height</summary>
		/// <remarks>Indicates the pixel height of the toolbar</remarks>
		public int Height
		{
			get
			{
				int result = 0;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_GetToolbarHeight(_viewPointer);
				}
				return result;
			}
			set
			{
				if (this.IsAttached)
				{
					WorkerImports.PS_SetToolbarHeight(_viewPointer, value);
				}
			}
		}

		/// <summary>Toolbar's width</summary>
		/// <remarks>Indicates the pixel width of the toolbar</remarks>
		public int Width
		{
			get
			{
				int result = 0;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_GetToolbarWidth(_viewPointer);
				}
				return result;
			}
			set
			{
				if (this.IsAttached)
				{
					WorkerImports.PS_SetToolbarWidth(_viewPointer, value);
				}
			}
		}

		/// <summary>Toolbar's Win32 Window Handle</summary>
		/// <remarks>Specifies the toolbar's Windows window handle (win32)</remarks>
		public IntPtr Hwnd
		{
			get
			{
				IntPtr result = IntPtr.Zero;
				if (this.IsAttached)
				{
					result = WorkerImports.PS_ToolbarHwnd(_viewPointer);
				}
				return result;
			}
		}

#endregion

#region Functions

		/// <summary>Remove the specified tool from the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// toolbar button will be removed</param>
		/// <remarks>The specified tool will no longer appear on the toolbar 
		/// and thus will not be able to be accessed</remarks>
		public void DeleteTool(Tool tool)
		{
			if (this.IsAttached)
			{
				WorkerImports.PS_ToolbarDeleteTool(_viewPointer, tool);
			}
		}

		/// <summary>Set the tool tip text for a toolbar button</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> for the tooltip 
		/// will be changed</param>
		/// <param name="tipText">The tool tip text for the specified 
		/// tool</param>
		/// <remarks>Sets the tooltip for the tool on the toolbar</remarks>
		public void SetToolTip(Tool tool, string tipText)
		{
			if (this.IsAttached)
			{
				WorkerImports.PS_ToolbarSetToolTip(_viewPointer, tool, tipText);
			}
		}

		/// <summary>Gets the tool tip text for a tool on the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose tooltip 
		/// is desired</param>
		/// <returns>The tooltip text. Zero-length string if the tooltip 
		/// is not set</returns>
		/// <remarks>Gets the tooltip for a tool on the toolbar</remarks>
		public string GetToolTip(Tool tool)
		{
			string result = String.Empty;
			IntPtr buffer = IntPtr.Zero;

			if (this.IsAttached)
			{
				WorkerImports.PS_ToolbarGetToolTip(_viewPointer, tool, out buffer);
				// The tooltip comes back as a BSTR and is converted here; the buffer is not freed
				// in this method.
				result = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(buffer);
			}
			return result;
		}

		/// <summary>Set visibility of tool on the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// visibility will be changed</param>
		/// <param name="visible">Visibility flag for the specified 
		/// tool</param>
		public void SetToolVisible(Tool tool, bool visible)
		{
			if (this.IsAttached)
			{
				WorkerImports.PS_ToolbarSetToolVisible(
					_viewPointer, tool, visible);
			}
		}

		/// <summary>Gets the visiblity of a tool on the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// visibility is desired</param>
		/// <returns>True if the tool is visible, False if it is not</returns>
		public bool GetToolVisible(Tool tool)
		{
			bool result = false;
			if (this.IsAttached)
			{
				result = WorkerImports.PS_ToolbarGetToolVisible(
					_viewPointer, tool);
			}
			return result;
		}

		/// <summary>Set the enabled state of a tool on the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// enabled state will be changed</param>
		/// <param name="enabled">Enabled flag for the specified 
		/// tool</param>
		/// <remarks>Sets the enabled state of the button for a tool 
		/// on the toolbar</remarks>
		public void SetToolEnabled(Tool tool, bool enabled)
		{
			if (this.IsAttached)
			{
				WorkerImports.PS_ToolbarSetToolEnabled(
					_viewPointer, tool, enabled);
			}
		}

		/// <summary>Gets the enabled state of a tool on the toolbar</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// enabled state is desired</param>
		/// <returns>True if the tool is enabled, False if it is not</returns>
		/// <remarks>Gets the enabled state of the button on the toolbar 
		/// for the specified tool</remarks>
		public bool GetToolEnabled(Tool tool)
		{
			bool result = false;
			if (this.IsAttached)
			{
				result = WorkerImports.PS_ToolbarGetToolEnabled(
					_viewPointer, tool);
			}
			return result;
		}

#endregion

		/// <summary>Toolbar's Context Menu object</summary>
		public ToolbarContextMenu ContextMenu
		{
			get
			{
				// Null when the toolbar came from the public constructor.
				return _contextMenu;
			}
		}
	}
}
