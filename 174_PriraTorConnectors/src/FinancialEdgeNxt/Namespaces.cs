// A namespace the service search names in a using line and that no part declares; nothing of it is used.
namespace PriraTor.Connectors.Scripting.Core { }
