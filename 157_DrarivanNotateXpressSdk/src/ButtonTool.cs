using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>A button annotation: an element with its face, bevel and text colours (Core's markup
	/// reads and recolours them).</summary>
	public class ButtonTool : Element
	{
		public Color BackColor { get; set; } = SystemColors.Control;

		public Color BevelLightColor { get; set; } = SystemColors.ControlLight;

		public Color BevelShadowColor { get; set; } = SystemColors.ControlDark;

		public Color TextColor { get; set; } = SystemColors.ControlText;
	}
}
