using System;
using Drarivan.ImagXpressSdk;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Contains information for the 
	/// <see cref="ImageXView.ToolbarOpen">ToolbarOpen Event.</see>
	/// <p>For more information when working in WPF, see WPF Events 
	/// documentation.</p>
	/// </summary>    
	public class ToolbarOpenEventArgs : System.EventArgs
	{
		/// <summary>
		/// Holds a copy of the native open data; only the window handle is exposed.
		/// </summary>
		private ToolbarOpenEventInfo _eventInfo;

		/// <summary>
		/// No-argument constructor necessary to give ToolbarOpenEventArgs 
		/// a default constructor.  Used as part of the IXToolbar OCX => IX .Net 
		/// conversion.
		/// </summary>
		public ToolbarOpenEventArgs()
		{
			Initialize();
		}

		private void Initialize()
		{
			// A zero handle means the instance did not come from a toolbar open event.
			_eventInfo.windowHandle = IntPtr.Zero;
		}

		/// <summary>
		/// Contains information for the ToolbarOpen Event
		/// </summary>
		/// <param name="eventInfo">The 
		/// <see cref="ToolbarOpenEventInfo">ToolbarOpenEventInfo</see> 
		/// structure which holds information pased by the OCX in the 
		/// ToolbarOpen Event.</param>
		internal ToolbarOpenEventArgs(ToolbarOpenEventInfo eventInfo)
		{
			_eventInfo = eventInfo;
		}

		/// <summary>
		/// The handle is exposed as the native side passed it; this class does not check whether it
		/// is valid.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return _eventInfo.windowHandle;
			}
		}

	}
}
