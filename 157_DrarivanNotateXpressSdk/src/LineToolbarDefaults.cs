/*
 * Reads and writes the line tool's default drawing settings (pen width, color, pen style, fill
 * style, begin and end styles) directly in the native engine, with no local caching. Each accessor
 * branches twice. If Connected is false, it reports error code 3100 to ErrorHandler, and a getter
 * that continues returns a zero-based fallback. If Connected is true, LayerBased chooses between
 * the tool attribute on layer LayerId and the engine-wide tool default. All calls use tool id 4102
 * and the same attribute ids as the line element: 5 width, 1 color, 26 pen style, 27 fill style,
 * 13 begin style and 14 end style.
 */
namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    ///  Defines the toolbar defaults for the line tool.
    /// </summary>        
    public class LineToolbarDefaults : BaseToolbarDefaults
    {
        /// <summary>
        ///  Gets and sets the width of the pen used to draw the line.
        ///  Drawing engine uses this as the logical width.
        /// </summary>
        public int PenWidth
        {
            get
            {
                // temp starts at 0, so a disconnected read returns 0 if the error handler returns.
                long temp = 0;
                if (Connected)
                {
                    // LayerBased true reads the line tool attribute on layer LayerId, and false
                    // reads the engine-wide default; both use attribute 5, so only the scope
                    // differs.
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        (int)5,
                                                        out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        (int)5,
                                                        out temp);
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    // Error code 3100 is reported whenever there is no connection; nothing is read
                    // or cached.
                    ErrorHandler.HandleNotateError(3100);
                    temp = 0;
                }
                // The long from the engine is narrowed to int for the caller.
                return (int)temp;
            }
            set
            {
                if (Connected)
                {
                    // The int width is cast to ulong; unless overflow checking is enabled, a
                    // negative width such as -1 is sent as 18446744073709551615.
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        (int)5,
                                                        (ulong)value) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        (int)5,
                                                        (ulong)value);
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    // A disconnected set reports 3100 and drops the value; nothing is kept to
                    // apply later, unlike LineTool, which caches.
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Gets and sets the current color of the pen.
        /// </summary>
        public System.Drawing.Color PenColor
        {
            get
            {
                long temp = 0;
                // tempColor starts as Black, so a disconnected read yields Black rather than an
                // empty color.
                System.Drawing.Color tempColor = System.Drawing.Color.Black;
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        (int)1,
                                                        out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        (int)1,
                                                        out temp);
                    //  Need to convert the type as the long value is a Windows RGB value.
                    tempColor = System.Drawing.ColorTranslator.FromOle((int)temp);
                    // The FromOle conversion already ran, so a failing read still converts
                    // whatever temp holds before the error is reported.
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {

                    ErrorHandler.HandleNotateError(3100);
                }
                return tempColor;
            }
            set
            {
                if (Connected)
                {
                    // Both branches send the same ToWin32 number. For example, Color.Red becomes
                    // 0x000000FF, which is 255, because red sits in the low byte.
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        (int)1,
                                                        //  Need to convert the type as the long value is a Windows RGB value.
                                                        (ulong)System.Drawing.ColorTranslator.ToWin32(value)) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        (int)1,
                                                        //  Need to convert the type as the long value is a Windows RGB value.
                                                        (ulong)System.Drawing.ColorTranslator.ToWin32(value));
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    // A disconnected color set is reported and discarded.
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }

        /// <summary>
        /// Default pen style for new lines, stored as attribute 26 of tool 4102.
        /// </summary>
        public PenStyle PenStyle
        {
            get
            {
                // When disconnected, the fallback 0 comes back as (PenStyle)0.
                long temp = 0;
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        26, // Pen Style
                                                        out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        26, // Pen Style
                                                        out temp);
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
                // The cast through int to the enum does not validate, so an undefined native code
                // is returned as an unnamed PenStyle value.
                return (PenStyle)(int)temp;
            }
            set
            {
                if (Connected)
                {
                    // Casting value to PenStyle again changes nothing; the enum's underlying
                    // number is what reaches the engine.
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        26, // Pen Style
                                                        (ulong)(PenStyle)value) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        26, // Pen Style
                                                        (ulong)(PenStyle)value);   

                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    // A disconnected pen style set is reported and the value is dropped.
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }

        /// <summary>
        /// Default pen fill style, attribute 27, read and written with the same connection and
        /// LayerBased rules as PenStyle.
        /// </summary>
        public PenFillStyle PenFillStyle
        {
            get
            {
                long temp = 0;
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        27, // Pen Fill Style
                                                        out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        27, // Pen Fill Style
                                                        out temp);
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
                // An unvalidated enum cast; a disconnected read gives (PenFillStyle)0.
                return (PenFillStyle)(int)temp;
            }
            set
            {
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        27, // Pen Fill Style
                                                        (ulong)((PenFillStyle)value)) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        27, // Pen Fill Style
                                                        (ulong)((PenFillStyle)value));

                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }

        /// <summary>
        /// Default begin point style, attribute 13, with the same scope switch as the other
        /// properties.
        /// </summary>
        public EndPointStyle BeginPointStyle
        {
            get
            {
                long temp = 0;
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                         NotateId,
                                                         LayerId,
                                                         4102, // Line tool
                                                         13, // Begin Point Style
                                                         out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        13, // Begin Point Style
                                                        out temp);

                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
                // When disconnected, the fallback is (EndPointStyle)0, the same zero value a new
                // LineTool uses for its begin style.
                return (EndPointStyle)(int)temp;
            }
            set
            {
                if (Connected)
                {
                    // The enum's underlying number is sent unchanged through either the layer or
                    // the default call.
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        13, // Begin Point Style
                                                        (ulong)((EndPointStyle)value)) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        13, // Begin Point Style
                                                        (ulong)((EndPointStyle)value));

                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
        /// <summary>
        /// Default end point style, attribute 14; it shares the EndPointStyle enum with
        /// BeginPointStyle.
        /// </summary>
        public EndPointStyle EndPointStyle
        {
            get
            {
                long temp = 0;
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrGetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        14, // End Point Style
                                                        out temp) :
                                           WorkerImports.WrkrGetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        14, // End Point Style
                                                        out temp);
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    ErrorHandler.HandleNotateError(3100);
                }
                // The long is narrowed to int and cast to the enum without a range check.
                return (EndPointStyle)(int)temp;
            }
            set
            {
                if (Connected)
                {
                    int ret = LayerBased ? WorkerImports.WrkrSetToolAttributeLong(
                                                        NotateId,
                                                        LayerId,
                                                        4102, // Line tool
                                                        14, // End Point Style
                                                        (ulong)((EndPointStyle)value)) :
                                           WorkerImports.WrkrSetToolDefaultAttribute(
                                                        NotateId,
                                                        4102, // Line tool
                                                        14, // End Point Style
                                                        (ulong)((EndPointStyle)value));
                    
                    if (ret != Errors.NX_SUCCESS)
                    {
                        ErrorHandler.HandleNotateError(ret);
                    }
                }
                else
                {
                    // A disconnected end style set is reported and the value is dropped.
                    ErrorHandler.HandleNotateError(3100);
                }
            }
        }
    }
}
