// Namespaces that files of this part import and take nothing from (CustomFields, DocumentReferences,
// TestAuthenticationResult); declared here so their using lines resolve. They hold no types.
namespace PriraTor.WebApps.Connectors.Poco { }
namespace PriraTor.WebApps.Connectors.Sdk.TrimConnector { }
namespace PriraTor.WebApps.Connectors.Sdk.TrimConnector.Responses { }
namespace PriraTor.WebApps.Administration.Infrastructure.Entities.System { }
