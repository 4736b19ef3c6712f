using System.ComponentModel;

namespace Mivoza.Pdf.Rendering.Core
{
    /// <summary>
    /// This enum is reserved for internal Mivoza.Pdf use.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum PdfRenderCommand
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// SaveGraphicsState
        /// </summary>
        SaveGraphicsState = 1,

        /// <summary>
        /// RestoreGraphicsState
        /// </summary>
        RestoreGraphicsState = 2,

        /// <summary>
        /// SetBlendMode
        /// </summary>
        SetBlendMode = 3,

        /// <summary>
        /// StrokePath
        /// </summary>
        StrokePath = 4,

        /// <summary>
        /// FillPath
        /// </summary>
        FillPath = 5,

        /// <summary>
        /// FillAndStrokePath
        /// </summary>
        FillAndStrokePath = 6,

        /// <summary>
        /// ClipPath
        /// </summary>
        ClipPath = 7,

        /// <summary>
        /// ClipStrokePath
        /// </summary>
        ClipStrokePath = 8,

        /// <summary>
        /// EndClip
        /// </summary>
        EndClip = 9,

        /// <summary>
        /// FillShading
        /// </summary>
        FillShading = 10,

        /// <summary>
        /// FillImage
        /// </summary>
        FillImage = 11,

        /// <summary>
        /// FillImageMask
        /// </summary>
        FillImageMask = 12,

        /// <summary>
        /// FillImageWithMask
        /// </summary>
        FillImageWithMask = 13,

        /// <summary>
        /// ClipImageMask
        /// </summary>
        ClipImageMask = 14,

        /// <summary>
        /// BeginPatternTile
        /// </summary>
        BeginPatternTile = 15,

        /// <summary>
        /// EndPatternTile
        /// </summary>
        EndPatternTile = 16,

        /// <summary>
        /// RenderPattern
        /// </summary>
        RenderPattern = 17,

        /// <summary>
        /// BeginSoftMask
        /// </summary>
        BeginSoftMask = 18,

        /// <summary>
        /// EndSoftMask
        /// </summary>
        EndSoftMask = 19,

        /// <summary>
        /// SetSoftMask
        /// </summary>
        SetSoftMask = 20,

        /// <summary>
        /// BeginTransparencyGroup
        /// </summary>
        BeginTransparencyGroup = 21,

        /// <summary>
        /// EndTransparencyGroup
        /// </summary>
        EndTransparencyGroup = 22,

        /// <summary>
        /// BeginType3Glyph
        /// </summary>
        BeginType3Glyph = 23,

        /// <summary>
        /// EndType3Glyph
        /// </summary>
        EndType3Glyph = 24,

        /// <summary>
        /// RenderType3Text
        /// </summary>
        RenderType3Text = 25,

        /// <summary>
        /// BeginGroup
        /// </summary>
        BeginGroup = 26,

        /// <summary>
        /// EndGroup
        /// </summary>
        EndGroup = 27,
    }
}
