/*
 * Resolves a capture device from a token key, or a token key and possible device from a serial.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Capture.Devices;

namespace PriraTor.WebApps.Web.Authentication.CaptureDevices
{
    public interface ICaptureDevicesAuthenticationService
    {
        Task<IDevice?> ForToken(Guid key);
        Task<(Guid key, IDevice? device)?> GetToken(string serial);
    }
}
