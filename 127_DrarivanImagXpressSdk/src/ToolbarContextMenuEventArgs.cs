using System;
using Drarivan.ImagXpressSdk;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Contains information for the 
	/// <see cref="ImageXView.ToolbarContextMenu">ToolbarContextMenu Event.
	/// </see>
	/// <p>For more information when working in WPF, see WPF Events 
	/// documentation.</p>
	/// </summary>    
	public class ToolbarContextMenuEventArgs : System.EventArgs
	{
		/// <summary>
		/// Holds a copy of the native menu event data; the public constructor fills it with neutral
		/// values.
		/// </summary>
		private MenuEventInfo _eventInfo;

		/// <summary>
		/// No-argument constructor necessary to give ToolbarContextMenuEventArgs 
		/// a default constructor.  Used as part of the IXToolbar OCX => IX .Net 
		/// conversion.
		/// </summary>
		public ToolbarContextMenuEventArgs()
		{
			Initialize();
		}

		private void Initialize()
		{
			// Tool.None with all ids zero marks an event not raised by the viewer.
			_eventInfo.tool = Tool.None;
			// Toolbar matches the menu used by every ToolbarContextMenu call.
			_eventInfo.menu = Menu.Toolbar;
			_eventInfo.topMenuId = 0;
			_eventInfo.subMenuId = 0;
			_eventInfo.user1 = 0;
			_eventInfo.user2 = 0;
		}

		/// <summary>
		/// Contains information for the ToolbarContextMenu Event.
		/// </summary>
		/// <param name="eventInfo">The 
		/// <see cref="MenuEventInfo">MenuEventInfo</see> structure 
		/// which holds information pased by the OCX in the 
		/// ToolbarContextMenu Event.</param>
		internal ToolbarContextMenuEventArgs(MenuEventInfo eventInfo)
		{
			// The struct is copied, so the values are fixed when the event is created.
			_eventInfo = eventInfo;
		}

		/// <summary>
		/// The tool whose menu raised the event.
		/// </summary>
		public Tool Tool
		{
			get
			{
				return _eventInfo.tool;
			}
		}

		/// <summary>
		/// The top-level ID of the selected menu item.
		/// </summary>
		/// <remarks>Allows all inner, sub-level menu IDs to be unique. If 
		/// value is 0, menu item is added as part of a top-level menu. Use 
		/// its value in <see cref="ToolbarContextMenu.AddItem" />.  If 
		/// value is between 1 and 19, it is added to a secondary menu and 
		/// the exact value of this variable should match the unique user 
		/// defined ID for the pop-up menu seen in a typical Windows 
		/// application.</remarks>
		public int TopMenuId
		{
			get
			{
				// Zero means the item belongs to the top-level menu.
				return _eventInfo.topMenuId;
			}
		}
		/// <summary>
		/// The submenu ID of the menu item selected.
		/// </summary>
		/// <remarks>Sets an ID for the menu item added, if 0 a separator
		/// bar is added instead. The ID that is passed back as an event 
		/// parameter from the associated menu item that is chosen. These 
		/// IDs should be unique within a call to ImagXpress. Some care should 
		/// exercised in selecting these values so they are unique from 
		/// values used subsequently or prior.</remarks>
		public int SubMenuId
		{
			get
			{
				return _eventInfo.subMenuId;
			}
		}
		/// <summary>
		/// Value of an application defined variable.</summary>
		public int User1
		{
			get
			{
				// The two user values are passed through as they come from the native event.
				return _eventInfo.user1;
			}
		}
		/// <summary>
		/// Value of an application defined variable.</summary>
		public int User2
		{
			get
			{
				return _eventInfo.user2;
			}
		}
	}
}
