// Interface the code implements and calls; written from its implementors (NotSupportedRunCommandBrowseHandler.cs).
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors;

public interface IRunCommandConnectorBrowseHandler
{
    void OnImportDocumentsSettingBrowse(object sender, SettingBrowsingEventArgs e);
}
