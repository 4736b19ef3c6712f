/*
 * Loads the document schema, as ECM settings, for the given connection settings.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.Client;

public interface IDocumentSchemaLoader
{
    EcmSettings LoadDocumentSchemaOrNull(ISettings connection_settings);
}
