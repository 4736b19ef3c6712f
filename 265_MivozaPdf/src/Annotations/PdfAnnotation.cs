// Missing from the shipped part: written for the build from its callers. The base of the
// annotations and form widgets: the annotation dictionary (under the names the derived classes
// use: AnnotationDictionary, Dictionary, CosDictionary), the page it is on, its rectangle in standard
// and visual coordinates, flags, contents, the normal appearance, and the hooks the derived
// classes override to load themselves and to rebuild their appearance. CreateFromDictionary makes the
// right annotation object for a dictionary read from a file.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
    public abstract partial class PdfAnnotation
    {
        internal PdfCosDictionary dictionary;
        internal PdfAnnotationAppearance appearance;
        internal PdfAnnotationType annotationType;
        internal bool isStandardAppearance;
        internal PdfPage page;

        /// <summary>A work buffer for color components and coordinates.</summary>
        internal double[] doubleBuffer = new double[32];

        /// <summary>
        /// Used for new annotations. It creates a fresh dictionary with /Type /Annot and sets the
        /// print flag, so the new annotation starts with /F 4, which is bit 3 counted from 1.
        /// </summary>
        protected PdfAnnotation()
        {
            dictionary = new PdfCosDictionaryContainer();
            dictionary[PdfNames.Type] = PdfNames.Annot;
            Print = true;
        }

        /// <summary>
        /// Used when reading a file. It keeps the given dictionary by reference and wraps /AP /N
        /// only when that entry is a stream. A missing /AP, an /AP that is not a dictionary, or an
        /// /N that is not a stream leaves appearance null.
        /// </summary>
        internal PdfAnnotation(PdfCosDictionary annotationDictionary)
        {
            dictionary = annotationDictionary ?? throw new ArgumentNullException(nameof(annotationDictionary));
            var ap = dictionary[PdfNames.AP] as PdfCosDictionary;
            if (ap?[PdfNames.N] is PdfCosStream normal)
                appearance = new PdfAnnotationAppearance(normal);
        }

        /// <summary>The annotation dictionary.</summary>
        internal PdfCosDictionary AnnotationDictionary { get => dictionary; set => dictionary = value; }

        /// <summary>
        /// Dictionary, CosDictionary and AnnotationDictionary all return the same field, so
        /// replacing it through AnnotationDictionary's setter changes what all three return.
        /// </summary>
        internal PdfCosDictionary Dictionary => dictionary;

        public PdfCosDictionary CosDictionary => dictionary;

        public PdfAnnotationType Type => annotationType;

        public PdfPage Page
        {
            get => page;
            internal set => page = value;
        }

        /// <summary>The popup that shows this annotation's text.</summary>
        public PdfPopupAnnotation Popup { get; internal set; }

        /// <summary>The rectangle (/Rect) in standard page coordinates.</summary>
        internal virtual PdfStandardRectangle DisableComponent
        {
            // A missing /Rect, or one that is not an array, reads as an all-zero rectangle rather
            // than null.
            get
            {
                var rect = dictionary[PdfNames.Rect] as PdfCosArray;
                return rect != null ? new PdfStandardRectangle(rect) : new PdfStandardRectangle(0, 0, 0, 0);
            }
            set
            {
                // A null value is ignored, so /Rect can't be removed through this setter; the old
                // value stays.
                if (value != null)
                    dictionary[PdfNames.Rect] = value.SortCommand;
            }
        }

        /// <summary>
        /// Rect and DisplayRectangle both go through the virtual DisableComponent, so a derived
        /// override covers them and VisualRectangle alike.
        /// </summary>
        internal PdfStandardRectangle Rect
        {
            get => DisableComponent;
            set => DisableComponent = value;
        }

        public PdfStandardRectangle DisplayRectangle
        {
            get => DisableComponent;
            set => DisableComponent = value;
        }

        /// <summary>The rectangle in the page's visual coordinates (origin top left).</summary>
        public virtual PdfVisualRectangle VisualRectangle
        {
            // The visual rectangle is never stored: both directions convert to or from
            // DisableComponent using the page, so /Rect stays the only source.
            get => ViewTable.ToVisualRectangle(DisableComponent, page);
            set => DisableComponent = ViewTable.ToStandardRectangle(value, page);
        }

        public virtual string Contents
        {
            // A /Contents that is missing or not a string reads as null. Setting null assigns null
            // to the key.
            get => (dictionary[PdfNames.Contents] as PdfCosString)?.Value;
            set => dictionary[PdfNames.Contents] = value == null ? null : new PdfCosString(value);
        }

        public virtual int Rotation
        {
            // An absent /Rotate reads as 0. The setter always writes a number, so the key exists
            // after any set, even a set to 0.
            get => dictionary.GetIntValOrDefault(PdfNames.Rotate, 0);
            set => dictionary[PdfNames.Rotate] = new PdfCosNumber(value);
        }

        /// <summary>The normal appearance (/AP /N).</summary>
        public virtual PdfAnnotationAppearance NormalAppearance
        {
            get => appearance;
            set
            {
                appearance = value;
                // Null clears the whole /AP entry, not just /N, so any other appearance entries in
                // it are dropped as well.
                if (value == null)
                {
                    dictionary[PdfNames.AP] = null;
                    return;
                }
                // An existing /AP dictionary is reused, so its other entries stay and only /N is
                // replaced. If /AP is missing or is not a dictionary, a new one replaces it.
                var ap = dictionary[PdfNames.AP] as PdfCosDictionary;
                if (ap == null)
                {
                    ap = new PdfCosDictionary();
                    dictionary[PdfNames.AP] = ap;
                }
                ap[PdfNames.N] = value.ContentStreamContainer;
            }
        }

        private int Flags
        {
            // An absent /F reads as 0. Every flag change rewrites /F as a whole number.
            get => dictionary.GetIntValOrDefault(PdfNames.F, 0);
            set => dictionary[PdfNames.F] = new PdfCosNumber(value);
        }

        /// <summary>
        /// Bits are counted from 1. For example, Print (bit 3) tests the mask 1 &lt;&lt; 2 = 4.
        /// With /F 6, bits 2 and 3 are set, so Hidden and Print read true.
        /// </summary>
        private bool GetFlag(int bit) => (Flags & (1 << (bit - 1))) != 0;

        /// <summary>
        /// This reads Flags, sets or clears one bit, and writes the result back, leaving the other
        /// bits as they were. For example, /F 4 with SetFlag(2, true) becomes 6, and SetFlag(3,
        /// false) then gives 2.
        /// </summary>
        private void SetFlag(int bit, bool on) => Flags = on ? Flags | (1 << (bit - 1)) : Flags & ~(1 << (bit - 1));

        public bool Invisible { get => GetFlag(1); set => SetFlag(1, value); }
        public bool Hidden { get => GetFlag(2); set => SetFlag(2, value); }
        public bool Print { get => GetFlag(3); set => SetFlag(3, value); }
        public bool NoZoom { get => GetFlag(4); set => SetFlag(4, value); }
        public bool NoRotate { get => GetFlag(5); set => SetFlag(5, value); }
        public bool NoView { get => GetFlag(6); set => SetFlag(6, value); }
        public bool ReadOnly { get => GetFlag(7); set => SetFlag(7, value); }
        public bool Locked { get => GetFlag(8); set => SetFlag(8, value); }

        /// <summary>Draws the appearance into the page content and removes the annotation's interactivity.</summary>
        public virtual void Flatten(PdfStructureElement structureElement)
        {
            // Without a page or a normal appearance there is nothing to draw, and the call returns
            // at once.
            if (page == null || appearance == null)
                return;
            // The drawing box comes from VisualRectangle, so the appearance is placed by its
            // visual left and top and stretched to the rectangle's width and height.
            PdfVisualRectangle box = VisualRectangle;
            page.Graphics.DrawFormXObject(appearance, box.Left, box.Top, box.Width, box.Height);
        }

        /// <summary>
        /// This passes a null structure element. Because the one-argument form is virtual, a
        /// derived override runs here too.
        /// </summary>
        public void Flatten() => Flatten(null);

        internal virtual void InitProperties()
        {
        }

        internal virtual void InitAdditionalActions()
        {
        }

        /// <summary>Loads what the derived annotation keeps outside its dictionary.</summary>
        internal virtual void LoadFromDictionary()
        {
        }

        /// <summary>Rebuilds the appearance from the annotation's properties.</summary>
        internal virtual void UpdateAppearance()
        {
        }

        /// <summary>
        /// _UpdateAppearance and QuoteMemory both call the virtual UpdateAppearance, so a derived
        /// override runs whichever entry point a caller uses.
        /// </summary>
        internal void _UpdateAppearance() => UpdateAppearance();

        internal void _LoadFromDictionary() => LoadFromDictionary();

        internal void QuoteMemory() => UpdateAppearance();

        /// <summary>Called before a save; annotations without generated appearances do nothing.</summary>
        internal virtual void PrepareForSave(int sessionId)
        {
        }

        /// <summary>The annotation object for a dictionary read from a file.</summary>
        internal static PdfAnnotation CreateFromDictionary(PdfCosDictionary annotation)
        {
            // A missing /Subtype gives an empty string, which reaches the default case. The cases
            // compare names with their leading slash.
            string subtype = annotation.GetKeyValueAsString(PdfNames.Subtype, "");
            // Any unmatched subtype, including an empty one, becomes a PdfMarkupAnnotation, so
            // this method never returns null.
            switch (subtype)
            {
                case "/Text": return new PdfTextAnnotation(annotation);
                case "/FreeText": return new PdfFreeTextAnnotation(annotation);
                case "/Stamp": return new PdfRubberStampAnnotation(annotation);
                case "/Square": return new PdfSquareAnnotation(annotation);
                case "/Circle": return new PdfCircleAnnotation(annotation);
                case "/Line": return new PdfLineAnnotation(annotation);
                case "/Link": return new PdfLinkAnnotation(annotation);
                case "/Ink": return new PdfInkAnnotation(annotation);
                case "/Polygon": return new PdfPolygonAnnotation(annotation);
                case "/PolyLine": return new PdfPolylineAnnotation(annotation);
                case "/Sound": return new PdfSoundAnnotation(annotation);
                case "/Redact": return new PdfRedactionAnnotation(annotation);
                case "/Popup": return new PdfPopupAnnotation(annotation);
                case "/Screen": return new PdfScreenAnnotation(annotation);
                case "/RichMedia": return new PdfRichMediaAnnotation(annotation);
                case "/Widget": return CreateWidget(annotation);
                default: return new PdfMarkupAnnotation(annotation);
            }
        }

        private static PdfAnnotation CreateWidget(PdfCosDictionary widget)
        {
            // A missing /FT gives an empty string and a plain PdfFieldWidget. An /Ff that is
            // missing or not a number gives flags 0.
            string fieldType = ViewTable.GetInheritedValue(widget, PdfNames.FT)?.ToString() ?? "";
            int flags = (ViewTable.GetInheritedValue(widget, PdfNames.Ff) as PdfCosNumber) is PdfCosNumber ff ? (int)ff.Value : 0;
            switch (fieldType)
            {
                case "/Btn":
                    // 1 << 16 = 65536 is tested before 1 << 15 = 32768, so a button with both bits
                    // set becomes a push button. A button with neither bit set becomes a check
                    // box. For example, Ff 49152 (32768 + 16384) gives a radio button.
                    if ((flags & (1 << 16)) != 0)
                        return new PdfPushButtonWidget(widget);
                    if ((flags & (1 << 15)) != 0)
                        return new PdfRadioButtonWidget(widget);
                    return new PdfCheckBoxWidget(widget);
                case "/Tx":
                    return new PdfTextBoxWidget(widget);
                case "/Ch":
                    // 1 << 17 = 131072 selects a combo box; without that bit, a choice field
                    // becomes a list box.
                    if ((flags & (1 << 17)) != 0)
                        return new PdfComboBoxWidget(widget);
                    return new PdfListBoxWidget(widget);
                case "/Sig":
                    return new PdfSignatureWidget(widget);
                default:
                    return new PdfFieldWidget(widget);
            }
        }
    }
}
