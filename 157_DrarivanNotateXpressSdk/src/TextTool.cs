/*
 * TextTool keeps a local copy of every text-annotation setting and mirrors it into a native
 * element through WorkerImports calls. While NotateId is IntPtr.Zero, the properties only read and
 * write the local fields. Once it is nonzero, each getter refreshes its field from the native
 * element and each setter writes through, identified by LayerId and ElementId. SetSpecificElement
 * pushes every cached field to the native element in one pass, so values set while detached still
 * take effect. The Font field is owned under a flag so replaced fonts are disposed only when this
 * class created them, and any nonzero native result goes to ErrorHandler.HandleNotateError.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{


    /// <summary>Class representing a Notate Text Tool (Element).</summary>
    public class TextTool : Element, IDisposable
    {

        // attribute identifiers.
        private const int notateOleElementPenColor = 1;
        /// <summary>
        /// Each id, together with PenColor above, picks the attribute a native get or set call
        /// works on. SetSpecificElement and the matching property both use the same constant, so a
        /// change here affects both paths.
        /// </summary>
        private const int notateOleElementTextColor = 2;
        private const int notateOleElementBackColor = 3;
        private const int notateOleElementPenWidth = 5;
        private const int notateOleElementHighlightBack = 8;
        private const int notateOleElementText = 10;
        private const int notateOleElementBackStyle = 16;
        private const int notateOleElementAutoSize = 20;
        private const int notateOleElementTextOrientation = 28;
        private const int notateOleElementTextLocked = 37;
        private const int notateOleElementHatchStyle = 38;
        private const int notateOleElementHatchColor = 39;
        private const int notateOleElementTextJustify = 41;
        private const int notateOleElementWangType = 36719;
        private const int notateOleElementTmsNote = 36864;

        // data members.
        private long lclPenWidth;
        /// <summary>
        /// Starts as an empty string rather than null, so SetSpecificElement has a string to send
        /// even if Text was never set.
        /// </summary>
        private string lclText = "";
        private TextOrientation lclTextOrientation;
        private bool lclHighlightBack;
        private bool lclTextLocked;
        /// <summary>
        /// The Font(string, float) constructor measures the size in points, so the default is 15
        /// points. TextFont replaces this instance, and Dispose releases whichever instance is
        /// current.
        /// </summary>
        private Font lclLogFont = new Font("Times New Roman", 15);
        /// <summary>
        /// True when this class built lclLogFont, either here or in the TextFont getter, and so may
        /// dispose it when it is replaced. False after a caller hands in a font through the setter.
        /// </summary>
        private bool lclIsLogFontNotateCreated = true;
        private Color lclPenColor;
        private Color lclTextColor;
        private Color lclBackColor;
        private Color lclHatchColor;
        private BackStyle lclBackStyle = BackStyle.Opaque;
        private HatchStyle lclHatchStyle = HatchStyle.None;
        private AutoSize lclAutoSize;
        private TextJustification lclTextJustify = TextJustification.Left;
        private WangType lclWangType = WangType.TypedText;
        private bool lclTMSNote;

        /// <summary>Initializes a new TextTool object with default values.</summary>
        public TextTool()
            : base()
        {
            // These defaults are what SetSpecificElement sends if no colour setter runs first.
            // FromArgb with three ints takes red, green and blue and makes the colour fully
            // opaque.
            lclPenColor = Color.FromArgb(255, 16, 255);
            lclTextColor = Color.Black;
            lclBackColor = Color.White;
            lclHatchColor = Color.Black;
        }

        /// <summary>
        /// Copies every cached field into the element ElementId under the handle passed in, one
        /// attribute per native call. Unlike the property accessors, it uses the parameter rather
        /// than NotateId and passes no LayerId. A nonzero result from any call is handed to
        /// HandleNotateError before the next attribute is written.
        /// </summary>
        internal protected override void SetSpecificElement(IntPtr internalNotateId)
        {
            // The long pen width is widened to ulong for the native setter. A width that was never
            // set goes out as 0.
            int lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementPenWidth, (ulong)lclPenWidth);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementTextOrientation, (ulong)lclTextOrientation);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            // The cached string is sent as is. When attached, it is the last value read or written
            // through Text.
            lReturn = WorkerImports.WrkrPrgSetElementAttributeString(internalNotateId, ElementId, notateOleElementText, lclText);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            // ToHfont creates a GDI font handle that this method owns. It is released by
            // DeleteObject below once WrkrElementSetFont has returned, whatever the result.
            IntPtr hfont = lclLogFont.ToHfont();
            lReturn = WorkerImports.WrkrElementSetFont(internalNotateId, ElementId, hfont);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            WorkerImports.DeleteObject(hfont);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, notateOleElementHighlightBack, lclHighlightBack);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, notateOleElementTmsNote, lclTMSNote);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, notateOleElementTextLocked, lclTextLocked);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            // ToWin32 packs the colour as 0x00BBGGRR and drops alpha. For example, the default pen
            // colour (255, 16, 255) becomes 0x00FF10FF. Casting through uint lets it widen to
            // ulong with zero high bits.
            uint pencolor = (uint)ColorTranslator.ToWin32(lclPenColor);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementPenColor, (ulong)pencolor);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            uint textcolor = (uint)ColorTranslator.ToWin32(lclTextColor);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementTextColor, (ulong)textcolor);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            uint backcolor = (uint)ColorTranslator.ToWin32(lclBackColor);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementBackColor, (ulong)backcolor);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            uint hatchcolor = (uint)ColorTranslator.ToWin32(lclHatchColor);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementHatchColor, (ulong)hatchcolor);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            // Enum fields are sent as their underlying numbers. The native side sees only the
            // integer, so renumbering an enum changes what is stored.
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementBackStyle, (ulong)lclBackStyle);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementHatchStyle, (ulong)lclHatchStyle);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementAutoSize, (ulong)lclAutoSize);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementTextJustify, (ulong)lclTextJustify);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
            lReturn = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, notateOleElementWangType, (ulong)lclWangType);
            if (lReturn != 0)
                ErrorHandler.HandleNotateError(lReturn);
        }

        #region Public Properties

        /// <summary>Gets or sets the pen width of the TextTool.</summary>
        public int PenWidth
        {
            // When attached, the out argument writes the native value straight into lclPenWidth,
            // so the cache stays current. When detached, the cached width is returned. The long is
            // cast to int on return.
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementPenWidth, out lclPenWidth);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return (int)lclPenWidth;
            }
            set
            {
                // The cache is updated before the attachment check, so a width set while detached
                // is later sent by SetSpecificElement.
                lclPenWidth = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementPenWidth, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the text orientation of the tool.</summary>
        public TextOrientation TextOrientation
        {
            get
            {
                // lValue starts from the cache so the detached path returns the cached value
                // unchanged. When attached, the out argument overwrites it with the native value.
                long lValue = (long)lclTextOrientation;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextOrientation, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                // C# does not range-check enum casts. An unknown native number becomes an
                // undefined TextOrientation value rather than raising an exception.
                lclTextOrientation = (TextOrientation)(int)lValue;
                return lclTextOrientation;
            }
            set
            {
                lclTextOrientation = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextOrientation, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the text to be drawn for the TextTool.</summary>
        public String Text
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // The out argument replaces lclText with the native string, so a read while
                    // attached also refreshes what SetSpecificElement would later send.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeString(NotateId, LayerId, ElementId, notateOleElementText, out lclText);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclText;
            }
            set
            {
                lclText = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeString(NotateId, LayerId, ElementId, notateOleElementText, value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the text font for the TextTool.</summary>
        public Font TextFont
        {
            // When attached, builds a new managed Font from the native font handle and makes it
            // the cache. It then disposes the previous cached font if this class owned it. A Font
            // returned by an earlier get while attached is therefore disposed by the next get.
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // The current unit is saved first because lclLogFont is replaced below. The
                    // new font's unit is compared against this value.
                    GraphicsUnit unit = lclLogFont.Unit;
                    Font OrigFont = null;
                    IntPtr hfont;
                    int lReturn = WorkerImports.WrkrPrgGetItemFont(NotateId, LayerId, ElementId, out hfont);
                    // FromHfont makes a separate managed Font. The native handle stays separately
                    // owned and is deleted below.
                    Font tempFont = System.Drawing.Font.FromHfont(hfont);

                    if (lclIsLogFontNotateCreated)
                        OrigFont = lclLogFont;

                    // If the units match, the new font is kept as is. Otherwise it is rebuilt in
                    // points from SizeInPoints and the temporary is disposed. For example, a
                    // cached font in pixels and a native font in another unit yields a point-based
                    // font, and the next get then compares against Point.
                    if (tempFont.Unit == unit)
                        lclLogFont = tempFont;
                    else
                    {
                        lclLogFont = new Font(tempFont.Name, tempFont.SizeInPoints, tempFont.Style, GraphicsUnit.Point, tempFont.GdiCharSet, tempFont.GdiVerticalFont);
                        tempFont.Dispose();
                    }
                    // Whichever branch ran, the cached font was created here, so this class owns
                    // it from now on.
                    lclIsLogFontNotateCreated = true;
                    WorkerImports.DeleteObject(hfont);

                    // The old owned font is disposed only after the replacement is in place, so
                    // lclLogFont never points at a disposed font that was just cached.
                    if (OrigFont != null)
                        OrigFont.Dispose();

                    // The result of WrkrPrgGetItemFont is checked only after the handle and fonts
                    // have been dealt with.
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclLogFont;
            }
            set
            {
                Font OldFont = null;
                // A null font is rejected before any state changes, so the cache and ownership
                // flag stay as they were.
                if (value == null)
                    throw new System.ArgumentNullException("value", "TextFont");

                // Only a font this class created is disposed. A font the caller supplied earlier
                // is left for the caller.
                if (lclIsLogFontNotateCreated)
                    OldFont = lclLogFont;

                lclLogFont = value;
                // The new font belongs to the caller, so a later set or get will not dispose it
                // when replacing it.
                lclIsLogFontNotateCreated = false;

                if (OldFont != null)
                    OldFont.Dispose();

                if (NotateId != IntPtr.Zero)
                {
                    // A fresh GDI handle is made for the native call and deleted immediately
                    // afterwards, before the error check.
                    IntPtr hfont = lclLogFont.ToHfont();
                    int lReturn = WorkerImports.WrkrPrgSetItemFont(NotateId, LayerId, ElementId, hfont);
                    WorkerImports.DeleteObject(hfont);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets whether the text will be drawn with a highlight.</summary>
        public bool HighlightBack
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // Same pattern as the other properties: when attached, the out argument
                    // refreshes the cached flag; when detached, the cached value is returned.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementHighlightBack, out lclHighlightBack);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclHighlightBack;
            }
            set
            {
                lclHighlightBack = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementHighlightBack, value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets whether the text is to be drawn as a TMS Note.</summary>
        public bool TMSNote
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementTmsNote, out lclTMSNote);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclTMSNote;
            }
            set
            {
                // The cache is written first, so a value set while detached is sent by
                // SetSpecificElement later.
                lclTMSNote = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementTmsNote, value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets whether the tool shows the editor or not.</summary>
        public bool TextLocked
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementTextLocked, out lclTextLocked);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclTextLocked;
            }
            set
            {
                lclTextLocked = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, notateOleElementTextLocked, value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the pen color for the TextTool.</summary>
        public Color PenColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // The native value is a COLORREF in the low 32 bits. FromOle turns it back
                    // into an opaque Color, so alpha does not survive a round trip. For example, a
                    // pen set to FromArgb(128, 255, 0, 0) reads back as opaque red.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementPenColor, out long uiPenColorOle);
                    // The cache is overwritten from the out value before the result code is
                    // checked.
                    lclPenColor = ColorTranslator.FromOle((int)uiPenColorOle);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclPenColor;
            }
            set
            {
                lclPenColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    // The setter converts with ToWin32, while the getter converts back with
                    // FromOle.
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementPenColor, (int)ColorTranslator.ToWin32(lclPenColor));
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the text color for the TextTool.</summary>
        public Color TextColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // Same COLORREF read-back as PenColor, so alpha set on TextColor is lost once
                    // the value is read back while attached.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextColor, out long uiPenColorOle);
                    lclTextColor = ColorTranslator.FromOle((int)uiPenColorOle);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclTextColor;
            }
            set
            {
                lclTextColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextColor, (int)ColorTranslator.ToWin32(lclTextColor));
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the background color for the TextTool.</summary>
        public Color BackColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // Same COLORREF conversion as PenColor. A read while attached returns an
                    // opaque colour.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementBackColor, out long uiPenColorOle);
                    lclBackColor = ColorTranslator.FromOle((int)uiPenColorOle);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclBackColor;
            }
            set
            {
                lclBackColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementBackColor, (int)ColorTranslator.ToWin32(lclBackColor));
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the Hatch color for the TextTool.</summary>
        public Color HatchColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    // Same COLORREF conversion as PenColor, applied to the hatch colour attribute.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementHatchColor, out long uiPenColorOle);
                    lclHatchColor = ColorTranslator.FromOle((int)uiPenColorOle);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                return lclHatchColor;
            }
            set
            {
                lclHatchColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementHatchColor, (int)ColorTranslator.ToWin32(lclHatchColor));
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the background style for the TextTool.</summary>
        public BackStyle BackStyle
        {
            get
            {
                // The cache seeds lValue so a detached read returns the cached style. When
                // attached, the out argument overwrites it.
                long lValue = (long)lclBackStyle;
                if (NotateId != IntPtr.Zero)
                {
                    lValue = (long)lclBackStyle;
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementBackStyle, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                // The cast does not validate the number, so an unknown native style becomes an
                // undefined BackStyle value.
                lclBackStyle = (BackStyle)(int)lValue;
                return lclBackStyle;
            }
            set
            {
                lclBackStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementBackStyle, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the hatch style for the TextTool.</summary>
        public HatchStyle HatchStyle
        {
            get
            {
                long lValue = (long)lclHatchStyle;
                if (NotateId != IntPtr.Zero)
                {
                    lValue = (long)lclHatchStyle;
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementHatchStyle, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                // As with BackStyle, an out-of-range native number becomes an undefined HatchStyle
                // rather than an error.
                lclHatchStyle = (HatchStyle)(int)lValue;
                return lclHatchStyle;
            }
            set
            {
                lclHatchStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementHatchStyle, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the automatic sizing for the tool.</summary>
        public AutoSize AutoSize
        {
            get
            {
                long lValue = (long)lclAutoSize;
                if (NotateId != IntPtr.Zero)
                {
                    lValue = (long)lclAutoSize;
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementAutoSize, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                // The cached value is refreshed on every read, so SetSpecificElement later resends
                // what the native element last reported.
                lclAutoSize = (AutoSize)(int)lValue;
                return lclAutoSize;
            }
            set
            {
                lclAutoSize = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementAutoSize, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the justification for the text.</summary>
        public TextJustification TextJustification
        {
            get
            {
                long lValue = (long)lclTextJustify;
                if (NotateId != IntPtr.Zero)
                {
                    lValue = (long)lclTextJustify;
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextJustify, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                // An unknown native number is kept as an undefined TextJustification value rather
                // than rejected.
                lclTextJustify = (TextJustification)(int)lValue;
                return lclTextJustify;
            }
            set
            {
                lclTextJustify = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementTextJustify, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }

        /// <summary>Gets or sets the Wang type for the TextTool.</summary>
        public WangType WangType
        {
            get
            {
                long lValue = (long)lclWangType;
                if (NotateId != IntPtr.Zero)
                {
                    lValue = (long)lclWangType;
                    // The native id for this attribute is much larger than the others, but it is
                    // read and written the same way through the long attribute calls.
                    int lReturn = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementWangType, out lValue);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
                lclWangType = (WangType)(int)lValue;
                return lclWangType;
            }
            set
            {
                lclWangType = value;
                if (NotateId != IntPtr.Zero)
                {
                    int lReturn = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, notateOleElementWangType, (int)value);
                    if (lReturn != 0)
                        ErrorHandler.HandleNotateError(lReturn);
                }
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>Part of the dispose procedure.</summary>
        /// <param name="disposing">If true, dispose of objects.  If false, close only.</param>
        protected virtual void Dispose(bool disposing)
        {
            // With false, nothing is released, and the managed font is left alone.
            if (!disposing)
                return;
            // Releases the current cached font whichever way it was obtained, including a font
            // passed in through the TextFont setter.
            lclLogFont.Dispose();
        }

        /// <summary>Public dispose method for the TextTool.</summary>
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize tells the runtime not to run a finalizer for this object after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
