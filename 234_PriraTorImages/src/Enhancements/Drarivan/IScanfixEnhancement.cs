/*
 * Enhancement variant that works on a ScanFix instance instead of a Processor.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

public interface IScanfixEnhancement : IEnhancementBase
{
    IEnhancementResult Enhance(ImagXpress imagxpress, ScanFix scanfix);
}
