/*
 * Builds a new ImagXpress instance on each call and passes it to the licensing service's Unlock
 * before returning it.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public class ImagXpressFactory : IImagXpressFactory
{
    private readonly IImagXpressLicensing _licenseService;

    public ImagXpressFactory(IImagXpressLicensing license_service)
    {
        _licenseService = license_service;
    }

    public ImagXpress Create()
    {
        var imagxpress = new ImagXpress();
        _licenseService.Unlock(imagxpress);
        return imagxpress;
    }
}
