using System;
using Drarivan.ImagXpressSdk;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Contains information for the 
	/// <see cref="ImageXView.ToolbarClose">ToolbarClose Event.</see>
	/// <p>For more information when working in WPF, see WPF Events documentation.</p>
	/// </summary>    
	public class ToolbarCloseEventArgs : System.EventArgs
	{
		/// <summary>
		/// The public constructor only clears the window handle; there is no public member that
		/// reads it.
		/// </summary>
		private ToolbarCloseEventInfo _eventInfo;

		/// <summary>
		/// No-argument constructor necessary to give ToolbarCloseEventArgs 
		/// a default constructor.  Used as part of the IXToolbar OCX => IX .Net 
		/// conversion.
		/// </summary>
		public ToolbarCloseEventArgs()
		{
			Initialize();
		}

		private void Initialize()
		{
			// A zero handle marks an event instance that did not come from the viewer.
			_eventInfo.windowHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Contains information for the ToolbarClose Event
		/// </summary>
		/// <param name="eventInfo">The 
		/// <see cref="ToolbarCloseEventInfo">ToolbarCloseEventInfo</see> 
		/// structure which holds information pased by the OCX in the 
		/// ToolbarClose Event.</param>
		internal ToolbarCloseEventArgs(ToolbarCloseEventInfo eventInfo)
		{
			// The struct is copied, so later changes to the caller's struct do not show here.
			_eventInfo = eventInfo;
		}

	}
}
