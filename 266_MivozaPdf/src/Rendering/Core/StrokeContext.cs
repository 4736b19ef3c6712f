/*
 * Carries stroking state as public fields: transform, flatness, join, cap, width, miter limit,
 * dash pattern and phase, the current point, and the Beg, Seg, Sn and Bn fields. The default
 * constructor only allocates Beg and Seg. The copy constructor gives the copy its own arrays and
 * its own matrix, so changing one context's arrays never reaches the other.
 */
using System;
using System.ComponentModel;
namespace Mivoza.Pdf.Rendering.Core
{
    /// <exclude />
    [EditorBrowsable(EditorBrowsableState.Never)] public class StrokeContext
    {
        [EditorBrowsable(EditorBrowsableState.Never)] public Mivoza.Pdf.Graphics.PdfMatrix            Ctm;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        Flatness;
        [EditorBrowsable(EditorBrowsableState.Never)] public Mivoza.Pdf.Graphics.PdfLineJoin LineJoin;
        [EditorBrowsable(EditorBrowsableState.Never)] public Mivoza.Pdf.Graphics.PdfLineCap LineCap;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        LineWidth;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        MiterLimit;
        [EditorBrowsable(EditorBrowsableState.Never)] public double[]                      Beg;
        [EditorBrowsable(EditorBrowsableState.Never)] public double[]                      Seg;
        [EditorBrowsable(EditorBrowsableState.Never)] public int                           Sn;
        [EditorBrowsable(EditorBrowsableState.Never)] public int                           Bn;
        [EditorBrowsable(EditorBrowsableState.Never)] public bool                          IsDot;
        [EditorBrowsable(EditorBrowsableState.Never)] public double[]                      DashPattern;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        DashPhase;
        [EditorBrowsable(EditorBrowsableState.Never)] public bool                          Toggle;
        [EditorBrowsable(EditorBrowsableState.Never)] public int                           Offset;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        Phase;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        CurrentX;
        [EditorBrowsable(EditorBrowsableState.Never)] public double                        CurrentY;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public StrokeContext()
        {
            // Beg and Seg start with four slots each, and the copy constructor copies exactly four
            // elements. A shorter array assigned to either field therefore makes Array.Copy throw
            // there.
            Beg = new double[4];
            Seg = new double[4];
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public StrokeContext(StrokeContext src)
        {
            // Ctm is rebuilt through the PdfMatrix constructor rather than sharing the source's
            // matrix object.
            Ctm         = new Mivoza.Pdf.Graphics.PdfMatrix(src.Ctm);
            Flatness    = src.Flatness;
            LineJoin    = src.LineJoin;
            LineCap     = src.LineCap;
            LineWidth   = src.LineWidth;
            MiterLimit  = src.MiterLimit;

            Beg         = new double[4];
            Array.Copy(src.Beg, Beg, 4);

            Seg         = new double[4];
            Array.Copy(src.Seg, Seg, 4);
            Sn          = src.Sn;
            Bn          = src.Bn;
            IsDot       = src.IsDot;
            // A null DashPattern stays null in the copy; otherwise the copy gets its own array of
            // the same length, so later edits to either pattern stay separate.
            if (src.DashPattern != null)
            {
                DashPattern = new double[src.DashPattern.Length];
                Array.Copy(src.DashPattern, DashPattern, DashPattern.Length);                                    
            }
            DashPhase   = src.DashPhase;
            Toggle      = src.Toggle;
            Offset      = src.Offset;
            Phase       = src.Phase;
            CurrentX    = src.CurrentX;
            CurrentY    = src.CurrentY;
        }
    }
}
