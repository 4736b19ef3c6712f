/*
 * Gets and sets the defaults for tool code 4100: pen width, pen color, fill color, back style,
 * hatch style and hatch color. It follows the PolyLineToolbarDefaults pattern, with nothing
 * cached. Each accessor checks Connected; when disconnected it reports code 3100 and returns a
 * fallback. When connected, LayerBased chooses between the NotateId-wide default functions and the
 * LayerId functions. Pen width and pen color use attribute codes 5 and 1, as in the polyline
 * defaults, but under this class's tool code.
 */
using System.Drawing;
namespace Drarivan.NotateXpressSdk
{
    public class PolygonToolbarDefaults : BaseToolbarDefaults
    {
        public int PenWidth
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    // LayerBased false reads the defaults kept for NotateId; true reads those of
                    // LayerId for this tool code.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 5, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 5, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    // Narrowing to int keeps only the low 32 bits of the native value.
                    return (int)tmpLong;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    // Disconnected gets make no native call; code 3100 is reported and 0 returned
                    // if ErrorHandler returns.
                    return 0;
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // The unchecked ulong cast sends -1 as 18446744073709551615.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 5, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 5, (ulong)value);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        public Color PenColor
        {
            get
            {
                long tmpLong = 0;
                // Black is returned as the fallback when disconnected.
                Color noReturn = Color.Black;
                if (Connected)
                {
                    Color tmpPropVal;
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 1, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 1, out tmpLong);
                    // FromOle gives an opaque Color; 16711680 (0x00FF0000) becomes blue, because
                    // the Win32 layout puts blue in the third byte.
                    tmpPropVal = ColorTranslator.FromOle((int)tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return tmpPropVal;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    return noReturn;
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // ToWin32 drops alpha: FromArgb(128, 0, 255, 0) is sent as 0x0000FF00 (65280)
                    // and reads back as opaque green.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 1, (ulong)ColorTranslator.ToWin32(value));
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 1, (ulong)ColorTranslator.ToWin32(value));
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Attribute 4 travels the same Win32 color route as PenColor, with the same Black fallback
        /// when disconnected.
        /// </summary>
        public Color FillColor
        {
            get
            {
                long tmpLong = 0;
                Color noReturn = Color.Black;
                if (Connected)
                {
                    Color tmpPropVal;
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 4, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 4, out tmpLong);
                    // The Color is built before the status is checked, so it is returned whenever
                    // ErrorHandler returns after a failure.
                    tmpPropVal = ColorTranslator.FromOle((int)tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return tmpPropVal;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    return noReturn;
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 4, (ulong)ColorTranslator.ToWin32(value));
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 4, (ulong)ColorTranslator.ToWin32(value));
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Attribute 16 is cast between the native number and BackStyle with no range check in
        /// either direction.
        /// </summary>
        public BackStyle BackStyle
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 16, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 16, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return (BackStyle)(int)tmpLong;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    // default(BackStyle) is the enum value 0.
                    return default(BackStyle);
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // The enum reaches the native side as its underlying number, unchecked-cast to
                    // ulong.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 16, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 16, (ulong)value);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Attribute 38 holds this value; like BackStyle, it is cast to and from the enum
        /// unchecked.
        /// </summary>
        public HatchStyle HatchStyle
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 38, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 38, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return (HatchStyle)(int)tmpLong;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    // The zero value of HatchStyle is the disconnected fallback.
                    return default(HatchStyle);
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 38, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 38, (ulong)value);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Attribute 39 uses the same Win32 color route as PenColor and FillColor, so all three
        /// colors lose alpha on the way out.
        /// </summary>
        public Color HatchColor
        {
            get
            {
                long tmpLong = 0;
                Color noReturn = Color.Black;
                if (Connected)
                {
                    Color tmpPropVal;
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4100, 39, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4100, 39, out tmpLong);
                    tmpPropVal = ColorTranslator.FromOle((int)tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return tmpPropVal;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    return noReturn;
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // Both branches send the same ToWin32 value; only the target differs, either
                    // the NotateId defaults or LayerId.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4100, 39, (ulong)ColorTranslator.ToWin32(value));
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4100, 39, (ulong)ColorTranslator.ToWin32(value));
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                }
                else
                {
                    // A disconnected set changes nothing and only reports code 3100.
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
    }
}
