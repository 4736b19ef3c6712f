// Written for the build: what the output form and the settings form are handed and hand back.
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.UI.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

/// <summary>The output form's saved document and index searches, and the last view searched.</summary>
public class OutputFormSettings
{
    public List<SavedIndexSearch> SavedDocumentSearches { get; set; }
    public List<SavedIndexSearch> SavedIndexSearches { get; set; }
    public string LastIndexSearchViewName { get; set; }
}

/// <summary>The action settings the settings form was opened from.</summary>
public class EcmSettingsFormSettings
{
    public EcmSettingsFormSettings(ISettings action_settings)
    {
        ActionSettings = action_settings;
    }

    public ISettings ActionSettings { get; }
}
