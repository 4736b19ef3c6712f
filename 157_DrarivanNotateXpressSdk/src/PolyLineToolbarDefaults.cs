/*
 * Gets and sets the default pen width, pen color, pen style and pen fill style for tool code 4101
 * through the native worker. Nothing is cached, so every access goes to native code. Each accessor
 * first checks Connected from BaseToolbarDefaults. When LayerBased is false it calls the
 * tool-default functions on NotateId; when true it calls the per-layer tool functions with
 * LayerId. The attribute codes 5, 1, 26 and 27 match those PolyLineTool uses for its corresponding
 * element properties.
 */
using System.Drawing;
namespace Drarivan.NotateXpressSdk
{
    public class PolyLineToolbarDefaults : BaseToolbarDefaults
    {
        public int PenWidth
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    // The same attribute is read from the defaults held for NotateId or from those
                    // of LayerId, depending only on LayerBased.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4101, 5, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4101, 5, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    // Narrowing to int keeps only the low 32 bits of the native value.
                    return (int)tmpLong;
                }
                else
                {
                    // With no connection, no native call is made; code 3100 is reported, and 0 is
                    // returned if ErrorHandler returns.
                    ErrorHandler.HandleNotateError(3100);
                    return 0;
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // The int is cast to ulong unchecked, so -1 would reach the native side as
                    // 18446744073709551615.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4101, 5, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4101, 5, (ulong)value);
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
                // Black is the fallback the getter returns when disconnected, if ErrorHandler
                // returns.
                Color noReturn = Color.Black;
                if (Connected)
                {
                    Color tmpPropVal;
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4101, 1, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4101, 1, out tmpLong);
                    // FromOle turns the Win32 value into an opaque Color; 255 (0x0000FF) becomes
                    // red. The conversion runs before the status check.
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
                    // ToWin32 discards alpha, so a half-transparent color is stored and later read
                    // back fully opaque.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4101, 1, (ulong)ColorTranslator.ToWin32(value));
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4101, 1, (ulong)ColorTranslator.ToWin32(value));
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
        public PenStyle PenStyle
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4101, 26, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4101, 26, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    // The native number is cast to PenStyle without checking that it names a
                    // member.
                    return (PenStyle)(int)tmpLong;
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                    // default(PenStyle) is the enum value 0, whatever member that happens to be.
                    return default(PenStyle);
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4101, 26, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4101, 26, (ulong)value);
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
        public PenFillStyle PenFillStyle
        {
            get
            {
                long tmpLong = 0;
                if (Connected)
                {
                    int retval;
                    if (!LayerBased)
                        retval = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4101, 27, out tmpLong);
                    else
                        retval = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4101, 27, out tmpLong);
                    if (retval != 0)
                    {
                        ErrorHandler.HandleNotateError(retval);
                    }
                    return (PenFillStyle)(int)tmpLong;
                }
                else
                {
                    // Same disconnected path as the other getters, with the enum's zero value as
                    // the fallback.
                    ErrorHandler.HandleNotateError(3100);
                    return default(PenFillStyle);
                }
            }
            set
            {
                if (Connected)
                {
                    int retval;
                    // The enum goes to ulong as its underlying number, mirroring the cast the
                    // getter undoes.
                    if (!LayerBased)
                        retval = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4101, 27, (ulong)value);
                    else
                        retval = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4101, 27, (ulong)value);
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
    }
}
