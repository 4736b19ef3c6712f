namespace Drarivan.NotateXpressSdk
{
	/// <summary>Defaults of the button tool on the toolbar; it has no settings beyond the base ones.</summary>
	public class ButtonToolbarDefaults
		: BaseToolbarDefaults
	{
	}
}
