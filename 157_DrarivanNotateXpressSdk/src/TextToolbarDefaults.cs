/*
 * Exposes the text annotation tool's attributes as typed properties, each reading or writing one
 * attribute through native calls in WorkerImports. Every accessor checks the inherited Connected
 * flag; the font setter is the one exception, rejecting null before that check. When Connected is
 * false, the accessor reports WindowNotConnected through ErrorHandler, and a getter falls back to
 * a fixed value. When connected, the inherited LayerBased flag chooses between per-layer calls,
 * which take NotateId and LayerId, and tool-default calls, which take only NotateId. Colors travel
 * as Win32/OLE integers, enums and widths as longs, and the font as a GDI handle that is deleted
 * after each use.
 */
using System;

namespace Drarivan.NotateXpressSdk;

/// <summary>
/// Provides properties through which you can both modify the defaults and
/// read the current value of most attributes pertaining to text.
/// </summary>
public class TextToolbarDefaults : BaseToolbarDefaults
{
    #region Constants

    /// <summary>
    /// Tool type passed to every attribute call in this class and to WrkrGetLayerFont and
    /// WrkrSetLayerFont, so all reads and writes address the text tool rather than another
    /// annotation type.
    /// </summary>
    private const int NXTYPE_TEXT = 4097;
    /// <summary>
    /// Attribute ids follow. Each is used by exactly one property below, in both its getter and its
    /// setter, and is passed to the native call unchanged, so editing a value changes which
    /// attribute that property touches.
    /// </summary>
    private const int IMITEM_PEN_COLOR_LONG = 1;
    private const int IMITEM_ANNO_TEXT_COLOR_LONG = 2;
    private const int IMITEM_ANNO_BACK_COLOR_LONG = 3;
    private const int IMITEM_PEN_WIDTH_LONG = 5;
    private const int IMITEM_HILITE_BACK = 8;
    private const int IMITEM_TEXT_STRING = 10;
    private const int IMITEM_BACK_STYLE_LONG = 16;
    private const int IMITEM_AUTO_SIZE_LONG = 20;
    private const int IMITEM_TEXT_LOCK = 37;
    private const int IMITEM_HATCH_STYLE_LONG = 38;
    private const int IMITEM_HATCH_COLOR_LONG = 39;
    private const int IMITEM_NOTE_TEXT_JUSTIFICATION = 41;
    /// <summary>
    /// IMITEM_TMS_TYPE goes only through the long calls, in WangType, and IMITEM_TMS_NOTE only
    /// through the bool calls, in TMSNote.
    /// </summary>
    private const int IMITEM_TMS_TYPE = 36719;
    private const int IMITEM_TMS_NOTE = 36864;

    #endregion Constants

