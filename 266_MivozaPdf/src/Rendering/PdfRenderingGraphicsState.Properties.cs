// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering
{
    partial class PdfRenderingGraphicsState
    {
        internal object ResolveCommand { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicSoftMask CopyDevice { get; set; }
        internal int ExtractDomain { get; set; }
        internal int ToggleFunction { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.ActionScope Font { get; set; }
        internal dynamic CheckProcess { get; set; }
        internal dynamic RegisterView { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicSoftMask EditXmlFile { get; set; }
        internal object SaveSolution { get; set; }
        internal bool DisconnectPciture { get; set; }
        internal dynamic SoftMask { get; set; }
        /// <summary>The current font (the state's Context).</summary>
        internal global::Mivoza.Pdf.Render.NETStandard.SolutionContext CleanEmulator { get => Context; set => Context = value; }
        /// <summary>The glyphs of the current show operator (PendingGlyphs).</summary>
        internal global::System.Collections.Generic.List<global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDisplayContext> UncheckDockingPane { get => PendingGlyphs; set => PendingGlyphs = value; }
        /// <summary>The glyph orientation of the current show operator (TextRenderLineMatrix).</summary>
        internal global::Mivoza.Pdf.Graphics.PdfMatrix UnregisterDirectory { get => TextRenderLineMatrix; set => TextRenderLineMatrix = value; }
        /// <summary>The pending text clip path (ClippingPath).</summary>
        internal global::Mivoza.Pdf.Rendering.Core.GraphicPath DisableDeployment { get => ClippingPath; set => ClippingPath = value; }
        internal dynamic RenderingFont { get; set; }
        internal dynamic Glyphs { get; set; }
        internal dynamic TextMatrix { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicPath TextClipPath { get; set; }
        /// <summary>The text matrix (Tm).</summary>
        internal global::Mivoza.Pdf.Graphics.PdfMatrix EnableResource { get => Tm; set => Tm = value; }
        internal bool IsFormXObject { get; set; }
        internal string StateName { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfMatrix CloseAssistant { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicPath FindDisk { get; set; }
    }
}
