/*
 * Wraps one polyline element in a managed object that mirrors its pen width, pen color, pen style,
 * pen fill style and point list. Each property and the point methods check NotateId. While it is
 * IntPtr.Zero they use only the private fields. Once it is nonzero they call WorkerImports
 * functions addressed by NotateId, LayerId and ElementId, and reads also refresh the fields.
 * SetSpecificElement pushes the cached fields to a native element in one pass, so values set
 * before attachment reach it. Every nonzero native status is passed to
 * ErrorHandler.HandleNotateError.
 */
using System;
using System.Drawing;
namespace Drarivan.NotateXpressSdk
{
    public class PolyLineTool : Element
    {
        /// <summary>
        /// Cached pen color; it crosses to the native side as a Win32 color value, which carries no
        /// alpha.
        /// </summary>
        private Color lclPenColor;
        private long lclPenWidth = 2;
        /// <summary>
        /// Starts empty rather than null, so SetSpecificElement and GetPoints work before any
        /// SetPoints call.
        /// </summary>
        private Point[] lclPoints = new Point[0];
        private PenStyle lclPenStyle = PenStyle.Solid;
        private PenFillStyle lclPenFillStyle = PenFillStyle.Opaque;
        public PolyLineTool()
        {
            // Red 255, green 32, blue 128; ToWin32 turns it into 0x008020FF (8397055) when it is
            // sent to the native element.
            lclPenColor = Color.FromArgb(255, 32, 128);
        }
        /// <summary>
        /// Sends every cached value to the element given by internalNotateId and ElementId in the
        /// order width, color, points, pen style, pen fill style, using the attribute codes the
        /// public properties use (5, 1, 26, 27). If ErrorHandler returns after a failed step, the
        /// later steps still run.
        /// </summary>
        protected internal override void SetSpecificElement(IntPtr internalNotateId)
        {
            // The ulong cast is unchecked in the default context, so a width of -1 would be sent
            // as 18446744073709551615.
            int retval = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 5, (ulong)lclPenWidth);
            if (retval != 0)
            {
                ErrorHandler.HandleNotateError(retval);
            }
            retval = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 1, (ulong)ColorTranslator.ToWin32(lclPenColor));
            if (retval != 0)
            {
                ErrorHandler.HandleNotateError(retval);
            }
            // Points are appended one at a time through WrkrElementAddPoint in array order; an
            // empty array adds none.
            for (int i = 0; i < lclPoints.Length; i++)
            {
                retval = WorkerImports.WrkrElementAddPoint(internalNotateId, ElementId, lclPoints[i].X, lclPoints[i].Y);
                if (retval != 0)
                {
                    ErrorHandler.HandleNotateError(retval);
                }
            }
            retval = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 26, (ulong)lclPenStyle);
            if (retval != 0)
            {
                ErrorHandler.HandleNotateError(retval);
            }
            retval = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 27, (ulong)lclPenFillStyle);
            if (retval != 0)
            {
                ErrorHandler.HandleNotateError(retval);
            }
        }
        public int PenWidth
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // The out argument writes the native width straight into lclPenWidth, so the
                    // cache changes before the status is checked.
                    int retval = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 5, out lclPenWidth);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                return (int)lclPenWidth;
            }
            set
            {
                // The cache is set first, so a value assigned while detached is kept for a later
                // SetSpecificElement.
                lclPenWidth = value;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 5, value);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
            }
        }
        public Color PenColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    long tmpLong;
                    int retval = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 1, out tmpLong);
                    // FromOle reads the Win32 value back; 8397055 yields red 255, green 32, blue
                    // 128 with alpha 255, so any alpha set earlier is gone.
                    lclPenColor = ColorTranslator.FromOle((int)tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                return lclPenColor;
            }
            set
            {
                lclPenColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 1, ColorTranslator.ToWin32(lclPenColor));
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
            }
        }
        public PenStyle PenStyle
        {
            get
            {
                long tmpLong = (long)lclPenStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 26, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    // The native number is cast to the enum without validation, so a value
                    // matching no PenStyle member comes back as a bare number.
                    lclPenStyle = (PenStyle)(int)tmpLong;
                }
                return lclPenStyle;
            }
            set
            {
                lclPenStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 26, (int)lclPenStyle);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
            }
        }
        public PenFillStyle PenFillStyle
        {
            get
            {
                long tmpLong = (long)lclPenFillStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 27, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    lclPenFillStyle = (PenFillStyle)(int)tmpLong;
                }
                return lclPenFillStyle;
            }
            set
            {
                lclPenFillStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int retval = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 27, (int)lclPenFillStyle);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
            }
        }
        /// <summary>
        /// When attached, this rebuilds the cache from the element. Attribute 12 gives the count,
        /// and each index from 0 is then fetched with WrkrPrgGetItemPoint; a count of 3 reads
        /// indices 0, 1 and 2. The array returned is the cache itself, so editing its entries
        /// changes later results and what SetSpecificElement sends.
        /// </summary>
        public Point[] GetPoints()
        {
            if (NotateId != IntPtr.Zero)
            {
                int tmpInt;
                Point tmpPoint = new Point(0);
                int retval = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 12, out long tmpLong);
                if (retval != 0)
                {
                    ErrorHandler.HandleNotateError(retval);
                }
                Point[] tmpArray = new Point[tmpLong];
                for (int i = 0; i < tmpLong; i++)
                {
                    retval = WorkerImports.WrkrPrgGetItemPoint(NotateId, LayerId, ElementId, i, out tmpInt, out int tmpInt2);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    tmpPoint.X = tmpInt;
                    tmpPoint.Y = tmpInt2;
                    // Point is a struct, so SetValue stores a copy and reusing tmpPoint does not
                    // alter earlier entries.
                    tmpArray.SetValue(tmpPoint, i);
                }
                lclPoints = tmpArray;
            }
            return lclPoints;
        }
        /// <summary>
        /// Keeps the caller's array reference without copying it. If attached, it then overwrites
        /// the native point at each index 0..n-1 with WrkrPrgSetItemPoint rather than appending.
        /// points must be non-null while attached, because its Length is read.
        /// </summary>
        public void SetPoints(Point[] points)
        {
            lclPoints = points;
            if (NotateId != IntPtr.Zero)
            {
                for (int i = 0; i < lclPoints.Length; i++)
                {
                    int retval = WorkerImports.WrkrPrgSetItemPoint(NotateId, LayerId, ElementId, i, lclPoints[i].X, lclPoints[i].Y);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
            }
        }
    }
}
