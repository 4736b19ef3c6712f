/*
 * Answers every browse request for an import documents setting by throwing NotSupportedException.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors;

internal class NotSupportedRunCommandBrowseHandler : IRunCommandConnectorBrowseHandler
{
    public void OnImportDocumentsSettingBrowse(object sender, SettingBrowsingEventArgs e)
    {
        throw new NotSupportedException("Browsing is not supported in this context");
    }
}
