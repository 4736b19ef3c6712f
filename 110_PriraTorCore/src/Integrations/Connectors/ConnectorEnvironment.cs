/*
 * Pairs a connector id with its local settings file path, which is rebuilt on each read. For the
 * id "Checksum" the path is the common data folder, then "Connectors", then
 * "Checksum.localsettings.json".
 */
using PriraTor.Core.Common;

namespace PriraTor.Core.Integrations.Connectors
{
    internal sealed class ConnectorEnvironment
    {
        private readonly ICommonDataFolderAccessor _commonDataFolderAccessor;

        public ConnectorEnvironment(string connector_id, ICommonDataFolderAccessor common_data_folder_accessor)
        {
            ConnectorId = connector_id;
            _commonDataFolderAccessor = common_data_folder_accessor;
        }

        public string ConnectorId { get; }
        public string LocalSettingsFilePath => Path.Combine(_commonDataFolderAccessor.CommonDataFolder, "Connectors", $"{ConnectorId}.localsettings.json");
    }
}
