/*
 * Issues in-memory GUID tokens for capture devices known by serial, and resolves a token back to
 * its device. GetToken finds the device by serial or registers it when it is unknown. For a known
 * device it reuses any token already mapped to that device id. ForToken reads the same dictionary
 * and asks the device service for the device. Tokens exist only in this instance's dictionary, so
 * they last only as long as the instance.
 */
using PriraTor.WebApps.Capture.Devices;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Authentication.CaptureDevices;

public class CaptureDevicesAuthenticationService : ICaptureDevicesAuthenticationService
{
    private readonly ICaptureDevicesService _deviceService;
    private readonly ILogger<CaptureDevicesAuthenticationService> _logger;
    private readonly IDictionary<Guid, DeviceId> _keys;

    public CaptureDevicesAuthenticationService(ICaptureDevicesService deviceService, ILogger<CaptureDevicesAuthenticationService> logger)
    {
        _deviceService = deviceService;
        _logger = logger;
        _keys = new Dictionary<Guid, DeviceId>();
    }

    public Task<IDevice> ForToken(Guid key)
    {
        if (!_keys.TryGetValue(key, out var deviceId))
        {
            // An unknown token gives a completed task holding null instead of throwing.
            return Task.FromResult<IDevice>(null);
        }

        return _deviceService.Get(deviceId);
    }

    public async Task<(Guid Token, IDevice Device)?> GetToken(string serial)
    {
        // Retreive the device model
        var device = await _deviceService.ForSerial(serial, null);

        if (device is not null)
        {
            // If we already have a key for the device, return that
            if (_keys.Values.Any(id => id == device.Id))
            {
                // This reverse lookup by value scans the whole dictionary. The Any check above
                // ensures a match, so the default pair is never returned here.
                return (_keys.FirstOrDefault(k => k.Value == device.Id).Key, device);
            }
        }
        else
        {
            device = await _deviceService.Register(serial, null);

            // If still null, we are probably at the limit? Return nothing
            if (device is null)
            {
                _logger.LogWarning("Failed to get device token. Has the device limit been reached?");
                return null;
            }
        }

        // Set key for device we have
        var key = Guid.NewGuid();
        _keys.Add(key, device.Id);

        return (key, device);
    }

    // The interface names the tuple's elements otherwise; this hands on to GetToken above.
    async Task<(Guid key, IDevice? device)?> ICaptureDevicesAuthenticationService.GetToken(string serial) => await GetToken(serial);
}
