/*
 * Carries a scroll event's scrollbar, scroll type and new position to handlers; only the internal
 * constructor sets them, and the properties are read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Drarivan.ImagXpressSdk
{
	public class ScrollEventArgs: EventArgs
	{
		private ScrollBars _scrollbar;
		private ScrollEventType _eventType = ScrollEventType.First;
		private Point _newValue = new Point(0,0);

		/// <summary>
		/// Without arguments the fields keep ScrollBars.None, ScrollEventType.First and point
		/// (0,0).
		/// </summary>
		public ScrollEventArgs(){}

		internal ScrollEventArgs(ScrollBars scrollbar, ScrollEventType type, Point newValue)
			: base()
		{
			_scrollbar = scrollbar;
			_eventType = type;
			_newValue = newValue;
		}

		public ScrollBars ScrollBar
		{
			get
			{
				return _scrollbar;
			}
		}

		public ScrollEventType Type
		{
			get
			{
				return _eventType;
			}
		}

		public Point NewValue
		{
			get
			{
				return _newValue;
			}
		}
	}
}
