// The client's work-order search names the lookup field mappers by their last namespace segment.
global using LookupFieldsMappers = PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

// Namespaces that files of this part name in using lines and that no part declares; nothing of theirs is used.
namespace PriraTor.Connectors.TalnoRel.Api.Operations { }
namespace PriraTor.Connectors.TalnoRel.SDK.Search { }
namespace PriraTor.Connectors.Sdk.Context { }
namespace PriraTor.Connectors.Sdk.Client.Actions.ConnectorUI { }
namespace PriraTor.Connectors.TalnoRel.Api.Models.Common { }
namespace PriraTor.Connectors.TalnoRel.UI.Connector { }
