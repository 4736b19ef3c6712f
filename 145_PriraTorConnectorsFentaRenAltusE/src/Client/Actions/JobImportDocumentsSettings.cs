/*
 * Immutable record holding a job import's browse window settings, source folder and file count
 * limit. It has the same three fields as RoutingImportDocumentsSettings but is a separate type.
 */
using FentaRen.AltusEcm.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Job;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal record JobImportDocumentsSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    
    public string ImportFolder { get; init; }
    
    public int FileCountLimit { get; init; }
}
