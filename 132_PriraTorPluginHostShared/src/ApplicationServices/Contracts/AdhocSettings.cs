/*
 * Wire message for writing one named setting into the Global or Local store; every member is
 * required, so an object initializer must set all five.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public sealed class SetAdhocSettingRequest
    {
        [ProtoMember(1)]
        public required AdhocSettingStores Store { get; init; }
        [ProtoMember(2)]
        public required string Name { get; init; }
        [ProtoMember(3)]
        public required string NewValue { get; init; }
        [ProtoMember(4)]
        public required bool IsEncrypted { get; init; }
        [ProtoMember(5)]
        public required bool IsPath { get; init; }
    }

    /// <summary>
    /// Global is 0 and Local is 1; Job has no ProtoEnum name and is the same value 1.
    /// </summary>
    [ProtoContract]
    public enum AdhocSettingStores
    {
        [ProtoEnum(Name = "Global")]
        Global,
        [ProtoEnum(Name = "Local")]
        Local,
        // The plug-in host's name for the running job's own (local) store.
        Job = Local
    }
}
