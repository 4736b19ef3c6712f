// Namespaces that the shipped using lines name and that hold no type of this part.
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Browse { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Resources { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Objective { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import.Search { internal static class NamespaceMarker { } }
// Using lines of the shared copies (the XML helpers are built in lib/PriraTor.Xml, whose namespace the project imports).
namespace PriraTor.Connectors.Shared.Core.Xml { internal static class NamespaceMarker156 { } }
namespace PriraTor.Connectors.Sdk.Client.Extensions { internal static class NamespaceMarker156 { } }
namespace PriraTor.Connectors.Sdk.UI.Options { internal static class NamespaceMarker156 { } }
namespace PriraTor.Connectors.Sdk.Core.Services.ActionService { internal static class NamespaceMarker156 { } }
