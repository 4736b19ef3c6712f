/*
 * Unlocks the SDK object the caller passes in; no result is returned.
 */
using Drarivan.ScanFixXpressSdk;

namespace PriraTor.Core.Common;

public interface IScanFixLicensing
{
    void Unlock(ScanFix scanfix);
}
