/*
 * Describes a PDF soft mask and builds one from a soft-mask dictionary. Create reads the G group
 * stream, the BC backdrop, the S subtype and the TR transfer function. The surface, bounds, canvas
 * and Bounds properties are plain slots that Create leaves unset. Apart from Create, the class
 * only stores values, with no checks.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
namespace Mivoza.Pdf.Rendering.Core
{
    /// <exclude />
    [EditorBrowsable(EditorBrowsableState.Never)] public partial class GraphicSoftMask
    {
        private PdfFormXObject          mask;
        private bool                    luminosity;
        private double[]                backdropColor;
        private PdfRenderingSurface     softMaskSurface;
        private BoundingBox             softMaskBounds;
        private object                  canvas;
        private int[]                   bounds;
        private PdfFunction             transferFunction;

        public GraphicSoftMask()
        {
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public PdfFormXObject Mask
        {
            get { return mask; }
            set { mask = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public bool Luminosity
        {
            get { return luminosity; }
            set { luminosity = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public double[] BackdropColor
        {
            get { return backdropColor; }
            set { backdropColor = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public PdfRenderingSurface SoftMaskSurface
        {
            get { return softMaskSurface; }
            set { softMaskSurface = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public BoundingBox SoftMaskBounds
        {
            get { return softMaskBounds; }
            set { softMaskBounds = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public object Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public int[] Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)] public PdfFunction TransferFunction
        {
            get { return transferFunction; }
            set { transferFunction = value; }
        }

        internal static GraphicSoftMask Create(PdfCosDictionary dictionary)
        {
            // Stays null when G is missing or is not a stream, so callers must handle a null
            // result.
            GraphicSoftMask mask = null;
            var g = dictionary[PdfNames.G] as PdfCosStream;

            if (g != null)
            {
                mask = new GraphicSoftMask();
                mask.Mask = new PdfFormXObject(g);

                var tg  = mask.Mask.TransparencyGroup as PdfTransparencyGroup;                                                
                // The color space defaults to gray and is replaced only when the form has a
                // transparency group with its own color space; it is used only to size the default
                // backdrop.
                PdfColorSpace cs = new PdfGrayColorSpace();
                if (tg != null)
                {
                    if (tg.ColorSpace != null)
                    {
                        cs = tg.ColorSpace;
                    }
                }

                PdfCosArray bc = dictionary[PdfNames.BC] as PdfCosArray;
                if (bc != null)
                {
                    mask.BackdropColor = Render.NETStandard.AssistantToken.SortCommand(bc);
                }
                else
                {
                    // Without BC the backdrop is all zeros, one per component: a gray space gives
                    // one zero and a three-component group space gives {0, 0, 0}.
                    mask.BackdropColor = new double[cs.ColorComponentCount];
                }

                // The comparison includes the leading slash. Any other S value, or a missing S
                // that yields the empty default, leaves Luminosity false.
                mask.Luminosity         = dictionary.GetKeyValueAsString(PdfNames.S, "")    == "/Luminosity";

                var tr   = dictionary[PdfNames.TR] as PdfCosDictionary;
                // A TR that is not a dictionary, such as a name, leaves TransferFunction null.
                if (tr != null)
                {
                    mask.transferFunction = PdfFunction.CreateFromCosFunction(tr);
                }
            }
            return mask;
        }
    }
}
