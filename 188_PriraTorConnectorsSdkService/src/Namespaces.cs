// Namespaces the Leap connector (146) imports beside PriraTor.Connectors.Sdk.Service; the types it uses live in the
// namespaces beside them (AddTextSetting in ISettings, ClientAuthorisation in .Authorisation).
// A namespace with no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Sdk.Service.SettingBuilders { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.Extensions { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.Services { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.Authentication { internal static class NamespaceMarker { } }
// Namespaces the eDocs REST connector (178) imports and uses no type of.
namespace PriraTor.Connectors.Sdk.Service.Resources { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.Authorisation.Credentials { internal static class NamespaceMarker { } }
// A namespace the VelviNix Financials connector's search presenters (096) import and use no type of.
namespace PriraTor.Connectors.Sdk.Service.Parameters { internal static class NamespaceMarker { } }
// A namespace the Laserfiche connector (106) imports and uses no type of.
namespace PriraTor.Connectors.Sdk.Service.Connections { internal static class NamespaceMarker { } }
