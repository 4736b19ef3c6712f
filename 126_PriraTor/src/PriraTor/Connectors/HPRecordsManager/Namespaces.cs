// The owner-window wrapper the client's message boxes use: the one built copy, in lib/PriraTor.Windows.
global using SimpleNativeWindow = PriraTor.Windows.SimpleNativeWindow;

// Namespaces the connector's client library imports and uses no type of. A namespace with no type is not written to the
// assembly, so each holds an internal marker.
namespace PriraTor.Connectors.HPRecordsManager.Enums { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.HPRecordsManager.Library.Constants { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.HPRecordsManager.Library.Models.RecordsManager { internal static class NamespaceMarker { } }
namespace HP.RecordsManager { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Models.UploadService { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Utilities { internal static class NamespaceMarker { } }
// Namespaces the forms (adapted from 209's) import and use no type of.
namespace PriraTor.Connectors.Sdk.Core.Model { }
namespace PriraTor.Connectors.Sdk.Core.UI.WinForms { }
