/*
 * Carries serialized annotation layers and whether any element exists.
 */
using Drarivan.NotateXpressSdk;

namespace PriraTor.Desktop.UI.Wpf.Controls;

internal class AnnotationsChangedCommandArgs
{
	public required byte[] Data { get; init; }

	public bool HasElements { get; init; }
}
