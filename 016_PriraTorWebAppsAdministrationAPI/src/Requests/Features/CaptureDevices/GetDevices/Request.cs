// Written for the build: the capture device list request that AdministrationCaptureDevicesController sends (not
// shipped).
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices.GetDevices;

public class Request : IRequest<Models.Features.CaptureDevices.CaptureDevices>
{
}
