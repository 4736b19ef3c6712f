using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Annotation Tools configuration settings used 
    /// by the Scan and Image Viewer 
    /// </summary>
    public sealed class AnnotationToolsConfiguration
    {
        /// <summary>
        /// Use this value to specify the constant Blue
        /// </summary>
        private const int BLUE = 0x0000ff; //  (255).

        /// <summary>
        /// Use this value to specify the constant Red
        /// </summary>
        private const int RED = 0xff0000; //   (255*256^2+0*256+0).

        /// <summary>
        /// Use this value to specify the constant White
        /// </summary>
        private const int WHITE = 0xffffff; //(255*256^2+255*256+255).

        /// <summary>
        /// Use this value to specify the constant Yello.
        /// </summary>
        private const int YELLOW = 0xffff00; // (255*256^2+255*256+0).

        /// <summary>
        /// Stamp tool back style.
        /// </summary>
        public AnnotationBackStyles StampToolBackStyle { get; set; }

        /// <summary>
        /// Deep clone this <see cref="AnnotationToolsConfiguration"/>.
        /// 
        /// The returned <see cref="AnnotationToolsConfiguration"/> is completely disconnected from this one. Changes to 
        /// one will not effect the other.
        /// </summary>
        /// <returns>Clone of this <see cref="AnnotationToolsConfiguration"/>.</returns>
        public AnnotationToolsConfiguration DeepClone()
        {
            // MemberwiseClone copies every value-type and enum setting, and it also copies the
            // colour and size integers, so only reference-typed members need replacing below. Any
            // new reference-typed property added to this class must be given its own copy here
            // too, or the clone and the original will share it.
            var clone = ((AnnotationToolsConfiguration)MemberwiseClone());

            // The three font objects start out as separate instances, but MemberwiseClone would
            // leave the clone pointing at this object's fonts. Each is deep-cloned so that
            // changing a font on one configuration does not alter the other. A null font here
            // throws a NullReferenceException.
            clone.StampToolFont = StampToolFont.DeepClone();
            // ToList creates a new list that holds the same string references. That is enough
            // because strings are immutable. Adding to or removing from either list's recent text
            // then leaves the other list unaffected.
            clone.StampToolRecentText = StampToolRecentText.ToList();
            clone.StickyFont = StickyFont.DeepClone();
            clone.TextToolFont = TextToolFont.DeepClone();
            
            // The clone keeps its own copies of the fonts and the recent text list. Every other
            // member is a value type and was copied by MemberwiseClone.
            return clone;
        }

        /// <summary>
        /// Ellipse tool background style.
        /// </summary>
        public AnnotationBackStyles EllipseToolBackStyle { get; set; }

        /// <summary>
        /// Ellipse tool fill colour.
        /// </summary>
        public int EllipseToolFillColour { get; set; } = WHITE;

        /// <summary>
        /// Ellipse tool colour.
        /// </summary>
        public int EllipseToolPenColour { get; set; } = RED;

        /// <summary>
        /// Ellipse tool pen size.
        /// </summary>
        public int EllipseToolPenSize { get; set; } = 1;

        /// <summary>
        /// Freehand pen colour.
        /// </summary>
        public int FreehandPenColour { get; set; } = RED;

        /// <summary>
        /// Freehand pen fill style.
        /// </summary>
        public AnnotationFillStyles FreehandPenFillStyle { get; set; }

        /// <summary>
        /// Freehand pen tool size.
        /// </summary>
        public int FreehandPenSize { get; set; } = 1;

        /// <summary>
        /// Highlighter pen colour.
        /// </summary>
        public int HighlightPenColour { get; set; } = RED;

        /// <summary>
        /// Highlight pen fill style.
        /// </summary>
        public AnnotationFillStyles HighlightPenFillStyle { get; set; } = AnnotationFillStyles.Translucent;

        /// <summary>
        /// Highlight pen pen size.
        /// </summary>
        public int HighlightPenSize { get; set; } = 40;

        /// <summary>
        /// keep Stamp tools selected for more annotations.
        /// </summary>
        public bool KeepStampToolSelected { get; set; }

        /// <summary>
        /// Line tool colour.
        /// </summary>
        public int LineToolPenColour { get; set; } = RED;

        /// <summary>
        /// Line tool fill style.
        /// </summary>
        public AnnotationFillStyles LineToolPenFillStyle { get; set; }

        /// <summary>
        /// Line tool style.
        /// </summary>
        public AnnotationLineStyles LineToolPenStyle { get; set; }

        /// <summary>
        /// Line tool size.
        /// </summary>
        public int LineToolPenSize { get; set; } = 1;

        /// <summary>
        /// Rectangle tool background fill colour.
        /// </summary>
        public int RectangleToolFillColour { get; set; } = YELLOW;

        /// <summary>
        /// Rectangle background style.
        /// </summary>
        public AnnotationBackStyles RectangleToolBackStyle { get; set; }

        /// <summary>
        /// Rectangle pen tool colour.
        /// </summary>
        public int RectangleToolPenColour { get; set; } = WHITE;

        /// <summary>
        /// Rectangle pen size.
        /// </summary>
        public int RectangleToolPenSize { get; set; } = 1;

        /// <summary>
        /// Rectangle recent.
        /// </summary>
        public int RectangleToolRecent { get; set; } = 1;

        /// <summary>
        /// Stamp tool background colour.
        /// </summary>
        public int StampToolBackColour { get; set; } = WHITE;

        /// <summary>
        /// Stamp tool font.
        /// </summary>
        public AnnotationFontConfiguration StampToolFont { get; set; } = new AnnotationFontConfiguration();

        /// <summary>
        /// Stamp tool pen colour.
        /// </summary>
        public int StampToolPenColour { get; set; } = WHITE;

        /// <summary>
        /// Stamp tool size.
        /// </summary>
        public int StampToolPenSize { get; set; } = 1;

        /// <summary>
        /// Stamp tool recent text.
        /// </summary>
        public List<string> StampToolRecentText { get; set; } = new List<string>();

        /// <summary>
        /// Stamp tool text colour.
        /// </summary>
        public int StampToolTextColour { get; set; } = BLUE;

        /// <summary>
        /// Sticky background colour.
        /// </summary>
        public int StickyBackColour { get; set; } = WHITE;

        /// <summary>
        /// Sticky font.
        /// </summary>
        public AnnotationFontConfiguration StickyFont { get; set; } = new AnnotationFontConfiguration();

        /// <summary>
        /// Sticky pen colour.
        /// </summary>
        public int StickyPenColour { get; set; } = WHITE;

        /// <summary>
        /// Sticky pen size.
        /// </summary>
        public int StickyPenSize { get; set; } = 1;

        /// <summary>
        /// Sticky Text colour.
        /// </summary>
        public int StickyTextColour { get; set; } = BLUE;

        /// <summary>
        /// Text tool back colour.
        /// </summary>
        public int TextToolBackColour { get; set; } = WHITE;

        /// <summary>
        /// Text background style.
        /// </summary>
        public AnnotationBackStyles TextToolBackStyle { get; set; } = AnnotationBackStyles.Translucent;

        /// <summary>
        /// Text tool font configuration.
        /// </summary>
        public AnnotationFontConfiguration TextToolFont { get; set; } = new AnnotationFontConfiguration();

        /// <summary>
        /// Text tool pen colour.
        /// </summary>
        public int TextToolPenColour { get; set; } = WHITE;

        /// <summary>
        /// Text tool pen size.
        /// </summary>
        public int TextToolPenSize { get; set; } = 1;

        /// <summary>
        /// Text tool text colour.
        /// </summary>
        public int TextToolTextColour { get; set; } = BLUE;

    }
}
