/*
 * A MediatR request for the upload template of one action on an integration instance; the
 * constructor sets both values, which are read-only afterwards.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationUploadTemplate : IRequest<IntegrationUploadTemplate>
{
    public Guid InstanceId { get; }
    public string ActionId { get; }

    public GetIntegrationUploadTemplate(Guid instanceId, string actionId)
    {
        InstanceId = instanceId;
        ActionId = actionId;
    }
}
