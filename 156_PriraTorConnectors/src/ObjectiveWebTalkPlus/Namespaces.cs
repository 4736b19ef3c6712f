// Namespaces that the shipped using lines name and that hold no type of this part.
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Browse { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Resources { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Objective { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import.Search { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.ObjectiveCommon { internal static class NamespaceMarker { } }
