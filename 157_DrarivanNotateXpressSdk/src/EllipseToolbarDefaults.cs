/*
 * Reads and writes the default attributes that the native worker applies to the ellipse tool
 * class: pen width, pen color, fill color, background style, hatch style and hatch color. Every
 * accessor follows one pattern. If the inherited Connected flag is false, it raises
 * Error_ObjectNotConnected through ErrorHandler, which throws. Otherwise the inherited LayerBased
 * flag chooses between the tool default calls keyed by NotateId alone and the per-layer calls that
 * also pass LayerId. Values cross the native boundary as C# long/ulong, colors as Win32 RGB values
 * converted with ColorTranslator, and enums as their numbers; any nonzero result code becomes an
 * exception.
 */
using System.Security;
using System.Windows.Forms;


namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Summary description for EllipseToolbarDefaults.
    /// The result of the color properties are in the .NET format ECCECC
    /// rather than the Win32 format ECCECC
	/// </summary>
    public class EllipseToolbarDefaults: BaseToolbarDefaults
    {
        /// <summary>
        /// The width of the pen used to draw the ellipse.
        /// </summary>
        public int PenWidth
        {
            // Returns the ellipse pen width. The native calls fill a long through their out
            // parameter, and the result is narrowed to int on return, so a stored width of 3 comes
            // back as 3.
            get
            {
                long lclPenWidth = 0;

                // No native call is made unless Connected is true; otherwise control drops to the
                // not-connected error after this if block.
                if (Connected)
                {
                    // With LayerBased false, the value is the tool-class default addressed by
                    // NotateId alone; with it true, the call also passes LayerId and reads that
                    // layer's setting. The tool class and attribute constants are the same in both
                    // branches, so only the scope changes.
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, out lclPenWidth);
                        // Any nonzero code is passed to ErrorHandler, and every one of its
                        // branches throws, so the return below is reached only after a zero
                        // result.
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, out lclPenWidth);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    return (int)lclPenWidth;

                }

                // HandleNotateError throws ObjectNotConnectedException for this code, so a
                // disconnected read ends in that exception rather than returning a width.
                ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);

                return 0;                
                
            }
            // Writes to the same scope the getter reads, chosen again by LayerBased at the moment
            // of the call, so switching LayerBased between a write and a read addresses different
            // stored values.
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_WIDTH, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    // A disconnected write throws as well; the value is not kept in any field
                    // here, so nothing is applied later when the object connects.
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }

        }

        /// <summary>
        /// The color of the pen used too draw the ellipse.
        /// </summary>
        public System.Drawing.Color PenColor
        {
            // Reads the pen color as an integer and converts it with ColorTranslator.FromOle,
            // which reads an ordinary value as 0x00BBGGRR; for example 255 (0x0000FF) becomes red,
            // R=255, G=0, B=0.
            get
            {
                long lclPenColor = 0;
                System.Drawing.Color retVal = System.Drawing.Color.Black;

                if (Connected)
                {
                    if (!LayerBased)
                    {

                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, out lclPenColor);

                        // The conversion runs before the result code is checked, but a nonzero
                        // code still throws before retVal is returned, so a failed read never
                        // reaches the caller.
                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclPenColor);

                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {

                        // Same conversion for the per-layer value; the long is cast to int first,
                        // so only its low 32 bits reach FromOle.
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, out lclPenColor);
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
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        // ToWin32 packs the color as 0x00BBGGRR and drops alpha; blue (0, 0, 255)
                        // is sent as 0x00FF0000 = 16711680, which FromOle in the getter turns back
                        // into blue.
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_PEN_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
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

        /// <summary>
        /// The color used to fill the ellipse. 
        /// </summary>
        public System.Drawing.Color FillColor
        {
            // Fill color is read exactly like the pen color, differing only in the
            // WrkrTOOL_FILL_COLOR attribute, so the two are stored separately for the same tool
            // class.
            get
            {
                long lclFillColor = 0;
                System.Drawing.Color retVal = System.Drawing.Color.Black;

                if (Connected)
                {
                    if (!LayerBased)
                    {                       

                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_FILL_COLOR, out lclFillColor);

                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclFillColor);

                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_FILL_COLOR, out lclFillColor);

                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclFillColor);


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
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        // Alpha is discarded by ToWin32, so a semi-transparent fill is stored as
                        // its RGB only, and reading it back yields alpha 255.
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_FILL_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_FILL_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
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

        /// <summary>
        /// The background type of the ellipse.(transparent or opaque).
        /// </summary>
        public BackStyle BackStyle
        {
            // Background style comes back as a long and is cast straight to BackStyle; a C# enum
            // cast does not check that the number is a defined member, so an unknown value passes
            // through unnamed.
            get
            {
                long lclBackStyle = 0;

                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_BACKGROUND, out lclBackStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }

                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_BACKGROUND, out lclBackStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }

                    return (BackStyle)lclBackStyle;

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
                        // The enum is sent as its underlying number, the same number the getter
                        // later casts back to BackStyle.
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_BACKGROUND, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_BACKGROUND, (ulong)value);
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

        /// <summary>
        /// The hatch style used in hatch fill background mode.
        /// </summary>
        public HatchStyle HatchStyle
        {
            // This accessor never looks at BackStyle, so the hatch style can be read or written
            // whatever background mode is currently set.
            get
            {
                long lclHatchStyle = 0;


                if (Connected)
                {
                    if (!LayerBased)
                    {

                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_STYLE, out lclHatchStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_STYLE, out lclHatchStyle);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }

                    // Same unchecked enum cast as BackStyle, applied to the hatch-style number.
                    return (HatchStyle)lclHatchStyle;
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
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_STYLE, (ulong)value);
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_STYLE, (ulong)value);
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

        /// <summary>
        /// The color of the hatch fill.
        /// </summary>
        public System.Drawing.Color HatchColor
        {
            // Hatch color follows the pen color pattern with WrkrTOOL_HATCH_COLOR, so it is kept
            // apart from FillColor.
            get
            {
                long lclHatchColor = 0;
                 System.Drawing.Color retVal = System.Drawing.Color.Black;

                if (Connected)
                {
                    if (!LayerBased)
                    {
                        int iRetVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_COLOR, out lclHatchColor);

                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclHatchColor);

                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_COLOR, out lclHatchColor);

                        retVal = System.Drawing.ColorTranslator.FromOle((int)lclHatchColor);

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
            set
            {
                if (Connected)
                {
                    if (!LayerBased)
                    {
                        // Converted with ToWin32 like the other colors; a named or system color is
                        // sent as its current RGB value.
                        int iRetVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                    else
                    {
                        int iRetVal = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (uint)ToolClass.WrkrTOOL_CLASS_ELLIPSE, (uint)ToolAttributes.WrkrTOOL_HATCH_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                        if (iRetVal != 0)
                        {
                            ErrorHandler.HandleNotateError(iRetVal);
                        }
                    }
                }
                else
                {
                    // Like every setter in this class, nothing changes when disconnected; the call
                    // only raises the not-connected exception.
                    ErrorHandler.HandleNotateError((int)NotateXpressResult.Error_ObjectNotConnected);
                }
            }
        }

    }
}
