/*
 * Numbers each kind of event from 0 to 24 with no gaps, from progress and callbacks through
 * toolbar, scroll, paint, print and view changes to touch gestures; EventData carries one of these
 * numbers in Id.
 */
namespace Drarivan.ImagXpressSdk
{
	public enum IxEventId
	{
		ProgressEvent = 0,
		CBEvent = 1,
		ImageStatusEvent = 2,
		MenuingEvent = 3,
		ToolbarEvent = 4,
		ToolbarOpenEvent = 5,
		ToolbarCloseEvent = 6,
		ToolUseEvent = 7,
		ScrollEvent = 8,
		PaintImageEvent = 9,
		PrintImageEvent = 10,
		AutoSizeChangedEvent = 11,
		ResizedEvent = 12,
		ScrollbarVisibleChangedEvent = 13,
		ZoomFactorChangedEvent = 14,
		TouchPanGestureOccurringEvent = 15,
		TouchPanGestureOccurredEvent = 16,
		TouchZoomGestureOccurringEvent = 17,
		TouchZoomGestureOccurredEvent = 18,
		TouchRotationGestureOccurringEvent = 19,
		TouchRotationGestureOccurredEvent = 20,
		TouchPressAndTapEvent = 21,
		TouchPressAndHoldEvent = 22,
		TouchTwoFingerTapEvent = 23,
		TouchFlickEvent = 24,
	}

}
