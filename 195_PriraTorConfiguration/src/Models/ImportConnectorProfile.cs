/*
 * Holds one import connector's settings and supports two copy modes. DeepClone keeps the
 * identifier, while CloneAsNew builds on DeepClone and then assigns a fresh one. CreateNew also
 * supplies a new identifier, because a default instance starts with an empty Uid.
 */
using System;

namespace PriraTor.Configuration.Models
{
    public class ImportConnectorProfile : IDeepCloneable<ImportConnectorProfile>, ICloneAsNew<ImportConnectorProfile>
    {
        public static ImportConnectorProfile CreateNew()
        {
            // The "D" format gives the hyphenated 36-character GUID text.
            return new ImportConnectorProfile
            {
                Uid = Guid.NewGuid().ToString("D")
            };
        }

        public ImportConnectorProfile DeepClone()
        {
            // MemberwiseClone copies the strings and the bool directly. The two reference-typed
            // settings are replaced next, so the copy does not share them with the original.
            var result = (ImportConnectorProfile)MemberwiseClone();
            result.ConnectionProfileReference = ConnectionProfileReference.DeepClone();
            // ConnectorSettings has a private setter, so only code in this class can swap it as
            // done here.
            result.ConnectorSettings = ConnectorSettings.Clone();
            return result;
        }

        public ImportConnectorProfile CloneAsNew()
        {
            var result = DeepClone();
            result.Uid = Guid.NewGuid().ToString("D");
            return result;
        }

        public string Uid { get; set; } = string.Empty;
        public ConnectionProfileReference ConnectionProfileReference { get; set; } = new ConnectionProfileReference();
        public string ConnectorActionId { get; set; } = string.Empty;
        public string ConnectorId { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public string Name { get; set; } = string.Empty;
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();
    }
}
