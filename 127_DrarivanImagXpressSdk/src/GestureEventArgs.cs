using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>Provides data for the Resized event: the new size of the view.</summary>
	public class ResizedEventArgs : EventArgs
	{
		internal ResizedEventArgs(ResizedEventInfo eventInfo)
		{
			Size = new Size(eventInfo.width, eventInfo.height);
		}

		public Size Size { get; }
	}

	/// <summary>Provides data for the ZoomFactorChanged event.</summary>
	public class ZoomFactorChangedEventArgs : EventArgs
	{
		internal ZoomFactorChangedEventArgs(ZoomFactorChangedEventInfo eventInfo)
		{
			ZoomFactor = eventInfo.zoomFactor;
			OldValue = eventInfo.previousZoomFactor;
		}

		public double ZoomFactor { get; }

		/// <summary>The zoom factor after the change (the same as ZoomFactor).</summary>
		public double NewValue => ZoomFactor;

		/// <summary>The zoom factor before the change.</summary>
		public double OldValue { get; }
	}

	/// <summary>Provides data while a zoom gesture goes on.</summary>
	public class ZoomGestureOccurringEventArgs : EventArgs
	{
		internal ZoomGestureOccurringEventArgs(TouchZoomEventInfo eventInfo)
		{
			ZoomFactor = eventInfo.zoomFactor;
			Center = new Point(eventInfo.centerX, eventInfo.centerY);
		}

		public double ZoomFactor { get; }

		public Point Center { get; }
	}

	/// <summary>Provides data when a zoom gesture has ended.</summary>
	public class ZoomGestureOccurredEventArgs : ZoomGestureOccurringEventArgs
	{
		internal ZoomGestureOccurredEventArgs(TouchZoomEventInfo eventInfo) : base(eventInfo)
		{
		}
	}

	/// <summary>Provides data while a rotation gesture goes on.</summary>
	public class RotationGestureOccurringEventArgs : EventArgs
	{
		internal RotationGestureOccurringEventArgs(TouchRotateEventInfo eventInfo)
		{
			Angle = eventInfo.angle;
			Center = new Point(eventInfo.centerX, eventInfo.centerY);
		}

		public double Angle { get; }

		public Point Center { get; }
	}

	/// <summary>Provides data when a rotation gesture has ended.</summary>
	public class RotationGestureOccurredEventArgs : RotationGestureOccurringEventArgs
	{
		internal RotationGestureOccurredEventArgs(TouchRotateEventInfo eventInfo) : base(eventInfo)
		{
		}
	}
}
