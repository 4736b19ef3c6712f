// One entry of the integrations' documentation list (IntegrationManager.GetDocumentationItems); written from its caller.
namespace PriraTor.Core.Integrations;

public sealed class IntegrationDocumentation
{
    public required string ConnectorName { get; init; }
    public required string DocumentationPath { get; init; }
}
