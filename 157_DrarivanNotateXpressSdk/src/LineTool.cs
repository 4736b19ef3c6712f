/*
 * Line annotation element that keeps its pen width, color, pen and fill styles, begin and end
 * styles, and points in local fields, and mirrors them to a native annotation engine through
 * WorkerImports calls. While NotateId is IntPtr.Zero the element is detached, and every property
 * and point method works only on those cached fields. Once NotateId is non-zero, getters read the
 * native attribute and overwrite the cache, and setters update the cache first and then write the
 * native attribute. SetSpecificElement pushes the whole cache into a native element in one pass.
 * Every non-success return code from the engine is passed to ErrorHandler.HandleNotateError. The
 * attribute ids used are 1 pen color, 5 pen width, 12 point count, 13 begin style, 14 end style,
 * 26 pen style and 27 pen fill style.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    ///  Contains information about a line annotation element.
    /// </summary>
    public class LineTool : Element
    {
        /// <summary>
        /// Cached pen color, set to Blue by the constructor; it crosses the native boundary as a
        /// Win32 color number produced by ColorTranslator.ToWin32.
        /// </summary>
        private Color lclPenColor;
        /// <summary>
        /// Cached pen width, held as a long because the native getter writes a long through its out
        /// argument; PenWidth exposes it as an int.
        /// </summary>
        private long lclPenWidth = 2;
        /// <summary>
        /// Starts as an empty array, not null, so SetSpecificElement adds no points and GetPoints
        /// on a detached element returns a zero-length array.
        /// </summary>
        private Point[] lclPoints = new Point[0];
        /// <summary>
        /// Pen style and fill style defaults are what SetSpecificElement sends if nothing changed
        /// them first.
        /// </summary>
        private PenStyle lclPenStyle = PenStyle.Solid;
        private PenFillStyle lclPenFillStyle = PenFillStyle.Opaque;
        /// <summary>
        /// Begin and end styles have no initializer, so they start at the enum's zero value and are
        /// sent as 0 unless set.
        /// </summary>
        private EndPointStyle lclEndPointStyle;
        private EndPointStyle lclBeginPointStyle;

        /// <summary>
        /// Only the pen color needs constructor work; every other default comes from a field
        /// initializer.
        /// </summary>
        public LineTool()
        {
            lclPenColor = Color.Blue;
        }

        /// <summary>
        /// Writes every cached value into the native element named by internalNotateId and
        /// ElementId, taking the engine handle as a parameter rather than reading NotateId. The
        /// order is width, color, points, pen style, fill style, end style, then begin style. Each
        /// failing step goes to the error handler, and if the handler returns, the next step still
        /// runs.
        /// </summary>
        protected internal override void SetSpecificElement(IntPtr internalNotateId)
        {
            int ret;

            //  first set the attributes, like PenColor, PenWidth
            ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 5, (ulong)lclPenWidth);
            if (ret != Errors.NX_SUCCESS)
            { ErrorHandler.HandleNotateError(ret); }

            // ToWin32 yields the 0x00BBGGRR form, so the default Blue is sent as 0x00FF0000, which
            // is 16711680.
            ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId,
                                                                    1, //  PenColor
                                                                    (ulong)System.Drawing.ColorTranslator.ToWin32(lclPenColor));
            if (ret != Errors.NX_SUCCESS)
            { ErrorHandler.HandleNotateError(ret); }

            int n;
            //  Add the points
            for (n = 0; n < lclPoints.Length; n++)
            {
                // Called once per point in array order with no index argument, unlike SetPoints,
                // which passes each index explicitly.
                ret = WorkerImports.WrkrElementAddPoint(internalNotateId, ElementId, lclPoints[n].X, lclPoints[n].Y);
                if (ret != Errors.NX_SUCCESS)
                {
                    ErrorHandler.HandleNotateError(ret);
                }
            }

            // Enum values are cast straight to ulong with no range check, so any value stored in
            // the cache is sent as its underlying number.
            int retPenStyle = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 26, (ulong)lclPenStyle);
            if (retPenStyle != Errors.NX_SUCCESS)
            {
                ErrorHandler.HandleNotateError(retPenStyle);
            }
            int retPenFillStyle = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 27, (ulong)lclPenFillStyle);
            if (retPenFillStyle != Errors.NX_SUCCESS)
            {
                ErrorHandler.HandleNotateError(retPenFillStyle);
            }

            // The end style (14) is written before the begin style (13).
            int retEndPointStyle = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 14, (ulong)lclEndPointStyle);
            if (retEndPointStyle != Errors.NX_SUCCESS)
            {
                ErrorHandler.HandleNotateError(retEndPointStyle);
            }

            int retBeginPointStyle = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 13, (ulong)lclBeginPointStyle);
            if (retBeginPointStyle != Errors.NX_SUCCESS)
            {
                ErrorHandler.HandleNotateError(retBeginPointStyle);
            }
        }
        #region Properties

        /// <summary>
        /// The int view of a long cache; when detached it returns the last value set, or 2 by
        /// default.
        /// </summary>
        public int PenWidth
        {
            get
            {
                if (NotateId != System.IntPtr.Zero)
                {
                    // The out argument is the cache field itself, so the cache holds whatever the
                    // call wrote back before ret is even checked.
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)5,
                                                                       out lclPenWidth);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                return (int)lclPenWidth;
            }
            set
            {
                // The cache is written first so the width survives while detached and is later
                // sent by SetSpecificElement.
                lclPenWidth = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)5,
                                                                       value);

                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }
        public Color PenColor
        {
            get
            {
                if (NotateId != System.IntPtr.Zero)
                {
                    // nextElementId is only the out holder here; it receives the Win32 color
                    // number for attribute 1.
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)1, //  PenColor
                                                                       out long nextElementId);
                    // The conversion runs before ret is checked, so the cache is overwritten even
                    // when the read reports failure. For example, 16711680 (0x00FF0000) becomes an
                    // ARGB color with red 0, green 0 and blue 255.
                    lclPenColor = ColorTranslator.FromOle((int)nextElementId);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                return lclPenColor;
            }
            set
            {
                // The cache is updated first, so a detached element keeps the color until
                // SetSpecificElement sends it.
                lclPenColor = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)1, //  PenColor
                                                                       ColorTranslator.ToWin32(lclPenColor) );
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        public PenStyle PenStyle
        {
            get
            {
                // temp is seeded with the cache so the cast below returns the cached style
                // unchanged when detached.
                long nextElementId = (long)lclPenStyle;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)26, //  Pen style
                                                                       out nextElementId);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                // The long is narrowed to int and cast to the enum without validation, so an
                // undefined native code comes back as an unnamed PenStyle value and replaces the
                // cache.
                lclPenStyle = (PenStyle)(int)nextElementId;
                return lclPenStyle;
            }
            set
            {
                // The round trip through int leaves value unchanged; the cache is set before the
                // native write.
                lclPenStyle = (PenStyle)(int)value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)26, // Line pen style
                                                                       (int)value);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        public PenFillStyle PenFillStyle
        {
            get
            {
                // It works like PenStyle: the seed keeps the cached fill style when detached, and
                // a native read replaces it.
                long nextElementId = (long)lclPenFillStyle;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)27, //  Pen fill style
                                                                       out nextElementId);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                // The enum cast does not validate, so any native number is accepted into the
                // cache.
                lclPenFillStyle = (PenFillStyle)(int)nextElementId;
                return lclPenFillStyle;
            }
            set
            {
                lclPenFillStyle = (PenFillStyle)(int)value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)27, // Line pen fill style
                                                                       (int)value);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        /// <summary>
        /// Reads back the native begin style whenever the element is attached, refreshing the
        /// cache; otherwise returns the cached begin style.
        /// </summary>
        public EndPointStyle BeginPointStyle
        {
            get
            {
                long temp = (long)lclBeginPointStyle;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)13, //  Begin point style
                                                                       out temp);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                lclBeginPointStyle = (EndPointStyle)(int)temp;
                return lclBeginPointStyle;
            }
            set
            {
                // The cache is set before the native write, so a detached element still sends this
                // style from SetSpecificElement.
                lclBeginPointStyle = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)13, // Begin point style
                                                                       (int)value);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        /// <summary>
        /// Reads back the native end style whenever the element is attached, refreshing the
        /// cache; otherwise returns the cached end style.
        /// </summary>
        public EndPointStyle EndPointStyle
        {
            get
            {
                long temp = (long)lclEndPointStyle;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)14, //  End point style
                                                                       out temp);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                lclEndPointStyle = (EndPointStyle)(int)temp;
                return lclEndPointStyle;
            }
            set
            {
                // As with the begin style, the cache is updated first and the native attribute 14
                // is written only when attached.
                lclEndPointStyle = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                                                                       LayerId,
                                                                       ElementId,
                                                                       (int)14, // End point style
                                                                       (int)value);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        ///  Gets the current list of points that define the line.
        /// </summary>
        /// <returns>
        ///  Point Array
        /// </returns>
        public Point[] GetPoints()
        {
            // When detached, this skips straight to returning the cached array.
            if (NotateId != System.IntPtr.Zero)
            {
                // One Point is reused for every index; Point is a struct, so each SetValue stores
                // a copy and later changes to tmpPoint leave earlier entries alone.
                Point tmpPoint = new Point(0);
                //  Get the number of points
                int ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                                                                   LayerId,
                                                                   ElementId,
                                                                   (int)12,
                                                                   out long count);
                if (ret != (int)Errors.NX_SUCCESS)
                {
                    ErrorHandler.HandleNotateError(ret);
                }
                // The array is sized from attribute 12. For example, a count of 3 fetches indices
                // 0, 1 and 2, and a count of 0 gives an empty array and skips the loop. A negative
                // count makes this allocation throw OverflowException.
                Point[] tmpPoints = new Point[count];
                //  Get each point and store it
                for (long n = 0; n < count; n++)
                {
                    // The long loop index is narrowed to int for the native call.
                    ret = WorkerImports.WrkrPrgGetItemPoint(NotateId,
                                                     LayerId,
                                                     ElementId,
                                                     (int)n,
                                                     out int x,
                                                     out int y);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                    tmpPoint.X = x;
                    tmpPoint.Y = y;
                    tmpPoints.SetValue(tmpPoint, n);
                }
                // The freshly read array replaces the cache, so later detached calls and
                // SetSpecificElement use these points.
                lclPoints = tmpPoints;
            }
            // The field's own array is returned, not a copy, so changes made by the caller also
            // change the cache.
            return lclPoints;
        }

        /// <summary>
        /// Sets the array of points that define the line.
        /// </summary>
        /// <param name="points">
        ///  Point Array
        /// </param>
        /// <returns>
        ///  Nothing
        /// </returns>
        public void SetPoints(Point[] points)
        {
            // The caller's array reference is stored without copying, so later edits to that array
            // change the cache and what SetSpecificElement would add.
            lclPoints = points;
            if (NotateId != System.IntPtr.Zero)
            {
                // Each point is written by index from 0 to Length - 1, and no point-count
                // attribute is written. With an attached element, points must not be null because
                // its Length is read here.
                for (int n = 0; n < lclPoints.Length; n++)
                {
                    int ret = WorkerImports.WrkrPrgSetItemPoint(NotateId,
                                                     LayerId,
                                                     ElementId,
                                                     n,
                                                     lclPoints[n].X,
                                                     lclPoints[n].Y);
                    if (ret != (int)Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
            }
        }

        #endregion
    }
}
