// Namespaces the connector's using lines name; the members they are used for are in the files beside this one.
namespace PriraTor.Connectors.DocuShare.Flex.Utils.Extensions { }
namespace PriraTor.Connectors.DocuShare.Flex.Utils.Extensions.CustomExtensions { }
