/*
 * Carries an ExternalConnection through MediatR to whichever handler answers with a
 * TestExternalConnectionResponse.
 */
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;

public class TestExternalConnectionRequest : IRequest<TestExternalConnectionResponse>
{
    public ExternalConnection Connection {  get; set; }


    /// <summary>
    /// Stores the connection as given; a null argument is not rejected here.
    /// </summary>
    public TestExternalConnectionRequest(ExternalConnection connection)
    {
        Connection = connection;
    }
}
