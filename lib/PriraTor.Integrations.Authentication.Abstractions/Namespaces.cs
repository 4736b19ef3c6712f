// A namespace the Xero connector's contact form (138 Forms/Contact_Form.cs) imports with no type of it used. A
// namespace with no type is not written to the assembly, so it holds an internal marker.
namespace PriraTor.Integrations.Authentication.Abstractions.Clients { internal static class NamespaceMarker { } }
