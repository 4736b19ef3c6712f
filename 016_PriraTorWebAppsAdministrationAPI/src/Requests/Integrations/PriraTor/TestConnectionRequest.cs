/*
 * Internal MediatR request wrapping a connection-test model. Its response is a
 * PriraTorServerTestResult.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

class TestConnectionRequest : IRequest<PriraTorServerTestResult>
{
    public TestConnectionRequest(PriraTorServerTestRequest model)
    {
        Model = model;
    }

    public PriraTorServerTestRequest Model { get; }
}
