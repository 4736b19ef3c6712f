// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class SelectionScope
    {
        /// <summary>
        /// Neither constructor sets anything. The one that takes another SelectionScope copies no
        /// property from it, so every new instance starts with null or default members.
        /// </summary>
        internal SelectionScope() { }
        /// <summary>
        /// userDataCollection and captionHandle are BoundingBox auto-properties. lastColor holds a
        /// mask surface and is null until it is assigned.
        /// </summary>
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox userDataCollection { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox captionHandle { get; set; }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface lastColor { get; set; }
        internal bool childWindow { get; set; }
        /// <summary>
        /// DisconnectDeployment and CloneAssistant throw NotSupportedException on every call, so
        /// the surface passed in is never used.
        /// </summary>
        internal void DisconnectDeployment(global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface p0, global::Mivoza.Pdf.Rendering.Core.BoundingBox p1, bool p2) { throw new global::System.NotSupportedException("SelectionScope.DisconnectDeployment is not available in this build."); }
        /// <summary>
        /// filterSet is dynamic, so every use of it is bound at run time.
        /// </summary>
        internal dynamic filterSet { get; set; }
        internal void CloneAssistant(global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface p0) { throw new global::System.NotSupportedException("SelectionScope.CloneAssistant is not available in this build."); }
        internal SelectionScope(global::Mivoza.Pdf.Render.NetStandard.SelectionScope p0) { }
    }
}
