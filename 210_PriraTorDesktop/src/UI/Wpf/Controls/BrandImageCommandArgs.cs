/*
 * Tells BrandImageCommand whether the chosen menu item allows colour branding.
 */
using Drarivan.NotateXpressSdk;

namespace PriraTor.Desktop.UI.Wpf.Controls;

internal class BrandImageCommandArgs
{
	public bool AllowColour { get; set; }
}
