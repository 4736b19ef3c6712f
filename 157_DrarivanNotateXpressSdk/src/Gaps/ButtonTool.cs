namespace Drarivan.NotateXpressSdk
{
	/// <summary>A button annotation: an element with no settings beyond those of every element.</summary>
	public class ButtonTool : Element
	{
	}
}
