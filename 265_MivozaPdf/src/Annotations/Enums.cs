/*
 * Defines the library's enumerations, grouped by namespace, together with a few delegates and two
 * small interfaces; nothing here runs code or holds state. Most enums number their members from 0
 * in declaration order. A member without an explicit value takes the previous member's value plus
 * one, even after a gap or an alias. Several enums give more than one name to a single value, so
 * the names compare equal; for such a value Enum.ToString and Enum.GetName may return any of the
 * names, and a switch can list only one of them as a case.
 */
namespace Mivoza.Pdf.Annotations
{
    public enum Pdf3DDeactivationState
    {
        /// <summary>
        /// Three states; 0 is the default value of the enum.
        /// </summary>
        Uninstantiated = 0,
        Instantiated = 1,
        Live = 2,
    }
    /// <summary>
    /// Values run 0 to 11 in order, and an unset field of this type holds Artwork, not None.
    /// </summary>
    public enum Pdf3DLightingStyle
    {
        Artwork = 0,
        None = 1,
        White = 2,
        Day = 3,
        Night = 4,
        Hard = 5,
        Primary = 6,
        Blue = 7,
        Red = 8,
        Cube = 9,
        CAD = 10,
        Headlamp = 11,
    }
    public enum Pdf3DProjectionClippingStyle
    {
        ExplicitNearFar = 0,
        AutomaticNearFar = 1,
    }
    public enum Pdf3DProjectionOrthoScaleStrategy
    {
        Width = 0,
        Height = 1,
        Min = 2,
        Max = 3,
        Absolute = 4,
    }
    public enum Pdf3DProjectionType
    {
        Orthographic = 0,
        Perspective = 1,
    }
    public enum Pdf3DRenderingMode
    {
        Solid = 0,
        SolidWireframe = 1,
        Transparent = 2,
        TransparentWireframe = 3,
        BoundingBox = 4,
        TransparentBoundingBox = 5,
        TransparentBoundingBoxOutline = 6,
        Wireframe = 7,
        ShadedWireframe = 8,
        HiddenWireframe = 9,
        Vertices = 10,
        ShadedVertices = 11,
        Illustration = 12,
        SolidOutline = 13,
        ShadedIllustration = 14,
    }
    /// <summary>
    /// Unknown is 0, so an unset field reads as Unknown rather than as one of the two formats.
    /// </summary>
    public enum Pdf3DStreamFormat
    {
        Unknown = 0,
        U3D = 1,
        PRC = 2,
    }
    /// <summary>
    /// Values run 0 to 19 in order, with Unknown at 0. Casting a stored integer outside that range
    /// to this type does not fail; the result is simply an unnamed value.
    /// </summary>
    public enum PdfAnnotationType
    {
        Unknown = 0,
        Text = 1,
        FreeText = 2,
        RubberStamp = 3,
        FileAttachment = 4,
        Square = 5,
        Circle = 6,
        Line = 7,
        Link = 8,
        Ink = 9,
        TextMarkup = 10,
        Widget = 11,
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit.
        /// </summary>
        _3D = 12,
        Screen = 13,
        RichMedia = 14,
        Polyline = 15,
        Polygon = 16,
        Sound = 17,
        Redaction = 18,
        Popup = 19,
    }
    /// <summary>
    /// Circle, not None, is 0, so an unset field of this type holds Circle.
    /// </summary>
    public enum PdfLineEndSymbol
    {
        Circle = 0,
        OpenArrow = 1,
        ClosedArrow = 2,
        None = 3,
    }
    /// <summary>
    /// These four names and numbers match PdfPushButtonHighlightMode one for one, but the two are
    /// separate types and need an explicit cast between them.
    /// </summary>
    public enum PdfLinkAnnotationHighlightStyle
    {
        None = 0,
        Invert = 1,
        Outline = 2,
        Push = 3,
    }
    public enum PdfRichMediaActivationCondition
    {
        ExplicitActivation = 0,
        PageOpen = 1,
        PageVisible = 2,
    }
    public enum PdfRichMediaDeactivationCondition
    {
        ExplicitDeactivation = 0,
        PageClose = 1,
        PageInvisible = 2,
    }
    /// <summary>
    /// Unknown is last at 4, so an unset field holds ThreeD.
    /// </summary>
    public enum PdfRichMediaType
    {
        ThreeD = 0,
        Flash = 1,
        Sound = 2,
        Video = 3,
        Unknown = 4,
    }
    public enum PdfSoundAnnotationDataEncoding
    {
        Raw = 0,
        Signed = 1,
        MuLaw = 2,
        ALaw = 3,
    }
    /// <summary>
    /// NoState (0) and None (7) are separate values and do not compare equal.
    /// </summary>
    public enum PdfTextAnnotationState
    {
        NoState = 0,
        Marked = 1,
        Unmarked = 2,
        Accepted = 3,
        Rejected = 4,
        Cancelled = 5,
        Completed = 6,
        None = 7,
    }
    public enum PdfTextMarkupAnnotationType
    {
        Highlight = 0,
        Underline = 1,
        Squiggly = 2,
        StrikeOut = 3,
    }
}
namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// EditorBrowsable(Never) hides the interface from IntelliSense, but it remains public and can
    /// be implemented.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IImageDataProvider
    {
        /// <summary>
        /// Implementations fill buffer from offset for count bytes with data for image line y.
        /// </summary>
        void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count);
    }
    /// <summary>
    /// Uses its own numbering, 0 to 6. CCurveTo, VCurveTo and YCurveTo share names with
    /// PdfContentStreamOperatorType members but not their values (3, 4, 5 here against 99, 118,
    /// 121), so a cast between the two types does not map one to the other.
    /// </summary>
    public enum PdfPathItemType
    {
        MoveTo = 0,
        LineTo = 1,
        Rectangle = 2,
        CCurveTo = 3,
        VCurveTo = 4,
        YCurveTo = 5,
        CloseSubpath = 6,
    }
    /// <summary>
    /// CaseInsensitiveSearch is 0, so it means the absence of CaseSensitiveSearch rather than a bit
    /// of its own. x.HasFlag(CaseInsensitiveSearch) is always true; to test for case-insensitive
    /// search, check that CaseSensitiveSearch is clear. Example: CaseSensitiveSearch |
    /// WholeWordSearch is 3.
    /// </summary>
    [System.Flags]
    public enum PdfTextSearchOptions
    {
        CaseInsensitiveSearch = 0,
        CaseSensitiveSearch = 1,
        WholeWordSearch = 2,
        RegExSearch = 4,
        IgnoreNewLineSpace = 8,
    }
    /// <summary>
    /// Raw is 0, the value an unset field holds.
    /// </summary>
    public enum PdfVisualImageFormat
    {
        Raw = 0,
        Jpeg = 1,
        Jpeg2000 = 2,
    }
    public enum PdfVisualImageSaveFormat
    {
        Tiff = 0,
        TiffZipCompressed = 1,
        TiffLzwCompressed = 2,
        Png = 3,
        Native = 4,
        Raw = 5,
    }
    public enum PdfVisualObjectType
    {
        Path = 0,
        Text = 1,
        Image = 2,
        FormXObject = 3,
        Shading = 4,
    }
}
namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// No member has the value 9; Bool is 8 and Null is 10.
    /// </summary>
    public enum PdfCosObjectType
    {
        IndirectReference = 0,
        CosContainer = 1,
        Cos = 2,
        Dictionary = 3,
        Array = 4,
        Number = 5,
        String = 6,
        Name = 7,
        Bool = 8,
        Null = 10,
    }
}
namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// MacRoman is 13, and the members after it have no values of their own, so they continue from
    /// there: Utf32 14, MicrosoftUnicode 15, WinAnsi 16, CffStandard 17, CffExpert 18, CffCustom
    /// 19, UnicodeWindows 20.
    /// </summary>
    public enum PdfFontEncoding
    {
        None = 0,
        MicrosoftSymbol = 1,
        Unicode = 2,
        ShiftJis = 3,
        GB2312 = 4,
        Big5 = 5,
        Wansung = 6,
        Johab = 7,
        AdobeStandard = 8,
        AdobeExpert = 9,
        AdobeCustom = 10,
        AdobeLatin1 = 11,
        AdobeLatin2 = 12,
        MacRoman = 13,
    
        Utf32,
        MicrosoftUnicode,
        WinAnsi,
        CffStandard,
        CffExpert,
        CffCustom,
        UnicodeWindows,
}
}
namespace Mivoza.Pdf.Core.Filters
{
    public enum PdfFilterType
    {
        FlateDecode = 0,
        LZWDecode = 1,
    }
}
namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// None is 0, so an unset field holds None; Unknown comes last at 3, after AES.
    /// </summary>
    public enum PdfEncryptionAlgorithm
    {
        None = 0,
        RC4 = 1,
        AES = 2,
        Unknown = 3,
    }
}
namespace Mivoza.Pdf.Core.Xml
{
    /// <summary>
    /// An internal type whose name matches System.Xml.XmlNodeType. A file that imports both
    /// namespaces must qualify one of them. It has only Element and Text.
    /// </summary>
    internal enum XmlNodeType
    {
        Element = 0,
        Text = 1,
    }
}
namespace Mivoza.Pdf.Destinations
{
    public enum PdfDestinationType
    {
        PageDestination = 0,
        PageNumberDestination = 1,
        NamedDestination = 2,
    }
    public enum PdfDestinationZoomMode
    {
        XYZ = 0,
        Fit = 1,
        FitH = 2,
        FitV = 3,
        FitR = 4,
        FitB = 5,
        FitBH = 6,
        FitBV = 7,
    }
}
namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// These delegates, and SignatureTimestampNeeded below, all return void, so a handler can pass
    /// results back only through the objects it receives.
    /// </summary>
    public delegate void ComputeSignature(PdfCmsDigitalSignature digitalSignature, PdfComputeSignatureEventData eventData);
    public delegate void CrlInformationNeeded(PdfCrlEventData eventData);
    public delegate void OcspInformationNeeded(PdfOcspEventData eventData);
    /// <summary>
    /// Numbering starts at 1, so the value 0 that an unset field holds matches no member.
    /// </summary>
    public enum PdfDigitalSignatureAllowedChanges
    {
        NoChangesAllowed = 1,
        AllowFormFilling = 2,
        AllowFormFillingAndAnnotations = 3,
    }
    /// <summary>
    /// Unknown is 0, ahead of the hash algorithms at 1 to 4.
    /// </summary>
    public enum PdfDigitalSignatureDigestAlgorithm
    {
        Unknown = 0,
        Sha1 = 1,
        Sha256 = 2,
        Sha384 = 3,
        Sha512 = 4,
    }
    public enum PdfX509CertificateIncludeOption
    {
        EndCertOnly = 0,
        ExcludeRoot = 1,
        WholeChain = 2,
    }
    public delegate void SignatureTimestampNeeded(PdfTimeStampEventData eventData);
}
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    /// <summary>
    /// The tag numbers all fit in the low five bits, and Constructed (0x20) and ContextSpecific
    /// (0x80) are single bits above them, so they can be OR-ed onto a tag number. Sequence |
    /// Constructed gives 0x30, and ContextSpecific | Constructed | 0 gives 0xA0. The enum has no
    /// Flags attribute, so such combinations print as plain numbers.
    /// </summary>
    public enum Asn1Tag
    {
        EndOfContent = 0,
        Boolean = 1,
        Integer = 2,
        BitString = 3,
        OctetString = 4,
        Null = 5,
        ObjectIdentifier = 6,
        Utf8String = 12,
        Sequence = 16,
        Set = 17,
        PrintableString = 19,
        IA5String = 22,
        UtcTime = 23,
        GeneralizedTime = 24,
        Constructed = 0x20,
        ContextSpecific = 0x80,
    }
}
namespace Mivoza.Pdf.FlowDocument
{
    public enum PdfFlowTableStringCellOverflowMode
    {
        NoOverflow = 0,
        AbsoluteOverflow = 1,
    }
}
namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Unknown is 0, and the styles run 1 to 6.
    /// </summary>
    public enum PdfCheckStyle
    {
        Unknown = 0,
        Check = 1,
        Circle = 2,
        Cross = 3,
        Diamond = 4,
        Square = 5,
        Star = 6,
    }
    /// <summary>
    /// Unknown comes last at 7, so an unset field holds TextBox.
    /// </summary>
    public enum PdfFieldType
    {
        TextBox = 0,
        PushButton = 1,
        CheckBox = 2,
        RadioButton = 3,
        ComboBox = 4,
        ListBox = 5,
        Signature = 6,
        Unknown = 7,
    }
    /// <summary>
    /// Values do not follow member order: VisibleNonPrintable is 0, Visible 4, Hidden 6 and
    /// HiddenPrintable 36. Unavailable has no value of its own and follows the last explicit
    /// member, so it is 37. An unset field holds VisibleNonPrintable.
    /// </summary>
    public enum PdfFieldWidgetVisibility
    {
        Visible = 4,
        Hidden = 6,
        VisibleNonPrintable = 0,
        HiddenPrintable = 36,
    
        Unavailable,
}
    public enum PdfFormDataFormat
    {
        FDF = 0,
        XFDF = 1,
        XML = 2,
    }
    public enum PdfPushButtonHighlightMode
    {
        None = 0,
        Invert = 1,
        Outline = 2,
        Push = 3,
    }
    public enum PdfPushButtonIconLayout
    {
        NoIcon = 0,
        IconOnly = 1,
        IconTop = 2,
        IconBottom = 3,
        IconLeft = 4,
        IconRight = 5,
        IconOverlay = 6,
    }
    /// <summary>
    /// All is 0, so an unset field means All; Include and Exclude are 1 and 2.
    /// </summary>
    public enum PdfSignatureLockType
    {
        All = 0,
        Include = 1,
        Exclude = 2,
    }
}
namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Auto is -1, so an unset field holds Rows10Columns10, not Auto. The square sizes run 0 to 23,
    /// from 10x10 to 144x144, and the rectangular ones follow at 24 to 29. Value order is therefore
    /// not order of area: Rows8Columns18 (24) is smaller than Rows144Columns144 (23).
    /// </summary>
    public enum DataMatrixBarcodeSize
    {
        Auto = -1,
        Rows10Columns10 = 0,
        Rows12Columns12 = 1,
        Rows14Columns14 = 2,
        Rows16Columns16 = 3,
        Rows18Columns18 = 4,
        Rows20Columns20 = 5,
        Rows22Columns22 = 6,
        Rows24Columns24 = 7,
        Rows26Columns26 = 8,
        Rows32Columns32 = 9,
        Rows36Columns36 = 10,
        Rows40Columns40 = 11,
        Rows44Columns44 = 12,
        Rows48Columns48 = 13,
        Rows52Columns52 = 14,
        Rows64Columns64 = 15,
        Rows72Columns72 = 16,
        Rows80Columns80 = 17,
        Rows88Columns88 = 18,
        Rows96Columns96 = 19,
        Rows104Columns104 = 20,
        Rows120Columns120 = 21,
        Rows132Columns132 = 22,
        Rows144Columns144 = 23,
        Rows8Columns18 = 24,
        Rows8Columns32 = 25,
        Rows12Columns26 = 26,
        Rows12Columns36 = 27,
        Rows16Columns36 = 28,
        Rows16Columns48 = 29,
    }
    /// <summary>
    /// Auto is 0 here, unlike the size enums, where Auto is -1.
    /// </summary>
    public enum DataMatrixEncoding
    {
        Auto = 0,
        ASCII = 1,
        Base256 = 2,
        Numeric = 3,
    }
    public enum Pdf417DataCompactionMode
    {
        Text = 0,
        Numeric = 1,
        Byte = 2,
    }
    /// <summary>
    /// Each member's value equals the digit in its name, so (int)level gives 0 to 8 directly.
    /// </summary>
    public enum Pdf417ErrorCorrectionLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
    }
    /// <summary>
    /// Auto is -1. The fixed sizes are grouped by column count (1, then 2, 3 and 4), sorted by rows
    /// within each group and numbered 0 to 33 in that order.
    /// </summary>
    public enum Pdf417MicroBarcodeSize
    {
        Auto = -1,
        Rows11Columns1 = 0,
        Rows14Columns1 = 1,
        Rows17Columns1 = 2,
        Rows20Columns1 = 3,
        Rows24Columns1 = 4,
        Rows28Columns1 = 5,
        Rows8Columns2 = 6,
        Rows11Columns2 = 7,
        Rows14Columns2 = 8,
        Rows17Columns2 = 9,
        Rows20Columns2 = 10,
        Rows23Columns2 = 11,
        Rows26Columns2 = 12,
        Rows6Columns3 = 13,
        Rows8Columns3 = 14,
        Rows10Columns3 = 15,
        Rows12Columns3 = 16,
        Rows15Columns3 = 17,
        Rows20Columns3 = 18,
        Rows26Columns3 = 19,
        Rows32Columns3 = 20,
        Rows38Columns3 = 21,
        Rows44Columns3 = 22,
        Rows4Columns4 = 23,
        Rows6Columns4 = 24,
        Rows8Columns4 = 25,
        Rows10Columns4 = 26,
        Rows12Columns4 = 27,
        Rows15Columns4 = 28,
        Rows20Columns4 = 29,
        Rows26Columns4 = 30,
        Rows32Columns4 = 31,
        Rows38Columns4 = 32,
        Rows44Columns4 = 33,
    }
    /// <summary>
    /// None is 0, the value an unset field holds.
    /// </summary>
    public enum PdfBarcodeTextPosition
    {
        None = 0,
        Top = 1,
        TopEmbedded = 2,
        Bottom = 3,
        BottomEmbedded = 4,
    }
    /// <summary>
    /// None is -1 and Normal is 0. Compatible, Unknown and Undefined have no values of their own
    /// and follow Luminosity (15) as 16, 17 and 18.
    /// </summary>
    public enum PdfBlendMode
    {
        None = -1,
        Normal = 0,
        Multiply = 1,
        Screen = 2,
        Overlay = 3,
        Darken = 4,
        Lighten = 5,
        ColorDodge = 6,
        ColorBurn = 7,
        HardLight = 8,
        SoftLight = 9,
        Difference = 10,
        Exclusion = 11,
        Hue = 12,
        Saturation = 13,
        Color = 14,
        Luminosity = 15,
    
        Compatible,
        Unknown,
        Undefined,
}
    /// <summary>
    /// Icc, DeviceGray, DeviceRGB and DeviceCMYK each take the exact value of the member they name
    /// (7, 3, 1, 2), so they compare equal to IccBased, Gray, Rgb and Cmyk.
    /// </summary>
    public enum PdfColorSpaceType
    {
        Unknown = 0,
        Rgb = 1,
        Cmyk = 2,
        Gray = 3,
        CalGray = 4,
        CalRgb = 5,
        Lab = 6,
        IccBased = 7,
        Indexed = 8,
        Separation = 9,
        DeviceN = 10,
        Pattern = 11,

        // The names the toolkit (214) reads for the same spaces.
        Icc = IccBased,
        DeviceGray = Gray,
        DeviceRGB = Rgb,
        DeviceCMYK = Cmyk,
}
    /// <summary>
    /// There is no 0 member: EvenOdd is 1 and NonZeroWinding 2, so an unset field matches neither.
    /// Every other name is an alias of one of these two. Winding, NonZero, NonZeroWindingRule and
    /// WindingNumber are all 2; Alternate and EvenOddRule are both 1.
    /// </summary>
    public enum PdfFillMode
    {
        NonZeroWinding = 2,
        EvenOdd = 1,
    
        Alternate = EvenOdd,
        Winding = NonZeroWinding,
        NonZero = NonZeroWinding,

        NonZeroWindingRule = NonZeroWinding,
        EvenOddRule = EvenOdd,
        WindingNumber = NonZeroWinding,
}
    /// <summary>
    /// A Flags enum: VerticalFlip | HorizontalFlip is 3, with both bits set, and NoFlip (0) is the
    /// empty set.
    /// </summary>
    [System.Flags]
    public enum PdfFlipDirection
    {
        NoFlip = 0,
        VerticalFlip = 1,
        HorizontalFlip = 2,
    }
    public enum PdfGraphicAlign
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }
    public enum PdfHatchBrushStyle
    {
        BackwardDiagonal = 0,
        ForwardDiagonal = 1,
        Horizontal = 2,
        Vertical = 3,
        Cross = 4,
        DiagonalCross = 5,
        CheckerBoard = 6,
        LargeDiamond = 7,
        SmallDiamond = 8,
        LargeDisc = 9,
        SmallDisc = 10,
        LargeCircle = 11,
        SmallCircle = 12,
    }
    /// <summary>
    /// Numbering starts at 1, so the value 0 that an unset field holds matches no orientation.
    /// </summary>
    public enum PdfImageOrientation
    {
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8,
    }
    /// <summary>
    /// Butt has no value of its own and follows Square, so it is 3.
    /// </summary>
    public enum PdfLineCap
    {
        Flat = 0,
        Round = 1,
        Square = 2,
    
        Butt,
}
    public enum PdfLineJoin
    {
        Miter = 0,
        Round = 1,
        Bevel = 2,
    }
    public enum PdfPageGraphicsPosition
    {
        UnderExistingPageContent = 0,
        OverExistingPageContent = 1,
    }
    /// <summary>
    /// Cp437 is 0, the value an unset field holds.
    /// </summary>
    public enum PdfQrBarcodeCharacterSet
    {
        Cp437 = 0,
        ShiftJIS = 1,
        ISO88591 = 2,
        UTF8 = 3,
    }
    /// <summary>
    /// L, M, Q and H are 0 to 3 in that order.
    /// </summary>
    public enum PdfQrBarcodeErrorCorrectionLevel
    {
        L = 0,
        M = 1,
        Q = 2,
        H = 3,
    }
    /// <summary>
    /// The first fourteen faces are 0 to 13 and the faces from HeiseiKakuGothicW5 on start at 100,
    /// so 14 to 99 are unused. The names after SinoTypeSongLightBoldItalic (131) have no values and
    /// count on from it, running from CourierOblique at 132 to TimesBoldItalic at 138. None of them
    /// equals an earlier member such as CourierItalic (10).
    /// </summary>
    public enum PdfStandardFontFace
    {
        Helvetica = 0,
        HelveticaBold = 1,
        HelveticaItalic = 2,
        HelveticaBoldItalic = 3,
        TimesRoman = 4,
        TimesRomanBold = 5,
        TimesRomanItalic = 6,
        TimesRomanBoldItalic = 7,
        Courier = 8,
        CourierBold = 9,
        CourierItalic = 10,
        CourierBoldItalic = 11,
        Symbol = 12,
        ZapfDingbats = 13,
        HeiseiKakuGothicW5 = 100,
        HeiseiKakuGothicW5Bold = 101,
        HeiseiKakuGothicW5Italic = 102,
        HeiseiKakuGothicW5BoldItalic = 103,
        HeiseiMinchoW3 = 104,
        HeiseiMinchoW3Bold = 105,
        HeiseiMinchoW3Italic = 106,
        HeiseiMinchoW3BoldItalic = 107,
        KozMinProVIRegular = 108,
        KozMinProVIRegularBold = 109,
        KozMinProVIRegularItalic = 110,
        KozMinProVIRegularBoldItalic = 111,
        HanyangSystemsGothicMedium = 112,
        HanyangSystemsGothicMediumBold = 113,
        HanyangSystemsGothicMediumItalic = 114,
        HanyangSystemsGothicMediumBoldItalic = 115,
        HanyangSystemsShinMyeongJoMedium = 116,
        HanyangSystemsShinMyeongJoMediumBold = 117,
        HanyangSystemsShinMyeongJoMediumItalic = 118,
        HanyangSystemsShinMyeongJoMediumBoldItalic = 119,
        MonotypeHeiMedium = 120,
        MonotypeHeiMediumBold = 121,
        MonotypeHeiMediumItalic = 122,
        MonotypeHeiMediumBoldItalic = 123,
        MonotypeSungLight = 124,
        MonotypeSungLightBold = 125,
        MonotypeSungLightItalic = 126,
        MonotypeSungLightBoldItalic = 127,
        SinoTypeSongLight = 128,
        SinoTypeSongLightBold = 129,
        SinoTypeSongLightItalic = 130,
        SinoTypeSongLightBoldItalic = 131,
    
        CourierOblique,
        CourierBoldOblique,
        HelveticaOblique,
        HelveticaBoldOblique,
        TimesBold,
        TimesItalic,
        TimesBoldItalic,
}
    /// <summary>
    /// Justify has no value of its own and follows Justified, so it is 4, a separate value from
    /// Justified (3).
    /// </summary>
    public enum PdfStringHorizontalAlign
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Justified = 3,
    
        Justify,
}
    public enum PdfStringVerticalAlign
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
        Baseline = 3,
    }
}
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public enum PdfFormattedParagraphLineSpacing
    {
        Single = 0,
        Exact = 1,
        Multiple = 2,
    }
}
namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Each value packs the operator keyword's bytes big-endian into an int, one byte per
    /// character. Example: BT is the bytes 66 and 84, so 66 × 256 + 84 = 16980, the value of
    /// BeginText. The three-byte BDC is 66 × 65536 + 68 × 256 + 67 = 4342851.
    /// </summary>
    public enum PdfContentStreamOperatorType
    {
        CloseFillNonZeroStroke = 98,
        FillNonZeroStroke = 66,
        CloseFillEvenOddStroke = 25130,
        FillEvenOddStroke = 16938,
        BeginMarkedContentPropertyList = 4342851,
        BeginImage = 16969,
        BeginMarkedContent = 4345155,
        BeginText = 16980,
        BeginCompatibilitySection = 16984,
        CCurveTo = 99,
        ConcatenateMatrix = 25453,
        SetFillColorSpace = 25459,
        SetStrokeColorSpace = 17235,
        SetLineDashPattern = 100,
        SetType3GlyphWidth = 25648,
        SetType3GlyphWidthAndBoundingBox = 25649,
        DisplayXObject = 17519,
        DefineMarkedContentPropertyList = 17488,
        EndImage = 17737,
        EndMarkedContent = 4541763,
        EndText = 17748,
        EndCompatibilitySection = 17752,
        FillNonZero = 102,
        FillNonZero2 = 70,
        FillOddEven = 26154,
        SetGrayFill = 103,
        SetGrayStroke = 71,
        SetGraphicsState = 26483,
        CloseSubpath = 104,
        SetFlatnessTolerance = 105,
        BeginImageData = 18756,
        SetLineJoin = 106,
        SetLineCap = 74,
        SetCmykFill = 107,
        SetCmykStroke = 75,
        LineTo = 108,
        MoveTo = 109,
        SetMiterLimit = 77,
        DefineMarkedContent = 19792,
        EndPath = 110,
        SaveGraphicsState = 113,
        SaveGraphicsState2 = 29041,
        RestoreGraphicsState = 81,
        Rectangle = 29285,
        SetRgbFill = 29287,
        SetRgbStroke = 21063,
        SetRenderingIntent = 29289,
        CloseStroke = 115,
        Stroke = 83,
        SetFillColor = 29539,
        SetStrokeColor = 21315,
        SetFillColorN = 7562094,
        SetStrokeColorN = 5456718,
        SetShading = 29544,
        MoveStartNextTextLine = 21546,
        SetCharacterSpacing = 21603,
        MoveTextPosition = 21604,
        MoveTextPositionSetLeading = 21572,
        SetTextFontAndSize = 21606,
        ShowText = 21610,
        ShowText2 = 21578,
        SetTextLeading = 21580,
        SetTextMatrix = 21613,
        SetTextRendering = 21618,
        SetTextRise = 21619,
        SetWordSpacing = 21623,
        SetTextHorizontalScaling = 21626,
        VCurveTo = 118,
        SetLineWidth = 119,
        SetClipNonZero = 87,
        SetClipEvenOdd = 22314,
        YCurveTo = 121,
        ShowText3 = 39,
        ShowText4 = 34,
        // Operator keywords (the enum values are the keyword bytes packed big-endian).
        q = 113,
        qq = 29041,
        Q = 81,
        gs = 26483,
        CS = 17235,
        cs = 25459,
        SC = 21315,
        SCN = 5456718,
        sc = 29539,
        scn = 7562094,
        RG = 21063,
        rg = 29287,
        K = 75,
        k = 107,
        G = 71,
        g = 103,
        cm = 25453,
        m = 109,
        l = 108,
        re = 29285,
        c = 99,
        v = 118,
        y = 121,
        h = 104,
        n = 110,
        w = 119,
        j = 106,
        J = 74,
        d = 100,
        S = 83,
        s = 115,
        f = 102,
        F = 70,
        fstar = 26154,
        b = 98,
        bstar = 25130,
        B = 66,
        Bstar = 16938,
        W = 87,
        Wstar = 22314,
        sh = 29544,
        Do = 17519,
        BI = 16969,
        BT = 16980,
        ET = 17748,
        Tm = 21613,
        Tr = 21618,
        Tz = 21626,
        Ts = 21619,
        Tc = 21603,
        Tw = 21623,
        TL = 21580,
        Td = 21604,
        TD = 21572,
        Tstar = 21546,
        Tf = 21606,
        Tj = 21610,
        TJ = 21578,
        apostrophe = 39,
        quotation = 34,
        /// <summary>
        /// fStar, bStar, BStar, WStar and TStar repeat fstar, bstar, Bstar, Wstar and Tstar with
        /// different capitals. Names that differ only in case are separate identifiers in C#, but
        /// here they have identical values, so either spelling yields the same number.
        /// </summary>
        fStar = 26154,
        bStar = 25130,
        BStar = 16938,
        WStar = 22314,
        TStar = 21546,
        SingleQuote = 39,
        DoubleQuote = 34,
    }
}
namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Off is 1, so an unset field holds On.
    /// </summary>
    public enum PdfOptionalContentGroupDefaultState
    {
        On = 0,
        Off = 1,
        None = 2,
    }
    /// <summary>
    /// Unchanged and NotSpecified have no values of their own and follow NeverExport (2) as 3 and
    /// 4. The print and visibility enums below use the same layout, so same-named members there
    /// share these numbers too.
    /// </summary>
    public enum PdfOptionalContentGroupExportState
    {
        ExportWhenVisible = 0,
        AlwaysExport = 1,
        NeverExport = 2,
    
        Unchanged,
        NotSpecified,
}
    public enum PdfOptionalContentGroupPrintState
    {
        PrintWhenVisible = 0,
        AlwaysPrint = 1,
        NeverPrint = 2,
    
        Unchanged,
        NotSpecified,
}
    public enum PdfOptionalContentGroupVisibilityState
    {
        VisibleWhenOn = 0,
        AlwaysVisible = 1,
        NeverVisible = 2,
    
        Unchanged,
        NotSpecified,
}
}
namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Default is -1, and FillText to ClipText run 0 to 7. Every other name is an alias:
    /// FillAndStroke and FillStroke are 2, Invisible is 3, Clip is 7 and so on. Comparing by alias
    /// or by long name therefore gives the same result.
    /// </summary>
    public enum PdfTextRenderingMode
    {
        Default = -1,
        FillText = 0,
        StrokeText = 1,
        FillStrokeText = 2,
        FillAndStroke = FillStrokeText,
        NoFillNoStrokeText = 3,
        FillAndClipText = 4,
        StrokeAndClipText = 5,
        FillStrokeAndClipText = 6,
        ClipText = 7,
    
        Clip = ClipText,
        Fill = FillText,
        Stroke = StrokeText,
        FillStroke = FillStrokeText,
        FillClip = FillAndClipText,
        StrokeClip = StrokeAndClipText,
        FillStrokeClip = FillStrokeAndClipText,

        Invisible = NoFillNoStrokeText,
}
}
namespace Mivoza.Pdf.Imaging.Tiff
{
    /// <summary>
    /// Hidden from IntelliSense but still public. PackBits (32773) comes after Zip (32946) in the
    /// source, so the value-less names that follow count on from PackBits: NoCompression 32774,
    /// Deflate 32775, Flate 32776, None 32777. These are values of their own, not equal to
    /// Uncompressed (1) or AdobeDeflate (8). No member is 0.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum TiffCompression
    {
        Uncompressed = 1,
        CCITT1D = 2,
        Group3Fax = 3,
        Group4Fax = 4,
        LZW = 5,
        JPEG = 6,
        JPEG2 = 7,
        AdobeDeflate = 8,
        Zip = 32946,
        PackBits = 32773,
    
        NoCompression,
        Deflate,
        Flate,
        None,
}
}
namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Implementations expose their COS-level content through this single read-only property.
    /// </summary>
    public interface IPdfStructureElementContent
    {
        Mivoza.Pdf.Core.Cos.PdfCosObject CosContent { get; }
    }
    /// <summary>
    /// Unknown is 0, ahead of the named subtypes at 1 to 7.
    /// </summary>
    public enum PdfStandardArtifactSubtype
    {
        Unknown = 0,
        Header = 1,
        Footer = 2,
        Watermark = 3,
        PageNum = 4,
        Bates = 5,
        LineNum = 6,
        Redaction = 7,
    }
    public enum PdfStandardArtifactType
    {
        Pagination = 0,
        Layout = 1,
        Page = 2,
        Inline = 3,
    }
    public enum PdfStandardLayoutBlockAlign
    {
        Before = 0,
        Middle = 1,
        After = 2,
        Justify = 3,
    }
    public enum PdfStandardLayoutBorderStyle
    {
        None = 0,
        Hidden = 1,
        Dotted = 2,
        Dashed = 3,
        Solid = 4,
        Double = 5,
        Groove = 6,
        Ridge = 7,
        Inset = 8,
        Outset = 9,
    }
    public enum PdfStandardLayoutInlineAlign
    {
        Start = 0,
        Center = 1,
        End = 2,
    }
    public enum PdfStandardLayoutPlacement
    {
        Block = 0,
        Inline = 1,
        Before = 2,
        Start = 3,
        End = 4,
    }
    public enum PdfStandardLayoutRubyAlign
    {
        Start = 0,
        Center = 1,
        End = 2,
        Justify = 3,
        Distribute = 4,
    }
    public enum PdfStandardLayoutRubyPosition
    {
        Before = 0,
        After = 1,
        Warichu = 2,
        Inline = 3,
    }
    public enum PdfStandardLayoutTextAlign
    {
        Start = 0,
        Center = 1,
        End = 2,
        Justify = 3,
    }
    public enum PdfStandardLayoutTextDecorationType
    {
        None = 0,
        Underline = 1,
        Overline = 2,
        LineThrough = 3,
    }
    public enum PdfStandardLayoutTextPosition
    {
        Superscript = 0,
        Subscript = 1,
        Normal = 2,
    }
    /// <summary>
    /// Eight orders numbered 0 to 7; an unset field holds LeftToRightTopToBottom.
    /// </summary>
    public enum PdfStandardLayoutWritingMode
    {
        LeftToRightTopToBottom = 0,
        RightToLeftTopToBottom = 1,
        TopToBottomLeftToRight = 2,
        TopToBottomRightToLeft = 3,
        LeftToRightBottomToTop = 4,
        RightToLeftBottomToTop = 5,
        BottomToTopRightToLeft = 6,
        BottomToTopLeftToRight = 7,
    }
    /// <summary>
    /// None is 0. Unordered (1) precedes Disc, Circle and Square (2 to 4), and Ordered (5) precedes
    /// Decimal to LowerAlpha (6 to 10).
    /// </summary>
    public enum PdfStandardListNumbering
    {
        None = 0,
        Unordered = 1,
        Disc = 2,
        Circle = 3,
        Square = 4,
        Ordered = 5,
        Decimal = 6,
        UpperRoman = 7,
        LowerRoman = 8,
        UpperAlpha = 9,
        LowerAlpha = 10,
    }
    public enum PdfStandardPrintFieldChecked
    {
        Off = 0,
        On = 1,
        Neutral = 2,
    }
    /// <summary>
    /// NotSet is 0, so an unset field holds no role.
    /// </summary>
    public enum PdfStandardPrintFieldRole
    {
        NotSet = 0,
        Radiobutton = 1,
        Checkbox = 2,
        Pushbutton = 3,
        Textbox = 4,
        Listbox = 5,
    }
    public enum PdfStandardTableScope
    {
        Row = 0,
        Column = 1,
        Both = 2,
    }
}
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Internal. None is 0 and every other member has an explicit large value, so declaration order
    /// carries no meaning. Some values are shared: Hiragana and Katakana have the same number, as
    /// do Odia and Oriya, and OdiaV2 and OriyaV2. Each pair compares equal, and a switch can list
    /// only one name from each pair.
    /// </summary>
    internal enum OpenTypeScriptTag
    {
        None = 0,
        Adlam = 1633971309,
        Ahom = 1634234221,
        AnatolianHieroglyphs = 1751938423,
        Arabic = 1634885986,
        Armenian = 1634889070,
        Avestan = 1635152756,
        Balinese = 1650551913,
        Bamum = 1650552181,
        BassaVah = 1650553715,
        Batak = 1650553963,
        Bengali = 1650814567,
        BengaliV2 = 1651402546,
        Bhaiksuki = 1651010419,
        Bopomofo = 1651470447,
        Brahmi = 1651663208,
        Braille = 1651663209,
        Buginese = 1651861353,
        Buhid = 1651861604,
        ByzantineMusic = 1652128365,
        CanadianSyllabics = 1667329651,
        Carian = 1667330665,
        CaucasianAlbanian = 1634166882,
        Chakma = 1667328877,
        Cham = 1667785069,
        Cherokee = 1667786098,
        CjkIdeographic = 1751215721,
        Coptic = 1668247668,
        CypriotSyllabary = 1668313716,
        Cyrillic = 1668903532,
        Default = 1145457748,
        Deseret = 1685287540,
        Devanagari = 1684371041,
        DevanagariV2 = 1684370994,
        Dogra = 1685022578,
        Duployan = 1685418092,
        EgyptianHieroglyphs = 1701280112,
        Elbasan = 1701601889,
        Elymaic = 1701607789,
        Ethiopic = 1702127721,
        Georgian = 1734700914,
        Glagolitic = 1735156071,
        Gothic = 1735357544,
        Grantha = 1735549294,
        Greek = 1735550315,
        Gujarati = 1735748210,
        GujaratiV2 = 1735029298,
        GunjalaGondi = 1735356007,
        Gurmukhi = 1735750261,
        GurmukhiV2 = 1735750194,
        Hangul = 1751215719,
        HangulJamo = 1784769903,
        HanifiRohingya = 1919903847,
        Hanunoo = 1751215727,
        Hatran = 1751217266,
        Hebrew = 1751474802,
        Hiragana = 1801547361,
        ImperialAramaic = 1634889065,
        InscriptionalPahlavi = 1885891689,
        InscriptionalParthian = 1886549097,
        Javanese = 1784772193,
        Kaithi = 1802791017,
        Kannada = 1802396769,
        KannadaV2 = 1802396722,
        Katakana = 1801547361,
        KayahLi = 1801546857,
        Kharosthi = 1802002802,
        Khmer = 1802005874,
        Khojki = 1802006378,
        Khudawadi = 1936289380,
        Lao = 1818324768,
        Latin = 1818326126,
        Lepcha = 1818587235,
        Limbu = 1818848610,
        LinearA = 1818848865,
        LinearB = 1818848866,
        Lisu = 1818850165,
        Lycian = 1819894633,
        Lydian = 1819894889,
        Mahajani = 1835100266,
        Makasar = 1835101025,
        Malayalam = 1835825517,
        MalayalamV2 = 1835822386,
        Mandaic = 1835101796,
        Manichaean = 1835101801,
        Marchen = 1835102819,
        MasaramGondi = 1735356013,
        MathematicalAlphanumericSymbols = 1835103336,
        MathematicalNotation = 2053993576,
        Medefaidrin = 1835361382,
        MeeteiMayek = 1836344681,
        MendeKikakui = 1835363940,
        MeroiticCursive = 1835364963,
        MeroiticHieroglyphs = 1835364975,
        Miao = 1886155364,
        Modi = 1836016745,
        Mongolian = 1836019303,
        Mro = 1836216175,
        Multani = 1836412020,
        MusicalSymbols = 1836413795,
        Myanmar = 1836674418,
        MyanmarV2 = 1836674354,
        Nabataean = 1851941236,
        Nandinagari = 1851879012,
        Newa = 1852143457,
        NewTaiLue = 1952541813,
        NKo = 1311206255,
        Nushu = 1853057141,
        NyiakengPuachueHmong = 1752002160,
        Odia = 1869773153,
        OdiaV2 = 1869773106,
        Ogham = 1869046125,
        OlChiki = 1869374315,
        OldItalic = 1769234796,
        OldHungarian = 1752526439,
        OldNorthArabian = 1851880034,
        OldPermic = 1885696621,
        OldPersianCuneiform = 2020631919,
        OldSogdian = 1936680815,
        OldSouthArabian = 1935766114,
        OldTurkic = 1869769576,
        Oriya = 1869773153,
        OriyaV2 = 1869773106,
        Osage = 1869834085,
        Osmanya = 1869835617,
        PahawhHmong = 1752002151,
        Palmyrene = 1885432941,
        PauCinHau = 1885435235,
        PhagsPa = 1885888871,
        Phoenician = 1885892216,
        PsalterPahlavi = 1885891696,
        Rejang = 1919577703,
        Runic = 1920298610,
        Samaritan = 1935764850,
        Saurashtra = 1935766898,
        Sharada = 1936224868,
        Shavian = 1936220535,
        Siddham = 1936286820,
        SignWriting = 1936158327,
        Sinhala = 1936289384,
        Sogdian = 1936680804,
        SoraSompeng = 1936683617,
        Soyombo = 1936685423,
        SumeroAkkadianCuneiform = 2020832632,
        Sundanese = 1937075812,
        SylotiNagri = 1937337455,
        Syriac = 1937338979,
        Tagalog = 1952935015,
        Tagbanwa = 1952540514,
        TaiLe = 1952541797,
        TaiTham = 1818324577,
        TaiViet = 1952544372,
        Takri = 1952541554,
        Tamil = 1952542060,
        TamilV2 = 1953328178,
        Tangut = 1952542311,
        Telugu = 1952803957,
        TeluguV2 = 1952803890,
        Thaana = 1952997729,
        Thai = 1952997737,
        Tibetan = 1953063540,
        Tifinagh = 1952869991,
        Tirhuta = 1953067624,
        Ugaritic = 1969709426,
        Vai = 1986095392,
        Wancho = 2003003503,
        WarangCiti = 2002874977,
        Yi = 2036932640,
        ZanabazarSquare = 2053205602,
    }
    /// <summary>
    /// Internal; its five members are numbered 0 to 4 in declaration order.
    /// </summary>
    internal enum AddinAttribute
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
    }
}
