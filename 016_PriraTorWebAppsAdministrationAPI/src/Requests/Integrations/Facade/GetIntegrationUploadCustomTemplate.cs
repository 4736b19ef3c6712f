/*
 * A MediatR request for the custom upload fields of one action on an integration instance,
 * carrying its settings and field configuration, answered with a GetCustomUploadFieldsResponse.
 */
using System;
using System.Collections.Generic;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationUploadCustomTemplate : IRequest<GetCustomUploadFieldsResponse>
{
    public required Guid InstanceId { get; init; }
    public required string ActionId { get; init; }
    public required IReadOnlyList<Setting> Settings { get; init; }
    public required IReadOnlyList<UploadMetadataConfigurationModel> Fields { get; init; }
    /// <summary>
    /// The only optional member: the required members above must be set in the object initializer
    /// or the code does not compile.
    /// </summary>
    public string[]? ViewPath { get; init; }
}
