// SDK namespaces that the IMAP connector's files name in their using lines; none of their types is used and no part declares them.
namespace PriraTor.Connectors.Sdk.Client.Actions.Template
{
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Job
{
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Index
{
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Bind
{
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Template.Part
{
}
