/*
 * Configures one output connector profile: which connector and action to use, through which
 * connection profile, and with which settings. CreateNew gives a profile with a fresh Uid, while
 * plain construction leaves Uid empty. CloneAsNew builds on DeepClone, so both kinds of copy own
 * separate connection reference and settings objects, and only CloneAsNew also assigns another
 * Uid.
 */
using System;

namespace PriraTor.Configuration.Models
{
    public sealed class OutputConnectorProfileConfiguration : IDeepCloneable<OutputConnectorProfileConfiguration>, ICloneAsNew<OutputConnectorProfileConfiguration>
    {
        public static OutputConnectorProfileConfiguration CreateNew() => new OutputConnectorProfileConfiguration()
        {
            Uid = Guid.NewGuid().ToString("D"),
            ConnectionProfileReference = new ConnectionProfileReference(),
            ConnectorActionId = string.Empty,
            ConnectorId = string.Empty,
            Enabled = true,
            Name = string.Empty
        };

        public OutputConnectorProfileConfiguration DeepClone()
        {
            //assume all value types and immutables mean we can just memberwise the rest
            OutputConnectorProfileConfiguration clone = (OutputConnectorProfileConfiguration)this.MemberwiseClone();

            //overwrite mutable member values with deep versions 
            clone.ConnectionProfileReference = this.ConnectionProfileReference.DeepClone();
            // ConnectorSettings has a private setter, which this class can still assign on the
            // clone.
            clone.ConnectorSettings = this.ConnectorSettings.Clone();

            return clone;
        }

        public OutputConnectorProfileConfiguration CloneAsNew()
        {
            var copy = this.DeepClone();

            // The "D" format gives 32 hex digits in hyphenated groups, so the copy differs from
            // its source by Uid alone.
            copy.Uid = Guid.NewGuid().ToString("D");

            return copy;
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
