// Written for the build: namespaces that the shipped using lines name and whose types were not shipped.
namespace PriraTor.AuthorityServer.LineItems.EntityFramework { }
namespace PriraTor.AuthorityServer.LineItems.Logging { }
