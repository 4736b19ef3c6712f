/*
 * Issues a capture token for a device identified by its serial. The device authentication service
 * returns an optional pair of a Guid and the device. The handler then checks that a pair was
 * issued and that the device may capture, and returns the Guid as a string. Either failed check
 * surfaces as a 402 Payment Required response.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using System;
using PriraTor.WebApps.Capture.Devices;
using System.Net;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Authentication.CaptureDevices;
using PriraTor.WebApps.Capture;

namespace PriraTor.WebApps.Web.API.Request.Authentication;

public class IssueCaptureToken : IRequest<string>
{
    public string Serial { get; }

    public IssueCaptureToken(string serial)
    {
        Serial = serial;
    }
}


public class IssueCaptureTokenHandler: IRequestHandler<IssueCaptureToken, string>
{
    private readonly ICaptureDevicesAuthenticationService _captureAuthenticationService;
    private readonly ICaptureFacade _captureFacade;


    public IssueCaptureTokenHandler(ICaptureDevicesAuthenticationService captureAuthenticationService, ICaptureFacade captureFacade)
    {
        _captureAuthenticationService = captureAuthenticationService;
        _captureFacade = captureFacade;
    }

    public async Task<string> Handle(IssueCaptureToken request, CancellationToken cancellationToken)
    {
        try
        {
            // Authenticate the device
            var token = await _captureAuthenticationService.GetToken(request.Serial);

            // Validate device license.
            await validateDevice(token);

            // Return the token as a string
            return token.Value.Item1.ToString();
        }
        catch (InvalidOperationException)
        {
            // An InvalidOperationException from token retrieval or the quota check yields a null
            // token instead of an error response.
            return null;
        }
    }

    /// <summary>
    /// Runs before the token is returned, so a null token or a device without capture quota never
    /// reaches the caller; the null check also guards the later .Value access in Handle.
    /// </summary>
    private async Task validateDevice((Guid deviceNameGuid, IDevice device)? token)
    {
        if (token == null)
        {
            throw new HttpResponseException(HttpStatusCode.PaymentRequired, "Could not get capture device token. Have too many devices been registered?");
        }

        if (!await _captureFacade.CanCapture(token.Value.device.Id))
        {
            throw new HttpResponseException(HttpStatusCode.PaymentRequired, "No capture quota available");
        }
    }
}
