/*
 * Revokes a capture device identified by a string id. The id is converted to a Guid and then a
 * DeviceId before ICaptureDevicesService.TryRevoke is called.
 */
using PriraTor.WebApps.Capture.Devices;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices;

public static class RevokeDevice
{
    public class Request : IRequest
    {
        public string Id { get; }

        public Request(string id)
        {
            Id = id;
        }
    }

    public class Handler : IRequestHandler<Request>
    {
        private readonly ICaptureDevicesService _captureDeviceService;

        public Handler(ICaptureDevicesService captureDeviceService)
        {
            _captureDeviceService = captureDeviceService;
        }

        public async Task Handle(Request request, CancellationToken cancellationToken)
        {
            // A string that is not a valid Guid makes this constructor throw FormatException
            // before the service is reached.
            Guid uuid = new Guid(request.Id);
            var success = await _captureDeviceService.TryRevoke((DeviceId)uuid);
            // A false result becomes an exception, so a missing device surfaces as an error rather
            // than a silent no-op.
            if (!success)
            {
                throw new InvalidOperationException("Capture Device does not exist");
            }
        }
    }
}
