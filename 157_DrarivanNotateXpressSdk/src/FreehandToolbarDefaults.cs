/*
 * Gets and sets the freehand tool's default pen width, pen color, pen style and pen fill style in
 * the native worker. No accessor touches the native side unless the inherited Connected flag is
 * true; otherwise it raises Error_ObjectNotConnected through ErrorHandler. The inherited
 * LayerBased flag decides whether a value is the tool-class default for NotateId or the setting
 * kept for the layer named by LayerId, and reads and writes pick the scope the same way. Numbers
 * travel as long/ulong, colors as Win32 RGB values and styles as their enum numbers; nonzero
 * result codes become exceptions.
 */
using System.Security;
using System.Windows.Forms;


namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Summary description for FreehandToolbarDefaults.
    /// The result of the color properties are in the .NET format ECCECC
    /// rather than the Win32 format ECCECC
	/// </summary>
    public class FreehandToolbarDefaults : BaseToolbarDefaults
    {
        #region PROPERTIES
        #region PenWidth
        /// <summary>
        /// The width of the pen used to draw the freehand.
        /// </summary>
        public int PenWidth
        {
            // Reads the freehand pen width from whichever scope LayerBased selects; the out long
            // is cast to int, so a stored width of 5 returns 5.
            get
            {
                long lclPenWidth = 0;

                if (Connected)
                {
                    // The non-layer branch calls WrkrGetToolDefaultAttribute with NotateId only;
                    // the layer branch calls WrkrGetToolAttributeLong with LayerId as well, both
                    // for WrkrTOOL_CLASS_FREEHAND.
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, out lclPenWidth);
                        // Every code ErrorHandler receives makes it throw, so the freehand width
                        // is returned only after a zero result.
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, out lclPenWidth);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    return (int)lclPenWidth;

                }
                
                // A disconnected read always ends here and throws the ObjectNotConnectedException
                // that ErrorHandler raises for this code.
                ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);

                return 0;                
            }
            // The value is widened to ulong for the native call, so a width of 5 is sent as 5UL.
            // The scope choice matches the getter, so a read with the same LayerBased state
            // targets the same stored value.
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }

		}
        #endregion

        #region PenColor
        /// <summary>
        /// The color of the pen used too draw the freehand.
        /// </summary>
        public System.Drawing.Color PenColor
        {
            // Color reads go through FromOle on the low 32 bits of the returned long; a stored
            // 0x0000FF00 (65280) yields green, R=0, G=255, B=0.
            get
            {
                long lclPenColor=0;

                System.Drawing.Color retVal = System.Drawing.Color.Black;

                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, out lclPenColor);

                        // Converted before the result is checked, yet a nonzero code throws before
                        // retVal is returned, so a failed read never yields this color.
                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclPenColor);

                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, out lclPenColor);
                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclPenColor);

                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    return retVal;
                }

                ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                return retVal;
            }
            // ToWin32 packs R, G and B as 0x00BBGGRR and drops alpha, so Color.FromArgb(128, 255,
            // 0, 0) is stored as 255 and reads back as fully opaque red.
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }
        }
        #endregion

        #region PenStyle
        /// <summary>
        /// The style of the pen used in drawing the freehand.
        /// </summary>
        public PenStyle PenStyle
        {
            // Pen style comes back as a long and is cast to PenStyle without a range check, so a
            // number outside the enum's members is returned as an unnamed PenStyle value.
            get
            {
                long lclPenStyle=0;

                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_STYLE, out lclPenStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_STYLE, out lclPenStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }

                    return (PenStyle)lclPenStyle;
                }

                ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                return 0;
            }
            // Sends the enum's underlying number, the same number the getter later casts back.
            // Nothing checks the value before the native call, and any rejection arrives as a
            // nonzero code that throws.
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_STYLE, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_STYLE, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }
        }
        #endregion

        #region PenFillStyle
        /// <summary>
        /// The fillstyle of the pen used to draw the freehand.
        /// </summary>
        public PenFillStyle PenFillStyle
        {
            // Fill style follows the pen style pattern with WrkrTOOL_PEN_FILL_STYLE; this class
            // reads and writes it independently of PenStyle.
            get
            {
                long lclPenFillStyle = 0;

                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_FILL_STYLE, out lclPenFillStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_FILL_STYLE, out lclPenFillStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }

                    return (PenFillStyle)lclPenFillStyle;
                }

                ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);

                return 0;                
            }
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        // Writes the fill-style number into the selected scope; a nonzero result
                        // throws, and no retry is made.
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_FILL_STYLE, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_FREEHAND, (uint)ToolAttributes.WrkrTOOL_PEN_FILL_STYLE, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    // Disconnected writes throw here and are not stored locally, as with every
                    // setter in this class.
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }
        }
        #endregion
        #endregion
    }
}
