// Written for the build: the handler of the capture device list (GetDevices.Request, not shipped). The devices
// are the registered ones that are neither revoked (inactive) nor blocked; whether capture devices are
// licensed and how many may register come from the licence's MCD module and its "Devices" option, as the
// capture facade (035) reads them. No connection time is recorded for a device, so LastConnected stays empty.
using PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices.GetDevices;

public class Handler : IRequestHandler<Request, Models.Features.CaptureDevices.CaptureDevices>
{
    private readonly ICaptureDevicesService _captureDevicesService;
    private readonly ILicenseManager _licenseManager;

    public Handler(ICaptureDevicesService captureDevicesService, ILicenseManager licenseManager)
    {
        _captureDevicesService = captureDevicesService;
        _licenseManager = licenseManager;
    }

    public async Task<Models.Features.CaptureDevices.CaptureDevices> Handle(Request request, CancellationToken cancellationToken)
    {
        var devices = (await _captureDevicesService.GetAll())
            .Where(device => !device.Inactive && !device.Blocked)
            .Select(device => new CaptureDevice { Id = device.Id, Serial = device.Serial, Type = device.Type })
            .ToArray();

        var module = _licenseManager?.License?.LicensedModules.FirstOrDefault(m => m.Name == "MCD");
        var limitOption = module?.Options.FirstOrDefault(o => o.Name == "Devices");
        return new Models.Features.CaptureDevices.CaptureDevices
        {
            Enabled = module is { Enabled: true },
            Limit = limitOption != null && int.TryParse(limitOption.Value, out var limit) ? limit : null,
            Registered = devices.Length,
            Devices = devices
        };
    }
}
