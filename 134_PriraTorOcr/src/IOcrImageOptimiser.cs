/*
 * Contract for a step that processes an ImagXpress image with its engine instance.
 */
using Drarivan.ImagXpressSdk;
using JetBrains.Annotations;

namespace PriraTor.Ocr;

[PublicAPI]
public interface IOcrImageOptimiser
{
	void Optimise(ImagXpress imagxpress, ImageX image);
}
