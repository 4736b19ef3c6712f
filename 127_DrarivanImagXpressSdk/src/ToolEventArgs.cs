using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides data for the ToolUsed event of the ImageXView control.
	/// </summary>
	public class ToolEventArgs : System.EventArgs
	{
		/// <summary>
		/// This is a value copied from the native event. The accessors below only read it, so the
		/// event data cannot change after construction.
		/// </summary>
		private ToolUseEventInfo _eventInfo;

		/// <summary>
		/// Default constructor for the ToolEventArgs Class.
		/// </summary>
		public ToolEventArgs()
		{
			Initialize();
		}

		/// <summary>
		/// Sets fields explicitly for the public constructor, giving a no-tool click at the origin.
		/// </summary>
		private void Initialize()
		{
			_eventInfo.tool = Tool.None;
			_eventInfo.action = ToolAction.Clicked;
			_eventInfo.x = 0;
			_eventInfo.y = 0;
		}
	

		internal ToolEventArgs(ToolUseEventInfo eventInfo)
		{
			_eventInfo = eventInfo;
		}

		/// <summary>
		/// The Tool used to generate the event.
		/// </summary>
		public Tool Tool
		{
			get
			{
				return _eventInfo.tool;
			}
		}

		/// <summary>
		/// The ToolAction performed with the tool.
		/// </summary>
		public ToolAction Action
		{
			get
			{
				return _eventInfo.action;
			}
		}

		/// <summary>
		/// The Point in image coordinates where the event occurred.
		/// </summary>
		public Point Location
		{
			get
			{
				// A new Point is built on each read from the stored x and y.
				return new Point(_eventInfo.x,_eventInfo.y);
			}
		}
	} // ToolEventArgs


	
}
