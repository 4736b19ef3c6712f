/*
 * Wire message asking for a source file to be appended or prepended to a target file; all three
 * members are required, so an initializer must set each one.
 */
using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public sealed class MergeDocumentsRequest
    {
        [ProtoMember(1)]
        public required string SourceFile { get; init; }
        [ProtoMember(2)]
        public required string TargetFile { get; init; }
        [ProtoMember(3)]
        public required MergeActions MergeAction { get; init; }
    }

    /// <summary>
    /// Append and Prepend are aliases with the same values, 0 and 1, as the ProtoEnum-named
    /// members.
    /// </summary>
    [ProtoContract]
    public enum MergeActions
    {
        [ProtoEnum(Name = "AppendToDocument")]
        AppendToDocument,
        [ProtoEnum(Name = "PrependToDocument")]
        PrependToDocument,
        // The names the plug-in host's document combiner uses.
        Append = AppendToDocument,
        Prepend = PrependToDocument
    }
}
