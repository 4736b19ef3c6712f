// Written for the build: the payment provider type requests that AdministrationPaymentsController sends (not
// shipped).
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

/// <summary>
/// Lists the payment providers that the provider service knows, as summaries.
/// </summary>
public class GetProvidersRequest : IRequest<ProviderSummaryModel[]>
{
}

/// <summary>
/// The handler answers the provider's connection settings template, or 404 when there is none.
/// </summary>
public class GetProviderTemplateRequest : IRequest<ProviderTemplateModel>
{
    public GetProviderTemplateRequest(string providerId) => ProviderId = providerId;

    public string ProviderId { get; }
}

/// <summary>
/// Answers the provider's summary with its capabilities, or 404 for an unknown provider.
/// </summary>
public class GetProviderCapabilitiesRequest : IRequest<ProviderCapabilitiesResponse>
{
    public GetProviderCapabilitiesRequest(string providerId) => ProviderId = providerId;

    public string ProviderId { get; }
}

/// <summary>
/// The capability must belong to the provider; a missing provider or capability answers 404.
/// </summary>
public class GetProviderCapabilityTemplateRequest : IRequest<ProviderCapabilityTemplateResponse>
{
    public GetProviderCapabilityTemplateRequest(string providerId, string capabilityId)
    {
        ProviderId = providerId;
        CapabilityId = capabilityId;
    }

    public string ProviderId { get; }
    public string CapabilityId { get; }
}