    #region Public Properties

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of pen width of the text border.
    /// </summary>
    /// <returns>A value indicating the value of pen width of the pen used to outline text in pixels after decoding</returns>
    public int PenWidth
    {
        // Reads the width as a long through one of two native paths and narrows it to int.
        // Example: a stored width of 3 comes back as 3, while a long outside the int range would
        // wrap under an unchecked cast rather than throw.
        get
        {
            // Needs an initial value to compile, but both native calls assign it through out, and
            // the disconnected branch returns a literal 0 without reading it.
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                // LayerBased picks the scope: true reads the attribute of the layer named by
                // LayerId, false reads the tool default, which takes no layer argument. Every
                // property in this class repeats this split.
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_WIDTH_LONG,
                        out lValue);
                }
                else
                {
                    // The default-scope long getter is named WrkrGetToolDefaultAttribute, without
                    // a Long suffix, yet it fills the same long out value as the layer call.
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_WIDTH_LONG,
                        out lValue);
                }
                // Zero means success; any other status is handed to ErrorHandler. If the handler
                // returns instead of throwing, the cast below still runs on whatever the native
                // call left in lValue.
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (int)lValue;
            }

            // No native call is made when not connected. The WindowNotConnected code goes through
            // the same handler as a native status, and 0 is returned if the handler returns.
            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return 0;
        }
        // Writes use the same LayerBased split as the getter, with the int widened to ulong. In an
        // unchecked context a negative width such as -1 becomes 18446744073709551615 rather than
        // raising an error.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_WIDTH_LONG,
                        (ulong)value);
                }
                else
                {
                    // The default-scope setter also lacks the Long suffix but takes the same ulong
                    // value as the layer setter.
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_WIDTH_LONG,
                        (ulong)value);
                }
                // A nonzero status from either setter is reported; there is no value to return, so
                // the setter simply ends.
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the text.
    /// </summary>
    /// <returns>A value indicating the text</returns>
    public string Text
    {
        // The buffer starts as an empty string and is passed by ref, so the native call can
        // replace it with the stored text.
        get
        {
            var strBuffer = "";
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeString(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_STRING,
                        ref strBuffer);
                }
                else
                {
                    // The default-scope string getter takes no LayerId, matching the scope rule
                    // used by the numeric properties.
                    nStatus = WorkerImports.WrkrGetToolDefaultAttributeString(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_STRING,
                        ref strBuffer);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                // Returned even after a nonzero status if the handler returns, in which case it
                // holds whatever the call left in the buffer, possibly still empty.
                return strBuffer;
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
                // The disconnected fallback is an empty string, not null.
                return "";
            }
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    // The string is passed on exactly as given; this class checks neither null nor
                    // length before the native call.
                    nStatus = WorkerImports.WrkrSetToolAttributeString(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_STRING,
                        value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttributeString(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_STRING,
                        value);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current font used for text.
    /// </summary>
    /// <returns>A value representing the text font</returns>
    public System.Drawing.Font TextFont
    {
        // Fetches a GDI font handle and turns it into a managed Font. The handle comes from the
        // layer through WrkrGetLayerFont with the text tool type, or from the tool default through
        // WrkrGetDefaultTextFont.
        get
        {
            // Fallback for the disconnected path, built before the Connected check; when
            // connected, this object is not returned.
            System.Drawing.Font fntDefault = new System.Drawing.Font("Courier New", 12);
            if (Connected)
            {
                IntPtr hFont;
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetLayerFont(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        out hFont);
                }
                else
                {
                    // The default-scope font call takes only NotateId; unlike the attribute calls,
                    // it passes no tool type.
                    nStatus = WorkerImports.WrkrGetDefaultTextFont(
                        NotateId,
                        out hFont);
                }
                // If the handler returns after a nonzero status, the conversion below still runs
                // on the handle value that came back.
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                // Font.FromHfont builds a new System.Drawing.Font from the handle, so the handle
                // is no longer needed once this line completes.
                var returnValue = System.Drawing.Font.FromHfont(hFont);
                // Releases the GDI handle obtained from the native call. It must come after
                // FromHfont, because the handle has to be valid while the Font is built.
                WorkerImports.DeleteObject(hFont);
                return returnValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return fntDefault;
        }
        // Writes a font by converting it to a GDI handle and passing that handle to the native
        // setter for the chosen scope.
        set
        {
            // Null is rejected with ArgumentNullException before the Connected check. A null font
            // therefore throws even when no window is connected, and ToHfont is never called on
            // null.
            if (value is null)
                throw new ArgumentNullException(nameof(value), @"TextFont");

            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    // ToHfont creates a new GDI font handle that the caller must release, which is
                    // why each branch deletes it right after the native call returns.
                    var hFont = value.ToHfont();
                    nStatus = WorkerImports.WrkrSetLayerFont(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        hFont);
                    // DeleteObject runs before the status is examined, so the handle is released
                    // whether the call succeeded or failed.
                    WorkerImports.DeleteObject(hFont);
                }
                else
                {
                    var hFont = value.ToHfont();
                    nStatus = WorkerImports.WrkrSetDefaultTextFont(
                        NotateId,
                        hFont);
                    // Same release as in the layer branch. Creating and deleting the handle inside
                    // each branch keeps its lifetime to one native call.
                    WorkerImports.DeleteObject(hFont);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                // When not connected, nothing is converted, so no GDI handle is created on this
                // path.
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read whether the text background is highlighted.
    /// </summary>
    /// <returns>A value indicating if the text background is highlighted</returns>
    public bool HighlightBack
    {
        // Bool attributes have their own pair of native calls, WrkrGetToolAttributeBool and
        // WrkrGetToolDefaultAttributeBool, which fill a bool directly, so no cast is needed.
        get
        {
            var bValue = false;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HILITE_BACK,
                        out bValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HILITE_BACK,
                        out bValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return bValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // false is the disconnected fallback and matches the initial bValue.
            return false;
        }
        // Writes the flag through the bool setters, scoped by LayerBased as in the getter.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HILITE_BACK,
                        value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HILITE_BACK,
                        value);
                }

                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the TMSNote.
    /// </summary>
    /// <returns>A value indicating if the TMSNote is on</returns>
    public bool TMSNote
    {
        // Same bool read path as HighlightBack, but under the IMITEM_TMS_NOTE item id.
        get
        {
            var bValue = false;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_NOTE,
                        out bValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_NOTE,
                        out bValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return bValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return false;
        }
        // Stores the flag under IMITEM_TMS_NOTE; a nonzero status and a missing connection are
        // both reported through ErrorHandler.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_NOTE,
                        value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_NOTE,
                        value);
                }

                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the pen color.
    /// </summary>
    /// <returns>A value indicating the color of the pen used to draw the text border</returns>
    public System.Drawing.Color PenColor
    {
        // Colors are stored as long values and converted with ColorTranslator in both directions.
        get
        {
            long lValue = 0;
            // Black is preset so the disconnected path has a color to return; when connected, the
            // conversion below overwrites it.
            var colorValue = System.Drawing.Color.Black;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_COLOR_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_COLOR_LONG,
                        out lValue);
                }
                // FromOle turns the stored integer into a Color, and this happens before the
                // status check, so it always runs on whatever lValue holds. Example: a stored 255,
                // red in the low byte, gives a color with R=255, G=0, B=0.
                colorValue = System.Drawing.ColorTranslator.FromOle((int)lValue);
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return colorValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return colorValue;
        }
        // ToWin32 packs the color as 0x00BBGGRR and ignores alpha, then the int is widened to
        // ulong. Example: pure red gives 0x000000FF, sent as 255. Because the packed value never
        // exceeds 0x00FFFFFF, the ulong cast never sign-extends.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                else
                {
                    // Like the default long getter, this default setter is named without Long and
                    // takes the same ulong as the layer path.
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_PEN_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the text color.
    /// </summary>
    /// <returns>A value indicating the color of the text</returns>
    public System.Drawing.Color TextColor
    {
        // Identical to PenColor apart from the IMITEM_ANNO_TEXT_COLOR_LONG item id. The ToWin32
        // and FromOle round trip keeps only RGB, so a color read back is opaque whatever alpha was
        // set.
        get
        {
            long lValue = 0;
            var colorValue = System.Drawing.Color.Black;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_TEXT_COLOR_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_TEXT_COLOR_LONG,
                        out lValue);
                }
                // Converted before the status is examined, as in every color getter here.
                colorValue = System.Drawing.ColorTranslator.FromOle((int)lValue);
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return colorValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return colorValue;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_TEXT_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_TEXT_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the fill color.
    /// </summary>
    /// <returns>A value indicating the color of the fill</returns>
    public System.Drawing.Color BackColor
    {
        // Fill color, read and written exactly as PenColor but under IMITEM_ANNO_BACK_COLOR_LONG;
        // Black is again the disconnected fallback.
        get
        {
            long lValue = 0;
            var colorValue = System.Drawing.Color.Black;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_BACK_COLOR_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_BACK_COLOR_LONG,
                        out lValue);
                }
                colorValue = System.Drawing.ColorTranslator.FromOle((int)lValue);
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return colorValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return colorValue;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_BACK_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_ANNO_BACK_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the color to use to draw the hatch (diagonal
    /// lines). This attribute has no
    /// effect if <see name="HatchStyle"/> is set to HatchStyle.None or BackStyle.Transparent.
    /// </summary>
    /// <returns>A value indicating the color of the hatch lines</returns>
    public System.Drawing.Color HatchColor
    {
        // Same round trip as PenColor, under IMITEM_HATCH_COLOR_LONG. This class stores the value
        // whatever HatchStyle or BackStyle currently hold and does not consult them.
        get
        {
            long lValue = 0;
            var colorValue = System.Drawing.Color.Black;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_COLOR_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_COLOR_LONG,
                        out lValue);
                }
                colorValue = System.Drawing.ColorTranslator.FromOle((int)lValue);
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return colorValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return colorValue;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_COLOR_LONG,
                        (ulong) System.Drawing.ColorTranslator.ToWin32(value));
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the fill style of the object.
    /// </summary>
    /// <value>A value indicating the style of the fill color inside the object boundaries</value>
    /// <returns>A <see cref="BackStyle"/> member indicating the fill BackStyle developed</returns>
    public BackStyle BackStyle
    {
        // Enum attributes use the long calls and a plain cast with no range check, so a stored
        // number that matches no BackStyle member still comes back as that number cast to the
        // enum.
        get
        {
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_BACK_STYLE_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_BACK_STYLE_LONG,
                        out lValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (BackStyle)lValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // Transparent is returned when not connected.
            return BackStyle.Transparent;
        }
        // The enum is cast to ulong, so its underlying numeric value reaches the native call.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_BACK_STYLE_LONG,
                        (ulong)value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_BACK_STYLE_LONG,
                        (ulong)value);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current hatch style used for the object.
    /// </summary>
    /// <value>A member of the <see cref="HatchStyle"/> enumeration representing the hatch style that will be used for the object</value>
    /// <returns>A value indicating the hatch style used for the object</returns>
    public HatchStyle HatchStyle
    {
        // Same long read and unchecked enum cast as BackStyle, under IMITEM_HATCH_STYLE_LONG.
        get
        {
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_STYLE_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_STYLE_LONG,
                        out lValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (HatchStyle)lValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // None is returned when not connected.
            return HatchStyle.None;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_STYLE_LONG,
                        (ulong)value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_HATCH_STYLE_LONG,
                        (ulong)value);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current resizing method used for new text notes.
    /// </summary>
    /// <returns>A member of the <see cref="AutoSize"/> enumeration indicating the resizing method used for new text notes.</returns>
    public AutoSize AutoSize
    {
        // Same enum pattern under IMITEM_AUTO_SIZE_LONG.
        get
        {
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_AUTO_SIZE_LONG,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_AUTO_SIZE_LONG,
                        out lValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (AutoSize) lValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // AutoSize.None is the disconnected fallback.
            return AutoSize.None;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_AUTO_SIZE_LONG,
                        (ulong) value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_AUTO_SIZE_LONG,
                        (ulong) value);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current Justification used for text.
    /// </summary>
    /// <returns>A value indicating the Justification</returns>
    public TextJustification TextJustification
    {
        // Same enum pattern under IMITEM_NOTE_TEXT_JUSTIFICATION; the stored long is cast straight
        // to TextJustification.
        get
        {
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_NOTE_TEXT_JUSTIFICATION,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_NOTE_TEXT_JUSTIFICATION,
                        out lValue);
                }

                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (TextJustification)lValue;
            }
            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // Left is returned when not connected.
            return TextJustification.Left;
        }
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_NOTE_TEXT_JUSTIFICATION,
                        (ulong)value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_NOTE_TEXT_JUSTIFICATION,
                        (ulong)value);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the TMS type.
    /// </summary>
    /// <returns>A value indicating the type of TMS</returns>
    public WangType WangType
    {
        // Reads the IMITEM_TMS_TYPE attribute as a long and casts it to WangType without
        // validating the number.
        get
        {
            long lValue = 0;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_TYPE,
                        out lValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_TYPE,
                        out lValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return (WangType)lValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            // WangType.Text is the disconnected fallback.
            return WangType.Text;
        }
        // Written as the enum's numeric value through the long setters, like the other enum
        // properties.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeLong(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_TYPE,
                        (ulong)value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttribute(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TMS_TYPE,
                        (ulong)value);
                }

                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    /// <summary>
    /// Provides properties through which you can both modify the defaults and
    /// read the current value of the text lock.
    /// </summary>
    /// <returns>A value indicating if the text is locked</returns>
    public bool TextLocked
    {
        // Bool read through the same calls as HighlightBack, under IMITEM_TEXT_LOCK; false comes
        // back when not connected.
        get
        {
            var bValue = false;
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrGetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_LOCK,
                        out bValue);
                }
                else
                {
                    nStatus = WorkerImports.WrkrGetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_LOCK,
                        out bValue);
                }
                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
                return bValue;
            }

            ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            return false;
        }
        // Writes the lock flag for the layer or the tool default according to LayerBased. A
        // nonzero status goes to ErrorHandler, and when not connected no native call is made and
        // WindowNotConnected is reported instead.
        set
        {
            if (Connected)
            {
                int nStatus;
                if (LayerBased)
                {
                    nStatus = WorkerImports.WrkrSetToolAttributeBool(
                        NotateId,
                        LayerId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_LOCK,
                        value);
                }
                else
                {
                    nStatus = WorkerImports.WrkrSetToolDefaultAttributeBool(
                        NotateId,
                        NXTYPE_TEXT,
                        IMITEM_TEXT_LOCK,
                        value);
                }

                if (nStatus != 0)
                    ErrorHandler.HandleNotateError(nStatus);
            }
            else
            {
                ErrorHandler.HandleNotateError((int)DrarivanNotateSdkErrorCode.WindowNotConnected);
            }
        }
    }

    #endregion Public Properties
}
