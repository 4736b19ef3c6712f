// The forms' foreground helper, compiled from the HP Records Manager connector's (126) copy (see the project file).
global using ForegroundWindowSetter = PriraTor.Connectors.HPRecordsManager.Forms.ForegroundWindowSetter;

// Namespaces that the connector's files name in their using lines, from which none of their types is used and which no part declares.
namespace PriraTor.Connectors.Sdk.Core.Model
{
}

namespace PriraTor.Connectors.Sdk.Core.UI.WinForms
{
}

namespace PriraTor.Connectors.Sdk.Core.Authorisation
{
}

namespace PriraTor.Connectors.TrimNet.Library.Extensions
{
}

namespace PriraTor.Connectors.TrimNet.NetClient.Exceptions
{
}

namespace PriraTor.Connectors.TrimNet.NetClient.Extensions
{
}

namespace PriraTor.Connectors.TrimNet.NetClient.EventSinks
{
}
