using System;
using Drarivan.ImagXpressSdk;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Contains information for the 
	/// <see cref="ImageXView.ToolbarClick">ToolbarClick Event.</see>
	/// <p>For more information when working in WPF, see WPF Events 
	/// documentation.</p>
	/// </summary>    
	public class ToolbarEventArgs : System.EventArgs
	{
		/// <summary>
		/// Holds a copy of the native click data; the public constructor reports Tool.None.
		/// </summary>
		private ToolbarEventInfo _eventInfo;

		/// <summary>
		/// No-argument constructor necessary to give ToolbarEventArgs 
		/// a default constructor.  Used as part of the IXToolbar OCX => IX .Net 
		/// conversion.
		/// </summary>
		public ToolbarEventArgs()
		{
			Initialize();
		}

		private void Initialize()
		{
			// Tool.None with zero user values marks an instance not raised by the viewer.
			_eventInfo.tool = Tool.None;
			_eventInfo.user1 = 0;
			_eventInfo.user2 = 0;
		}

		/// <summary>
		/// Contains information for the ToolbarClick Event
		/// </summary>
		/// <param name="eventInfo">The 
		/// <see cref="ToolbarEventInfo">ToolbarEventInfo</see> structure 
		/// which holds information pased by the OCX in the ToolbarClick 
		/// Event.</param>
		internal ToolbarEventArgs(ToolbarEventInfo eventInfo)
		{
			// The struct is copied, so the event's values cannot change after it is built.
			_eventInfo = eventInfo;
		}

		/// <summary>
		/// The tool whose clicking raised the event.
		/// </summary>
		public Tool Tool
		{
			get
			{
				return _eventInfo.tool;
			}
		}
		/// <summary>
		/// Value of an application defined variable.</summary>
		public int User1
		{
			get
			{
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
