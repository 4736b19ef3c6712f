/*
 * An image optimiser that does nothing, shared through one Instance because its private
 * constructor blocks other instances.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Ocr;

namespace PriraTor.Core.Recognition.Text;

public class NullOcrImageOptimiser : IOcrImageOptimiser
{
    public static NullOcrImageOptimiser Instance { get; } = new();
    private NullOcrImageOptimiser()
    {
    }

    public void Optimise(ImagXpress imagxpress, ImageX image)
    {
    }
}
