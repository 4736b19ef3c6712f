/*
 * Wraps one protractor annotation element that lives in a native worker library, and keeps a local
 * copy of its settings in private fields. When NotateId is non-zero, each property getter reads
 * its value from the worker by a numeric attribute id and refreshes the field. Each setter stores
 * the value in its field and then writes it to the worker when attached. While NotateId is zero
 * the fields are the only store, and SetSpecificElement later copies them, with the stored points,
 * onto the element named by ElementId in one pass. Dispose releases the cached Font.
 */
using System;
using System.Drawing;


namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// The attribute id each property uses must match the id that SetSpecificElement writes for the
    /// same field. For example, 5 is pen width and 2115 is gauge length in both places. Changing
    /// one side without the other would make an attached element disagree with its pre-attach
    /// settings.
    /// </summary>
    public class ProtractorTool : Element, IDisposable
    {
        /// <summary>
        /// Only the ProtractorAngle getter ever fills this field, from the worker. No setter
        /// exists, so while detached it stays 0 or keeps the last angle that was read.
        /// </summary>
        private float lclProtractorAngle;
        /// <summary>
        /// The numeric settings are held as long because the getters pass these fields directly as
        /// the out argument of WrkrGetObjectAttributeLong. A worker read therefore overwrites the
        /// cache in place.
        /// </summary>
        private long lclPenWidth = 2;
        private long lclGaugeLength = 30;
        private long lclPrecision = 2;
        /// <summary>
        /// This flag is false by default, while ShowAngle and ShowGauge start true. All three are
        /// sent to the worker as booleans under ids 2112, 2120 and 2117.
        /// </summary>
        private bool lclShowAbbreviation;
        private bool lclShowAngle = true;
        private bool lclShowGauge = true;
        /// <summary>
        /// This instance owns the font and frees it in Dispose(bool). The TextFont setter and
        /// getter replace this reference, so Dispose frees whichever Font is held at that moment,
        /// including one a caller passed in.
        /// </summary>
        private Font lclLogFont = new Font("Times New Roman", 15);
        private Color lclPenColor;
        private Color lclTextColor;
        /// <summary>
        /// The three colors get their defaults in the constructor rather than here.
        /// </summary>
        private Color lclBackColor ;
        private BackStyle lclBackStyle = Drarivan.NotateXpressSdk.BackStyle.Transparent;
        private PenStyle lclPenStyle = Drarivan.NotateXpressSdk.PenStyle.Solid;
        private PenFillStyle lclPenFillStyle = Drarivan.NotateXpressSdk.PenFillStyle.Opaque;
        /// <summary>
        /// The begin and end point styles have no initializer, so they start at the EndPointStyle
        /// value that equals zero.
        /// </summary>
        private EndPointStyle lclBeginPointStyle;
        private EndPointStyle lclEndPointStyle;
        private AngleUnit lclAngleUnit = Drarivan.NotateXpressSdk.AngleUnit.Degrees;
        /// <summary>
        /// Starting with an empty array, rather than null, lets the point loops in
        /// SetSpecificElement and SetPoints run zero times. It also makes GetPoints return an empty
        /// array for a detached element.
        /// </summary>
        private Point[] lclPoints = new Point[0];
        /// <summary>
        /// This add new protractor element to NotateXpressCollection 
        /// </summary>
        public ProtractorTool()
        {
            // These are only cached here. They reach the worker through ColorTranslator.ToWin32 in
            // SetSpecificElement, where Color.Blue (R 0, G 0, B 255) becomes 255 << 16 = 16711680.
            lclPenColor = Color.Blue;
            lclTextColor = Color.Black;
            lclBackColor = Color.White;
        }
        /// <summary>
        /// Pushes every cached setting except the read-only angle to the element identified by
        /// internalNotateId and ElementId. It sends pen width, gauge, precision, the three flags,
        /// the font, the colors and styles, and the angle unit, then appends the points. Each call
        /// is checked on its own, and a non-zero result goes to ErrorHandler before the next
        /// attribute is written. It takes the worker handle as a parameter instead of reading
        /// NotateId, so it can run before this element's own NotateId is set.
        /// </summary>
        protected internal override void SetSpecificElement(IntPtr internalNotateId)
        {
            int errorCode;
            // Numeric values are widened to ulong for the Long setter. The long fields hold
            // non-negative defaults, so a value such as 2 arrives unchanged.
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 5, (ulong)lclPenWidth);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 2115, (ulong)lclGaugeLength);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }

            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 2116, (ulong)lclPrecision);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }

            // Booleans use the Bool variant of the attribute call, under the same ids that
            // ShowAbbreviation, ShowAngle and ShowGauge use when attached.
            errorCode = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId,
                ElementId, 2112, lclShowAbbreviation);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }

            errorCode = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId,
                ElementId, 2120, lclShowAngle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }

            errorCode = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId,
                ElementId, 2117, lclShowGauge);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }


            // ToHfont creates a new GDI font handle from the cached Font, and the worker receives
            // that handle.
            IntPtr hfont = lclLogFont.ToHfont();
            errorCode = WorkerImports.WrkrElementSetFont(internalNotateId,
                ElementId, hfont);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            // Releases the GDI handle made above. Each call to this method therefore creates and
            // frees its own handle instead of keeping one open.
            WorkerImports.DeleteObject(hfont);
            // Colors go to the worker as Win32 COLORREF values, with red in the low byte and blue
            // in the third byte. The matching getters turn them back with ColorTranslator.FromOle.
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 1, (ulong)ColorTranslator.ToWin32(lclPenColor));
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 2, (ulong)ColorTranslator.ToWin32(lclTextColor));
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 3, (ulong)ColorTranslator.ToWin32(lclBackColor));
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            // Enum settings are sent as their underlying integer values, so the worker ids 16, 13,
            // 14, 26, 27 and 2113 carry enum numbers and not names.
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 16, (ulong)lclBackStyle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 13, (ulong)lclBeginPointStyle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 14, (ulong)lclEndPointStyle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 26, (ulong)lclPenStyle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
            ElementId, 27, (ulong)lclPenFillStyle);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            errorCode = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,
                ElementId, 2113, (ulong)lclAngleUnit);
            if (errorCode != 0)
            {
                ErrorHandler.HandleNotateError(errorCode);
            }
            // Points are appended in array order with WrkrElementAddPoint. An empty lclPoints adds
            // none and leaves the element's points as the worker created them.
            for (int i = 0; i < lclPoints.Length; i++)
            {
                errorCode = WorkerImports.WrkrElementAddPoint(internalNotateId,
                    ElementId, lclPoints[i].X, lclPoints[i].Y);
                if (errorCode != 0)
                {
                    ErrorHandler.HandleNotateError(errorCode);
                }
            }
        }
        /// <summary>
        /// Sets the abbreviation for the angle unit	
        /// </summary>
        /// <param name="AngleUnit">Type of Angle Unit</param>
        /// <param name="abbreviation">Abbreviation for the Angle Unit</param>
        public void SetAbbreviation(AngleUnit AngleUnit, string abbreviation)
        {
            // Abbreviations are stored as default string attributes on the whole NotateId
            // instance. No ElementId or LayerId is passed, so the change is not limited to this
            // element. The method needs an attached instance, because there is no field to cache
            // the string.
            if (NotateId != IntPtr.Zero)
            {
                int errorCode;
                // The attribute id is offset by the enum value. For example, an AngleUnit whose
                // value is 2064 maps to 2081 + 2064 - 2063 = 2082, so consecutive enum values give
                // consecutive ids.
                errorCode = WorkerImports.WrkrSetDefaultAttributeString(NotateId, 
					2081 + (int)AngleUnit - 2063, abbreviation);
                if (errorCode != 0)
                {
                    ErrorHandler.HandleNotateError(errorCode);
                }
            }
            else
            {
                // When detached, nothing is stored, and error code 3100 is passed to the handler
                // instead.
                ErrorHandler.HandleNotateError(3100);
            }
        }
        /// <summary>
        /// Gets the abbreviation for the angle unit	
        /// </summary>
        /// <param name="AngleUnit">Type of Angle Unit</param>
        /// <returns>Abbreviation for the Angle Unit</returns>
        public string GetAbbreviation(AngleUnit AngleUnit)
        {
            // The empty string is what is returned when detached, or when the worker call does not
            // fill the ref argument.
            string abbreviation = "";
            if (NotateId != IntPtr.Zero)
            {
                int errorCode;
                // Uses the same id arithmetic as SetAbbreviation, so a value set for one AngleUnit
                // is read back by passing the same AngleUnit here.
                errorCode = WorkerImports.WrkrGetDefaultAttributeString(
                    NotateId, 2081 + (int)AngleUnit - 2063, ref abbreviation);
                if (errorCode != 0)
                {
                    ErrorHandler.HandleNotateError(errorCode);
                }
            }
            else
            {
                ErrorHandler.HandleNotateError(3100);
            }
            return abbreviation;
        }
        /// <summary>
        /// Gets or sets the width of the pen to display the lines of the protractor.
        /// This member applies to a NotateXpressProtractor recognized by its enumerator.
        /// The PenWidth property defines the thickness of the lines in the protractor.
        /// The default value is Long2 (2 Pixels). To define thickness units in Pixels, 
		/// call the Units property with the value svPixels (the default)
        /// </summary>
        public int PenWidth
        {
            get
            {
                // When attached, the worker value wins over the cache and is written straight into
                // lclPenWidth through the out argument. When detached, the last value set, or the
                // default of 2, is returned.
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 5, out lclPenWidth);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                // The stored long is narrowed to int. Values written through the setter come from
                // an int, so they round-trip unchanged.
                return (int)lclPenWidth;
            }
            set
            {
                // The cache is updated before the attach check. A value set while detached
                // therefore survives until SetSpecificElement sends it, and the same value is also
                // kept when attached.
                lclPenWidth = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // The attached write uses the int form, not the ulong form that
                    // SetSpecificElement uses, but it targets the same attribute id 5.
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 5, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the length of the gauge section which is a half circle in the protractor tool. 
		/// The length of the gauge section is measured in Pixels by default.
        /// </summary>
        public int GaugeLength
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // Gauge length uses attribute id 2115 here and in SetSpecificElement. The
                    // default cached value is 30.
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2115, out lclGaugeLength);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return (int)lclGaugeLength;
            }
            set
            {
                lclGaugeLength = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2115, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the number of decimal places of precision to use 
		/// when showing the angle value and the protractor tool gauge.
        /// </summary>
        public int Precision
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // Precision uses attribute id 2116, with a default of 2. Only the value is
                    // stored; nothing here limits its range.
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2116, out lclPrecision);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return (int)lclPrecision;
            }
            set
            {
                lclPrecision = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2116, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the attribute to show or hide the angle abbreviation
        /// with the protractor angle displayed in the caption.
        /// </summary>
        public bool ShowAbbreviation
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // The out argument writes the worker's flag directly into lclShowAbbreviation,
                    // which keeps the cache in step with the attached element.
                    errorCode = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2112, out lclShowAbbreviation);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclShowAbbreviation;
            }
            set
            {
                lclShowAbbreviation = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2112, value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the attribute to show or hide the protractor angle
        /// in the protractor tool title bar.
        /// </summary>
        public bool ShowAngle
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // ShowAngle reads id 2120, the same id that SetSpecificElement writes from
                    // lclShowAngle.
                    errorCode = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2120, out lclShowAngle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclShowAngle;
            }
            set
            {
                lclShowAngle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2120, value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the attribute to show or hide the gauge section
        /// within the protractor tool.
        /// </summary>
        public bool ShowGauge
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // ShowGauge reads id 2117, which matches the write in SetSpecificElement.
                    errorCode = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2117, out lclShowGauge);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclShowGauge;
            }
            set
            {
                lclShowGauge = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
                        LayerId,
                        ElementId, 2117, value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the style of text within the element 
		/// and is used in drawing or changing text in elements.
        /// </summary>
        public Font TextFont
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    IntPtr hwnd;
                    // The worker returns a GDI font handle for this element through the out
                    // argument.
                    errorCode = WorkerImports.WrkrPrgGetItemFont(NotateId,
                        LayerId, ElementId, out hwnd);
                    // Font.FromHfont builds a new managed Font from that handle and replaces the
                    // cached one. The Font does not depend on the handle once it is built, which
                    // is why the handle can be deleted on the next line.
                    lclLogFont = Font.FromHfont(hwnd);
                    WorkerImports.DeleteObject(hwnd);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclLogFont;
            }
            set
            {
                // A null font is rejected before it is cached. Otherwise later calls such as
                // ToHfont here, in SetSpecificElement, or Dispose would have no Font to work on.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value", "TextFont");
                }
                lclLogFont = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // A fresh GDI handle is made for this call and deleted right after the worker
                    // call returns, whatever the result.
                    IntPtr hfont = lclLogFont.ToHfont();
                    errorCode = WorkerImports.WrkrPrgSetItemFont(NotateId,
                        LayerId, ElementId, hfont);
                    WorkerImports.DeleteObject(hfont);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Pen color of the protractor element.
        /// Defined by the RGB(13) (or System.Drawing.Color) property.
        /// Zero represents black and 16777215 represents white.
        /// </summary>
        public Color PenColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    long penColor;
                    // The color is read into a local long and not into the Color field, because
                    // the worker stores a number, not a Color.
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 1, out penColor);
                    // The numeric value is narrowed to int and turned into a Color by FromOle. For
                    // example, 16711680 gives R 0, G 0, B 255, which is blue.
                    lclPenColor = ColorTranslator.FromOle((int)penColor);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclPenColor;
            }
            set
            {
                lclPenColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    // Writes the same Win32 encoding that SetSpecificElement uses for id 1, but
                    // passed as an int.
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 1, ColorTranslator.ToWin32(lclPenColor));
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Text color of the protractor element.
        /// Defined by the RGB(13) (or System.Drawing.Color) property.
        /// Zero represents black and 16777215 represents white.
        /// </summary>
        public Color TextColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    long textColor;
                    // Text color uses attribute id 2 and is converted the same way as the pen
                    // color.
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2, out textColor);
                    lclTextColor = ColorTranslator.FromOle((int)textColor);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclTextColor;
            }
            set
            {
                lclTextColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2, ColorTranslator.ToWin32(lclTextColor));
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Back color of the protractor element.
        /// Defined by the RGB(13) (or System.Drawing.Color) property.
        /// Zero represents black and 16777215 represents white.
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    long backColor;
                    // Back color uses attribute id 3. The white default is sent as 16777215 by
                    // ToWin32.
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 3, out backColor);
                    lclBackColor = ColorTranslator.FromOle((int)backColor);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclBackColor;
            }
            set
            {
                lclBackColor = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 3, ColorTranslator.ToWin32(lclBackColor));
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Back Style of the protractor element to be Opaque or
        /// Transparent
        /// </summary>
        public BackStyle BackStyle
        {
            get
            {
                // The local starts from the cache, so a detached element returns its cached style.
                // When attached, the out argument replaces the local with the worker's value.
                long backStyle = (int)lclBackStyle;
                if (NotateId != IntPtr.Zero)
                {
                    backStyle = (int)lclBackStyle;
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 16, out backStyle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                // The cast and cache update run on both paths. Detached, this just writes the
                // cached value back; attached, it stores the worker's value.
                lclBackStyle = (BackStyle)(int)backStyle;
                return lclBackStyle;
            }
            set
            {
                lclBackStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 16, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the style of line beginning point to be set. 
		/// The set style can be of any one of the following: None,
        /// FilledArrow, FilledCircle, FilledSquare, Arrow, HollowCircle, 
		/// HollowSquare, or Cross.
        /// </summary>
        public NotateXpressSdk.EndPointStyle BeginPointStyle
        {
            get
            {
                // Unlike BackStyle, the cache here is refreshed only inside the attached branch. A
                // detached read returns lclBeginPointStyle untouched.
                long beginPointStyle = (int)lclBeginPointStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 13, out beginPointStyle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    lclBeginPointStyle = (NotateXpressSdk.EndPointStyle)(int)beginPointStyle;
                }
                return lclBeginPointStyle;
            }
            set
            {
                lclBeginPointStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 13, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the style of line ending point to be set. 
		/// The set style can be of any one of the following: None,
        /// FilledArrow, FilledCircle, FilledSquare, Arrow, HollowCircle, 
		/// HollowSquare, or Cross.
        /// </summary>
        public NotateXpressSdk.EndPointStyle EndPointStyle
        {
            get
            {
                // End point style follows the same pattern under attribute id 14. The worker
                // number is cast to the enum without checking that it names a defined member.
                long endPointStyle = (int)lclEndPointStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 14, out endPointStyle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    lclEndPointStyle = (NotateXpressSdk.EndPointStyle)(int)endPointStyle;
                }
                return lclEndPointStyle;
            }
            set
            {
                lclEndPointStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 14, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Line Style for lines to be drawn. 
		/// This member applies to a NotateXpressProtractor recognized by its enumerator.
        /// The PolyLinePenStyle property defines the line style to be drawn.
        /// If the Pen Width is 1, then this property has no effect because the 
        /// Pen Width needs to be greater than 1 to display a Dashed Line.
        /// </summary>
        public PenStyle PenStyle
        {
            get
            {
                // Pen style is read from attribute id 26, and the default cached value is Solid.
                long penStyle = (int)lclPenStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 26, out penStyle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    lclPenStyle = (PenStyle)(int)penStyle;
                }
                return lclPenStyle;
            }
            set
            {
                lclPenStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 26, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Pen Fill Style of the Protractor which fills  
        /// of the gauge section. 
		/// This member applies to a NotateXpressProtractor recognized by its enumerator.
        /// The PolyLinePenStyle property defines the pen fill style for the 
        /// specified drawing operation.
        /// The default value is PenFillStyle.Opaque. Use PenFillStyle.Transparent 
        /// to fill the gauge with the back color
        /// </summary>
        public PenFillStyle PenFillStyle
        {
            get
            {
                // Pen fill style is read from attribute id 27, and the default cached value is
                // Opaque.
                long penFillStyle = (int)lclPenFillStyle;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 27, out penFillStyle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    lclPenFillStyle = (PenFillStyle)(int)penFillStyle;
                }
                return lclPenFillStyle;
            }
            set
            {
                lclPenFillStyle = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 27, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the angle unit for the protractor element. 
        /// </summary>
        public AngleUnit AngleUnit
        {
            get
            {
                // Angle unit uses attribute id 2113. Its integer value is also the one that
                // SetAbbreviation and GetAbbreviation turn into their string attribute id.
                long angleUnit = (int)lclAngleUnit;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2113, out angleUnit);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    lclAngleUnit = (AngleUnit)(int)angleUnit;
                }
                return lclAngleUnit;
            }
            set
            {
                lclAngleUnit = value;
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrSetObjectAttributeLong(NotateId,
                        LayerId,
                        ElementId, 2113, (int)value);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the angle of the protractor tool which is calculated based 
        /// on its current location. This method applies only to a
        /// NotateXpressProtractor recognized by its enumerator.
        /// </summary>
        public float ProtractorAngle
        {
            get
            {
                // The angle is computed by the worker from the element's current points. When
                // detached, no call is made and the cached field is returned.
                if (NotateId != IntPtr.Zero)
                {
                    int errorCode;
                    errorCode = WorkerImports.WrkrPrgGetProtractorAngle(NotateId,
                        LayerId, ElementId, out lclProtractorAngle);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
                return lclProtractorAngle;
            }
        }
        /// <summary>
        /// Retreives the protractor points .
        /// </summary>
        public Point[] GetPoints()
        {
            // When attached, the points are always rebuilt from the worker and replace lclPoints.
            // When detached, the cached array is returned as it is.
            if (NotateId != IntPtr.Zero)
            {
                // Point(0) packs x in the low word and y in the high word of 0, giving (0, 0). It
                // is a struct, so each SetValue below stores a copy, and reusing pt does not alias
                // the entries.
                Point pt = new Point(0);
                int errorCode;
                long count;
                // Attribute 12 gives the number of points. A count of 0 yields an empty array and
                // skips the loop.
                errorCode = WorkerImports.WrkrGetObjectAttributeLong
                    (NotateId, LayerId, ElementId, 12, out count);
                if (errorCode != 0)
                {
                    ErrorHandler.HandleNotateError(errorCode);
                }
                // C# accepts a long array length here. Indexes 0 to count - 1 are filled by
                // WrkrPrgGetItemPoint in order.
                Point[] ptpoints = new Point[count];
                for (int i = 0; i < count; i++)
                {
                    int x, y;
                    errorCode = WorkerImports.WrkrPrgGetItemPoint(NotateId,
                        LayerId, ElementId, i, out x, out y);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                    pt.X = x;
                    pt.Y = y;
                    ptpoints.SetValue(pt, i);
                }
                // The cache now holds the worker's points, so a later SetSpecificElement would
                // append this same list.
                lclPoints = ptpoints;
            }
            return lclPoints;
        }
        /// <summary>
        /// Sets the points for the protractor tool based on the array of vertices.
        /// </summary>
        /// <param name="points">Points defining the protractor tool.</param>
        public void SetPoints(Point[] points)
        {
            // The caller's array is kept by reference, not copied. Changing its elements
            // afterwards changes what SetSpecificElement or a detached GetPoints will use.
            lclPoints = points;
            if (NotateId != IntPtr.Zero)
            {
                for (int i = 0; i < lclPoints.Length; i++)
                {
                    int errorCode;
                    // When attached, points are written by index into positions 0 to Length - 1.
                    // SetSpecificElement instead appends them with WrkrElementAddPoint.
                    errorCode = WorkerImports.WrkrPrgSetItemPoint(NotateId,
                        LayerId, ElementId, i, lclPoints[i].X, lclPoints[i].Y);
                    if (errorCode != 0)
                    {
                        ErrorHandler.HandleNotateError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// Standard dispose pattern. Only the managed Font is released, and only when called from
        /// Dispose() with disposing true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A false disposing means the call did not come from Dispose(), so the Font is not
            // touched here.
            if (!disposing) return;
          
            // Disposes whichever Font is currently cached. A Font given to the TextFont setter is
            // freed here too, so callers should not keep using it after disposal.
            lclLogFont.Dispose();
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // This tells the garbage collector not to run a finalizer for this object, since the
            // cleanup above has already run.
            GC.SuppressFinalize(this);
        }
    }
}
