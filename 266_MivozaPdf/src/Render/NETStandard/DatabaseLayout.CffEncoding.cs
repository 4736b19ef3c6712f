// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The encoding of a CFF font: addressPosition is the format byte, activeWrapper the offset (0
// Standard, 1 Expert), activeSyncObject the number of codes; handlerLength maps code -> GID and
// previousValues code -> SID.
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DatabaseLayout
    {
        internal int activeSyncObject { get; set; }
        internal int activeWrapper { get; set; }
        internal short addressPosition { get; set; }
        internal ushort[] handlerLength { get; set; }
        internal ushort[] previousValues { get; set; }
    }
}
