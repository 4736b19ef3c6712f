/*
 * Reports which scrollbar changed visibility and its new state, copied by the internal constructor
 * from an event record.
 */
using System;
using System.Windows.Forms;

namespace Drarivan.ImagXpressSdk
{
	public class ScrollbarVisibleChangedEventArgs: EventArgs
	{
		private ScrollBars _scrollbar;
		private bool _visible;

		public ScrollbarVisibleChangedEventArgs(){}

		internal ScrollbarVisibleChangedEventArgs(ScrollbarVisibleChangedEventInfo eventInfo)
		{
			// The scrollbar number is cast to ScrollBars without any range check.
			_scrollbar = (ScrollBars)eventInfo.scrollBar;
			_visible = eventInfo.bVisible;
		}

		public ScrollBars ScrollBar
		{
			get
			{
				return _scrollbar;
			}
		}

		public bool Visible
		{
			get
			{
				return _visible;
			}
		}
	}
}
