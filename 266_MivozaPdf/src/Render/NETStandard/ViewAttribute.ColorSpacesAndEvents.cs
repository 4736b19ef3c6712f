// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ViewAttribute
    {
        /// <summary>
        /// ReplacePane and FindConnection both hand three things to ColorSpaceSelection.Select: the
        /// value of graphicsState.Peek(), the name, and Context. The only difference is the last
        /// argument, which is true here.
        /// </summary>
        internal void ReplacePane(global::Mivoza.Pdf.Core.Cos.PdfCosName name) => global::Mivoza.Pdf.Render.NETStandard.ColorSpaceSelection.Select(graphicsState.Peek(), name, Context, true);
        /// <summary>
        /// This is the same call as ReplacePane, except that the final argument is false. Any
        /// change of behaviour between the two comes only from how Select treats that flag.
        /// </summary>
        internal void FindConnection(global::Mivoza.Pdf.Core.Cos.PdfCosName name) => global::Mivoza.Pdf.Render.NETStandard.ColorSpaceSelection.Select(graphicsState.Peek(), name, Context, false);
    }
}
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ViewAttribute
    {
        /// <summary>
        /// These fourteen dynamic properties share their names with those on PdfPageRenderer, but
        /// they are separate storage. Setting one here does not touch the other class.
        /// </summary>
        internal dynamic StartingContent { get; set; }
        internal dynamic CurrentPath { get; set; }
        internal dynamic InitializedStroke { get; set; }
        internal dynamic BorderChanged { get; set; }
        internal dynamic EndingStroke { get; set; }
        internal dynamic InitializedFill { get; set; }
        internal dynamic Clipped { get; set; }
        internal dynamic RemovedClip { get; set; }
        internal dynamic AppliedClip { get; set; }
        internal dynamic ClippedChars { get; set; }
        internal dynamic BeforeImage { get; set; }
        internal dynamic InitializedShading { get; set; }
        internal dynamic BeginType3Text { get; set; }
        internal dynamic EndingContent { get; set; }
    }
}
