// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The charset of a CFF font: addressPosition is its offset (0, 1, 2 name the predefined ones),
// activeWrapper maps GID -> SID, activeSyncObject SID -> GID, previousValues is the largest SID.
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeploymentFactory
    {
        internal ushort previousValues { get; set; }
        internal uint addressPosition { get; set; }
        internal ushort[] activeWrapper { get; set; }
        internal ushort[] activeSyncObject { get; set; }

        /// <summary>The glyph of a SID; 0 (.notdef) when the charset has none.</summary>
        internal ushort DeleteBuilder(ushort p0) => activeSyncObject != null && p0 < activeSyncObject.Length ? activeSyncObject[p0] : (ushort)0;
    }
}
