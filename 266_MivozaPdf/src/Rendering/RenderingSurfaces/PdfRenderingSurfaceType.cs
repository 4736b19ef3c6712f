using System;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    /// The type of the rendering surface.
    /// </summary>
    public enum PdfRenderingSurfaceType
    {
        /// <summary>
        /// None
        /// </summary>
        Unknown,

        /// <summary>
        /// One 32-bit channel per pixel ARGB.
        /// </summary>
        ArgbInt,

        /// <summary>
        /// Array of four bytes per pixel Alpha - Red - Green - Blue.
        /// </summary>
        ArgbByte,

        /// <summary>
        /// One 32-bit channel per pixel RGBA.
        /// </summary>
        RgbaInt,

        /// <summary>
        /// Array of four bytes per pixel Red - Green - Blue - Alpha.
        /// </summary>
        RgbaByte,

        /// <summary>
        /// Array of three bytes per pixel Red - Green - Blue.
        /// </summary>
        RgbByte,

        /// <summary>
        /// One 32-bit channel per pixel BGRA.
        /// </summary>
        BgraInt,

        /// <summary>
        /// Array of four bytes per pixel Blue - Green - Red - Alpha.
        /// </summary>
        BgraByte,

        /// <summary>
        /// Array of three bytes per pixel Blue - Green - Red.
        /// </summary>
        BgrByte,

        /// <summary>
        /// Array of one byte per pixel indicating level of gray 0 - 255. 0 represents black and 255 represents white.
        /// </summary>
        Gray8,

        /// <summary>
        /// One bit per pixel. Each bit holds information whether the pixel should be painted by a clip path or not.
        /// </summary>
        BlackWhite,
    }
}
