/*
 * Enumerates the annotation event kinds, numbered 0 to 15 in declaration order, from mouse input
 * to layer, selection and text-edit events.
 */
namespace Drarivan.NotateXpressSdk
{
	public enum EventType
	{
		Click = 0,
		MouseDown = 1,
		MouseUp = 2,
		DoubleClick = 3,
		RightClick = 4,
		MouseMove = 5,
		AnnotationsChanged = 6,
		Delete = 7,
		LayerAdd = 8,
		Add = 9,
		Move = 10,
		Select = 11,
		Deselect = 12,
		TextEditStart = 13,
		TextEditEnd = 14,
		GroupSelect = 15,
	}

}
