using ProtoBuf;
using System;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Describes the context a request is running in
/// </summary>
[ProtoContract]
public sealed class RequestContext
{
    /// <summary>
    /// The owner window handle as an <see cref="int"/>.
    /// </summary>
    /// <remarks>
    /// This is due to ProtoBuf not supporting an IntPtr or some other marshalable type
    /// </remarks>
    [ProtoMember(1)]
    public int OwnerHwnd { get; init; }
    /// <summary>
    /// <see cref="OwnerHwnd"/> as an <see cref="nint"/> instance.
    /// </summary>
    /// <remarks>
    /// This is due to ProtoBuf not supporting an IntPtr or some other marshalable type
    /// </remarks>
    public IntPtr OwnerHwndPtr => new IntPtr(OwnerHwnd);
    /// <summary>
    /// True if the plugin should suppress interactive dialogs
    /// </summary>
    [ProtoMember(2)]
    public bool SuppressDialogs { get; init; }
}
