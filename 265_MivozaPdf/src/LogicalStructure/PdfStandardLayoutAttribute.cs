using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Represents Layout structure element attribute.
    /// </summary>
    public class PdfStandardLayoutAttribute : PdfStructureElementAttribute
    {
        /// <summary>
        /// Initializes new instance of the <see cref="PdfStandardLayoutAttribute" /> class.
        /// </summary>
        public PdfStandardLayoutAttribute() : base() { CosDictionary[PdfNames.O] = PdfNames.Layout; }

        /// <summary>
        /// Gets or sets the initial placement for the element. This specifies where content is to be placed when it is first generated or imported from an external application.
        /// </summary>
        public PdfStandardLayoutPlacement Placement { get { return PdfEnumHelper.ParseName<PdfStandardLayoutPlacement>(CosDictionary.GetKeyValueAsString(PdfNames.Placement, ""), PdfStandardLayoutPlacement.Inline); } set { CosDictionary[PdfNames.Placement] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the orientation of the inline progression direction within a line of text.
        /// </summary>
        public PdfStandardLayoutWritingMode WritingMode
        {
            // The enum member names differ from the stored abbreviations, so this property maps
            // each value by hand instead of using the generic name parser and the "/" + ToString()
            // pattern the other enum properties use.
            get
            {
                // A missing key yields an empty string, which falls through to the default case.
                // Matching is exact and case-sensitive, and each stored name includes its leading
                // slash. For example, "/lrtb" without the expected capitals is not recognised.
                switch (CosDictionary.GetKeyValueAsString(PdfNames.WritingMode, ""))
                {
                    // The getter and setter tables must stay in step. Each of the eight members
                    // maps to exactly one name and back, so reading a value just written returns
                    // the same member.
                    case "/LrTb": return PdfStandardLayoutWritingMode.LeftToRightTopToBottom;
                    case "/RlTb": return PdfStandardLayoutWritingMode.RightToLeftTopToBottom;
                    case "/TbRl": return PdfStandardLayoutWritingMode.TopToBottomRightToLeft;
                    case "/TbLr": return PdfStandardLayoutWritingMode.TopToBottomLeftToRight;
                    case "/LrBt": return PdfStandardLayoutWritingMode.LeftToRightBottomToTop;
                    case "/RlBt": return PdfStandardLayoutWritingMode.RightToLeftBottomToTop;
                    case "/BtRl": return PdfStandardLayoutWritingMode.BottomToTopRightToLeft;
                    case "/BtLr": return PdfStandardLayoutWritingMode.BottomToTopLeftToRight;
                    // An absent key and any unrecognised name both read as left-to-right,
                    // top-to-bottom, the standard default. A file holding an unknown writing mode
                    // therefore cannot be told apart from one with no entry.
                    default: return PdfStandardLayoutWritingMode.LeftToRightTopToBottom;
                }
            }
            // The setter always stores an explicit name, even for the default value. It never
            // removes the key, so setting the default still adds an entry to the dictionary.
            set
            {
                // This starting value applies when the switch matches no case. That happens for an
                // integer cast to the enum that is not a defined member, which is then written as
                // "/LrTb".
                string name = "/LrTb";

                // There is no default case here, so the value assigned above is the only fallback.
                switch (value)
                {
                    case PdfStandardLayoutWritingMode.LeftToRightTopToBottom: name = "/LrTb"; break;
                    case PdfStandardLayoutWritingMode.RightToLeftTopToBottom: name = "/RlTb"; break;
                    case PdfStandardLayoutWritingMode.TopToBottomRightToLeft: name = "/TbRl"; break;
                    case PdfStandardLayoutWritingMode.TopToBottomLeftToRight: name = "/TbLr"; break;
                    case PdfStandardLayoutWritingMode.LeftToRightBottomToTop: name = "/LrBt"; break;
                    case PdfStandardLayoutWritingMode.RightToLeftBottomToTop: name = "/RlBt"; break;
                    case PdfStandardLayoutWritingMode.BottomToTopRightToLeft: name = "/BtRl"; break;
                    case PdfStandardLayoutWritingMode.BottomToTopLeftToRight: name = "/BtLr"; break;
                }

                // Any existing entry is replaced with a new name object on each assignment.
                CosDictionary[PdfNames.WritingMode] = new PdfCosName(name);
            }
        }

        /// <summary>
        /// Gets or sets the background colour of the element.
        /// </summary>
        public PdfRgbColor BackgroundColor { get { PdfRgbColor result = null; PdfCosArray array = CosDictionary[PdfNames.BackgroundColor] as PdfCosArray; if (array != null) { if (array.Length == 3) { var values = array.ToDoubleArray(); result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5)); } } return result; } set { CosDictionary[PdfNames.BackgroundColor] = value == null ? null : new PdfCosArray(value.NormalizedValues); } }

        /// <summary>
        /// Gets or sets the border colour.
        /// </summary>
        public PdfRgbColor BorderColor { get { PdfRgbColor result = null; PdfCosArray array = CosDictionary[PdfNames.BorderColor] as PdfCosArray; if (array != null) { if (array.Length == 3) { var values = array.ToDoubleArray(); result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5)); } } return result; } set { CosDictionary[PdfNames.BorderColor] = value == null ? null : new PdfCosArray(value.NormalizedValues); } }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        public PdfStandardLayoutBorderStyle BorderStyle { get { return PdfEnumHelper.ParseName<PdfStandardLayoutBorderStyle>(CosDictionary.GetKeyValueAsString(PdfNames.BorderStyle, ""), PdfStandardLayoutBorderStyle.None); } set { CosDictionary[PdfNames.BorderStyle] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the border thickness.
        /// </summary>
        public double BorderThickness { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.BorderThickness] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.BorderThickness] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the padding size. Padding is an optically invisible area surrounding a box’s content.
        /// </summary>
        public double Padding { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.Padding] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.Padding] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the colour of the text or line art.
        /// </summary>
        public PdfRgbColor Color { get { PdfRgbColor result = null; PdfCosArray array = CosDictionary[PdfNames.Color] as PdfCosArray; if (array != null) { if (array.Length == 3) { var values = array.ToDoubleArray(); result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5)); } } return result; } set { CosDictionary[PdfNames.Color] = value == null ? null : new PdfCosArray(value.NormalizedValues); } }

        /// <summary>
        /// Gets or sets the spacing before the border and padding areas, in an appropriate block-direction measure.
        /// </summary>
        public double SpaceBefore { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.SpaceBefore] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.SpaceBefore] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the spacing after the border and padding areas, in an appropriate block-direction measure.
        /// </summary>
        public double SpaceAfter { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.SpaceAfter] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.SpaceAfter] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the distance from the enclosing reference area’s start edge to the start edge of the content, border, or padding area, in an appropriate inline-direction measure.
        /// </summary>
        public double StartIndent { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.StartIndent] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.StartIndent] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the distance from the enclosing reference area’s end edge to the end edge of the content, border, or padding area, in an appropriate inline-direction measure.
        /// </summary>
        public double EndIndent { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.EndIndent] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.EndIndent] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the additional distance from the start edge of the content rectangle to the start edge of the first formatted line.
        /// </summary>
        public double TextIndent { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.TextIndent] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.TextIndent] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the alignment of lines within a block in inline progression direction.
        /// </summary>
        public PdfStandardLayoutTextAlign TextAlign { get { return PdfEnumHelper.ParseName<PdfStandardLayoutTextAlign>(CosDictionary.GetKeyValueAsString(PdfNames.TextAlign, ""), PdfStandardLayoutTextAlign.Start); } set { CosDictionary[PdfNames.TextAlign] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the bounding box of the content area.
        /// </summary>
        public PdfStandardRectangle BoundingBox { get { PdfStandardRectangle result = null; var array = CosDictionary[PdfNames.BBox] as PdfCosArray; if (array != null) { if (array.Length == 4) { array.ToDoubleArray(); result = new PdfStandardRectangle(array.ToDoubleArray()); } } return result; } set { CosDictionary[PdfNames.BBox] = value == null ? null : value.CosArray; } }

        /// <summary>
        /// Gets or sets the width of the content area.
        /// </summary>
        public double Width { get { double result = -1; PdfCosNumber number = CosDictionary[PdfNames.Width] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { if (value < 0) { CosDictionary[PdfNames.Width] = new PdfCosName("/Auto"); } else { CosDictionary[PdfNames.Width] = new PdfCosNumber(value); } } }

        /// <summary>
        /// Gets or sets the height of the content area.
        /// </summary>
        public double Height { get { double result = -1; PdfCosNumber number = CosDictionary[PdfNames.Height] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { if (value < 0) { CosDictionary[PdfNames.Height] = new PdfCosName("/Auto"); } else { CosDictionary[PdfNames.Height] = new PdfCosNumber(value); } } }

        /// <summary>
        /// Gets or sets the alignment of the block relative to the parent in the block progression direction.
        /// A block element’s allocation rectangle shall be the smallest rectangle enclosing its content and shall be expanded as needed to accommodate markers, borders, and padding.
        /// </summary>
        public PdfStandardLayoutBlockAlign BlockAlign { get { return PdfEnumHelper.ParseName<PdfStandardLayoutBlockAlign>(CosDictionary.GetKeyValueAsString(PdfNames.BlockAlign, ""), PdfStandardLayoutBlockAlign.Before); } set { CosDictionary[PdfNames.BlockAlign] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the alignment of the element relative to its parent in the inline progression direction.
        /// </summary>
        public PdfStandardLayoutInlineAlign InlineAlign { get { return PdfEnumHelper.ParseName<PdfStandardLayoutInlineAlign>(CosDictionary.GetKeyValueAsString(PdfNames.InlineAlign, ""), PdfStandardLayoutInlineAlign.Start); } set { CosDictionary[PdfNames.InlineAlign] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the border style before, after, start, and end table cell bounding box edges.
        /// </summary>
        public PdfStandardLayoutBorderStyle TableCellBorderStyle { get { return PdfEnumHelper.ParseName<PdfStandardLayoutBorderStyle>(CosDictionary.GetKeyValueAsString(PdfNames.TBorderStyle, ""), PdfStandardLayoutBorderStyle.None); } set { CosDictionary[PdfNames.TBorderStyle] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the amount of padding, in points, added inside the table cell border on each side.
        /// </summary>
        public double TableCellPadding { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.TPadding] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.TPadding] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the shift of the baseline for a glyph, in points.
        /// </summary>
        /// <remarks>The baseline shift is a distance measured from a text element’s inherited baseline to its new position.
        /// Positive values shall indicate a shift upward for horizontal text and to the right for vertical text.</remarks>
        public double BaselineShift { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.BaselineShift] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.BaselineShift] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the height of a line in points.
        /// </summary>
        public double LineHeight { get { double result = -1; PdfCosNumber number = CosDictionary[PdfNames.LineHeight] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { if (value <= -2) { CosDictionary[PdfNames.LineHeight] = new PdfCosName("/Normal"); } else if (value <= 0) { CosDictionary[PdfNames.LineHeight] = new PdfCosName("/Auto"); } else { CosDictionary[PdfNames.LineHeight] = new PdfCosNumber(value); } } }

        /// <summary>
        /// Gets or sets the presence or absence of subscript or superscript formatting for text.
        /// </summary>
        public PdfStandardLayoutTextPosition TextPosition
        {
            // As with the writing mode, the stored names "/Sub" and "/Sup" do not match the member
            // names Subscript and Superscript. Building the name from ToString() would write names
            // the getter never recognises.
            get
            {
                // A missing key reads as an empty string and lands in the default case. Only
                // exact, case-sensitive names with the leading slash are matched.
                switch (CosDictionary.GetKeyValueAsString(PdfNames.TextPosition, ""))
                {
                    // This explicit case gives the same result as the default. Reading therefore
                    // cannot distinguish a stored "/Normal", an absent key and an unknown name.
                    case "/Normal": return PdfStandardLayoutTextPosition.Normal;
                    case "/Sub": return PdfStandardLayoutTextPosition.Subscript;
                    case "/Sup": return PdfStandardLayoutTextPosition.Superscript;
                    // Any unrecognised or absent value is reported as normal text, which is the
                    // standard default for this attribute.
                    default: return PdfStandardLayoutTextPosition.Normal;
                }
            }
            // The setter always writes a name, including "/Normal". Setting the default leaves an
            // explicit entry in the dictionary rather than clearing the key.
            set
            {
                // This fallback covers values outside the three defined members, such as an
                // arbitrary integer cast to the enum, so those are stored as "/Normal".
                string name = "/Normal";

                switch (value)
                {
                    // These three mappings must mirror the getter cases above, so that a written
                    // value reads back as the same member.
                    case PdfStandardLayoutTextPosition.Normal: name = "/Normal"; break;
                    case PdfStandardLayoutTextPosition.Subscript: name = "/Sub"; break;
                    case PdfStandardLayoutTextPosition.Superscript: name = "/Sup"; break;
                }

                // Assignment replaces any earlier entry for the key with a new name object.
                CosDictionary[PdfNames.TextPosition] = new PdfCosName(name);
            }
        }

        /// <summary>
        /// Gets or sets the colour of the text decoration.
        /// </summary>
        public PdfRgbColor TextDecorationColor { get { PdfRgbColor result = null; PdfCosArray array = CosDictionary[PdfNames.TextDecorationColor] as PdfCosArray; if (array != null) { if (array.Length == 3) { var values = array.ToDoubleArray(); result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5)); } } return result; } set { CosDictionary[PdfNames.TextDecorationColor] = value == null ? null : new PdfCosArray(value.NormalizedValues); } }

        /// <summary>
        /// Gets or sets the thickness, or width, of the glyph stokes for text decoration.
        /// </summary>
        public double TextDecorationThickness { get { double result = 0; PdfCosNumber number = CosDictionary[PdfNames.TextDecorationThickness] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { if (value < 0) { value = 0; } CosDictionary[PdfNames.TextDecorationThickness] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the set of line stroking properties for text decorations.
        /// </summary>
        public PdfStandardLayoutTextDecorationType TextDecorationType { get { return PdfEnumHelper.ParseName<PdfStandardLayoutTextDecorationType>(CosDictionary.GetKeyValueAsString(PdfNames.TextDecorationType, ""), PdfStandardLayoutTextDecorationType.None); } set { CosDictionary[PdfNames.TextDecorationType] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the alignment of ruby text within the ruby span along its inline progression direction.
        /// </summary>
        public PdfStandardLayoutRubyAlign RubyAlign { get { return PdfEnumHelper.ParseName<PdfStandardLayoutRubyAlign>(CosDictionary.GetKeyValueAsString(PdfNames.RubyAlign, ""), PdfStandardLayoutRubyAlign.Distribute); } set { CosDictionary[PdfNames.RubyAlign] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the overall position of the ruby text for a particular ruby structure element.
        /// </summary>
        public PdfStandardLayoutRubyPosition RubyPosition { get { return PdfEnumHelper.ParseName<PdfStandardLayoutRubyPosition>(CosDictionary.GetKeyValueAsString(PdfNames.RubyPosition, ""), PdfStandardLayoutRubyPosition.Before); } set { CosDictionary[PdfNames.RubyPosition] = new PdfCosName("/" + value.ToString()); } }

        /// <summary>
        /// Gets or sets the rotation of glyphs within an inline text element, with respect to the directionality of its line and its inline-progression direction. 
        /// This is used, for example, for Asian scripts.
        /// </summary>
        public int GlyphOrientationVertical { get { int result = -1; PdfCosNumber number = CosDictionary[PdfNames.GlyphOrientationVertical] as PdfCosNumber; if (number != null) { result = (int)number.Value; } return result; } set { if (value < 0) { CosDictionary[PdfNames.GlyphOrientationVertical] = new PdfCosName("/Auto"); } else { CosDictionary[PdfNames.GlyphOrientationVertical] = new PdfCosNumber(value); } } }

        /// <summary>
        /// Gets or sets the number of columns into which content is to flow.
        /// </summary>
        public int ColumnCount { get { int result = 1; PdfCosNumber number = CosDictionary[PdfNames.ColumnCount] as PdfCosNumber; if (number != null) { result = (int)number.Value; } return result; } set { CosDictionary[PdfNames.ColumnCount] = value < 1 ? null : new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the gap between columns of text.
        /// </summary>
        public double ColumnGap { get { double result = 1; PdfCosNumber number = CosDictionary[PdfNames.ColumnGap] as PdfCosNumber; if (number != null) { result = number.Value; } return result; } set { CosDictionary[PdfNames.ColumnGap] = new PdfCosNumber(value); } }

        /// <summary>
        /// Gets or sets the column widths. The number of widths in the set establishes the number of columns.
        /// </summary>
        public double[] ColumnWidths { get { double[] result = null; PdfCosNumber buffer = CosDictionary[PdfNames.ColumnWidths] as PdfCosNumber; if (buffer != null) { result = new double[] { buffer.Value }; } else { PdfCosArray array = CosDictionary[PdfNames.ColumnWidths] as PdfCosArray; if (array != null) { result = array.ToDoubleArray(); } } return result; } set { if (value == null || value.Length == 0) { CosDictionary[PdfNames.ColumnWidths] = null; } else if (value.Length == 1) { CosDictionary[PdfNames.ColumnWidths] = new PdfCosNumber(value[0]); } else { CosDictionary[PdfNames.ColumnWidths] = new PdfCosArray(value); } } }
    }
}
