/*
 * Wire message carrying text whose placeholders are to be replaced, and whether secure
 * placeholders are included too.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public sealed class ReplacePlaceholdersRequest
    {
        [ProtoMember(1)]
        public required string InputText { get; init; }
        [ProtoMember(2)]
        public required bool IncludeSecurePlaceholders { get; init; }
    }
}
