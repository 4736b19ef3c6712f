// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ConditionSite
    {
        /// <summary>
        /// Neither constructor assigns anything. The overload that takes a ConditionSite does not
        /// read it, so both produce an instance whose properties hold default values.
        /// </summary>
        internal ConditionSite() { }
        internal ConditionSite(global::Mivoza.Pdf.Render.NETStandard.ConditionSite p0) { }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox previousValues { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox addressPosition { get; set; }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface activeWrapper { get; set; }
        /// <summary>
        /// False until it is assigned.
        /// </summary>
        internal bool outputCache { get; set; }
        /// <summary>
        /// SortGroup and DeployDatabase always throw NotSupportedException, so activeWrapper and
        /// the two bounding boxes keep their values.
        /// </summary>
        internal void SortGroup(global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface p0, global::Mivoza.Pdf.Rendering.Core.BoundingBox p1, bool p2) { throw new global::System.NotSupportedException("ConditionSite.SortGroup is not available in this build."); }
        /// <summary>
        /// Dynamic, so member access on the value is bound at run time.
        /// </summary>
        internal dynamic activeSyncObject { get; set; }
        internal void DeployDatabase(global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface p0) { throw new global::System.NotSupportedException("ConditionSite.DeployDatabase is not available in this build."); }
    }
}
