/*
 * Pairs a rendering surface with an interpolation flag, a chroma-key mask and a prepared flag. The
 * constructor fills the first two only when the surface is an ImageRenderingSurface; for any other
 * surface they keep false and null. IsPrepared starts false and changes only when a caller sets
 * it.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
namespace Mivoza.Pdf.Rendering.Core
{
    /// <exclude />
    [EditorBrowsable(EditorBrowsableState.Never)] public partial class GraphicImage
    {
        private PdfRenderingSurface     image;
        private int[]                   chromaKeyMask;
        private bool                    interpolate;
        private bool prepared;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public GraphicImage(PdfRenderingSurface image)
        {
            this.image      = image;
            var imageRS     = image as ImageRenderingSurface;
            if (imageRS != null)
            {
                Interpolate     = imageRS.Interpolate;
                chromaKeyMask   = imageRS.PixelProvider.Image.ChromaKeyMask;                
            }
            this.prepared = false;
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public PdfRenderingSurface Image
        {
            get { return image; }
            set
            {
                // Only the setter rejects null; the constructor stores whatever it receives.
                if (value == null)
                {
                    throw new ArgumentNullException("Image");
                }
                image = value;
            }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public int[] ChromaKeyMask
        {
            get { return chromaKeyMask; }
            // The setter keeps the caller's array itself, so later edits to that array show
            // through here.
            set { chromaKeyMask = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public bool Interpolate
        {
            get { return interpolate; }
            set { interpolate = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public bool IsPrepared
        {
            get { return prepared; }
            set { prepared = value; }
        }
    }
}
