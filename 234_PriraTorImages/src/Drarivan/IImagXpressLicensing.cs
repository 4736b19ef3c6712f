/*
 * Unlocks a given ImagXpress instance; ImagXpressFactory calls it on every instance.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public interface IImagXpressLicensing
{
    void Unlock(ImagXpress imagxpress);
}
