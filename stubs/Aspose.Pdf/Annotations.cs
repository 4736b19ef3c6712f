// Stand-in for Aspose.PDF (paid, not served for use here): page annotations (links, redactions,
// free text), their selection and applying a redaction. The annotations are the page's /Annots
// dictionaries, read and written with PDFsharp; Redact() takes the text that starts inside the
// area out of the page's content stream (text in form XObjects is not reached) and paints the
// area over, as a redaction does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;

namespace Aspose.Pdf.Annotations
{
    public enum Justification
    {
        Left,
        Centered,
        Right
    }

    public class Border
    {
        public Border(Annotation annotation)
        {
        }

        /// <summary>
        /// Width is only stored here and never written to the annotation's dictionary or drawn,
        /// unlike Aspose.PDF, where it sets the width of the annotation's border.
        /// </summary>
        public double Width { get; set; } = 1;
    }

    public class DefaultAppearance
    {
        public DefaultAppearance(string fontName, double fontSize, System.Drawing.Color textColor)
        {
            FontName = fontName;
            FontSize = fontSize;
            TextColor = textColor;
        }

        public string FontName { get; }
        public double FontSize { get; }
        public System.Drawing.Color TextColor { get; set; }
    }

    public class TextStyle
    {
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;
    }

    public abstract class PdfAction
    {
    }

    public class GoToURIAction : PdfAction
    {
        public GoToURIAction(string uri)
        {
            URI = uri;
        }

        public string URI { get; set; }
    }

    /// <summary>An annotation of a page; once added, its settings are written to its /Annots dictionary.</summary>
    public abstract class Annotation
    {
        private Rectangle _rect;
        private string _contents;
        private string _name;
        private Color _color;

        protected Annotation(Page page, Rectangle rect)
        {
            Page = page;
            _rect = rect;
            Border = new Border(this);
        }

        internal abstract string Subtype { get; }

        internal Page Page { get; private set; }

        internal PdfDictionary Dictionary { get; private set; }

        public Rectangle Rect
        {
            get => _rect;
            set { _rect = value; Write(); }
        }

        public string Contents
        {
            get => _contents;
            set { _contents = value; Write(); }
        }

        public string Name
        {
            get => _name;
            set { _name = value; Write(); }
        }

        public Color Color
        {
            get => _color;
            set { _color = value; Write(); }
        }

        public Border Border { get; }

        public HorizontalAlignment TextHorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        internal void Attach(Page page, PdfDictionary dictionary)
        {
            Page = page;
            Dictionary = dictionary;
            Write();
        }

        internal void Detach()
        {
            if (Dictionary == null)
                return;
            var annots = Page.Inner.Elements.GetArray("/Annots");
            if (annots != null)
            {
                for (int i = annots.Elements.Count - 1; i >= 0; i--)
                {
                    var item = annots.Elements[i];
                    if (ReferenceEquals(item, Dictionary) || item is PdfSharp.Pdf.Advanced.PdfReference r && ReferenceEquals(r.Value, Dictionary))
                        annots.Elements.RemoveAt(i);
                }
            }
            Dictionary = null;
        }

        /// <summary>Writes the annotation's settings into its dictionary (once it has one).</summary>
        protected void Write()
        {
            if (Dictionary == null)
                return;
            Dictionary.Elements.SetName("/Type", "/Annot");
            Dictionary.Elements.SetName("/Subtype", Subtype);
            if (_rect != null)
                Dictionary.Elements["/Rect"] = new PdfArray(Page.Document.Inner, new PdfReal(_rect.LLX), new PdfReal(_rect.LLY), new PdfReal(_rect.URX), new PdfReal(_rect.URY));
            if (_contents != null)
                Dictionary.Elements.SetString("/Contents", _contents);
            if (_name != null)
                Dictionary.Elements.SetString("/NM", _name);
            if (_color != null)
                Dictionary.Elements["/C"] = ColorArray(_color);
            WriteOwn(Dictionary);
        }

        protected virtual void WriteOwn(PdfDictionary dictionary)
        {
        }

        internal PdfArray ColorArray(Color color) =>
            new PdfArray(Page.Document.Inner, new PdfReal(color.R / 255.0), new PdfReal(color.G / 255.0), new PdfReal(color.B / 255.0));

        internal static XColor ToXColor(Color color) => XColor.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>The annotation's rectangle in the top-left based coordinates of XGraphics.</summary>
        internal XRect DrawingRect()
        {
            var box = Page.Inner.MediaBox;
            return new XRect(_rect.LLX - box.X1, box.Y2 - _rect.URY, _rect.Width, _rect.Height);
        }

        internal static XStringFormat Format(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            var format = new XStringFormat
            {
                Alignment = horizontal == HorizontalAlignment.Center ? XStringAlignment.Center
                    : horizontal == HorizontalAlignment.Right ? XStringAlignment.Far : XStringAlignment.Near,
                LineAlignment = vertical == VerticalAlignment.Center ? XLineAlignment.Center
                    : vertical == VerticalAlignment.Bottom ? XLineAlignment.Far : XLineAlignment.Near
            };
            return format;
        }
    }

    public class LinkAnnotation : Annotation
    {
        public LinkAnnotation(Page page, Rectangle rect) : base(page, rect)
        {
        }

        internal override string Subtype => "/Link";

        public PdfAction Action { get; set; }

        protected override void WriteOwn(PdfDictionary dictionary)
        {
            if (Action is GoToURIAction uri)
            {
                var action = new PdfDictionary(Page.Document.Inner);
                action.Elements.SetName("/S", "/URI");
                action.Elements.SetString("/URI", uri.URI ?? string.Empty);
                dictionary.Elements["/A"] = action;
            }
        }
    }

    public class RedactionAnnotation : Annotation
    {
        private Color _fillColor;
        private Color _borderColor;
        private string _overlayText;
        private string _title;
        private string _defaultAppearance;

        public RedactionAnnotation(Page page, Rectangle rect) : base(page, rect)
        {
        }

        internal override string Subtype => "/Redact";

        public Color FillColor
        {
            get => _fillColor;
            set { _fillColor = value; Write(); }
        }

        public Color BorderColor
        {
            get => _borderColor;
            set { _borderColor = value; Write(); }
        }

        public string OverlayText
        {
            get => _overlayText;
            set { _overlayText = value; Write(); }
        }

        public string Title
        {
            get => _title;
            set { _title = value; Write(); }
        }

        /// <summary>The PDF default-appearance string (/DA), e.g. "1 0 0 RG /Helvetica 10 Tf".</summary>
        public string DefaultAppearance
        {
            get => _defaultAppearance;
            set { _defaultAppearance = value; Write(); }
        }

        public HorizontalAlignment TextAlignment { get; set; }

        protected override void WriteOwn(PdfDictionary dictionary)
        {
            if (_fillColor != null)
                dictionary.Elements["/IC"] = ColorArray(_fillColor);
            if (_overlayText != null)
                dictionary.Elements.SetString("/OverlayText", _overlayText);
            if (_title != null)
                dictionary.Elements.SetString("/T", _title);
            if (_defaultAppearance != null)
                dictionary.Elements.SetString("/DA", _defaultAppearance);
        }

        /// <summary>
        /// Applies the redaction: every text-showing operator whose start lies inside the area is
        /// taken out of the page's content, the area is painted with the fill colour, and the
        /// annotation leaves the page.
        /// </summary>
        public void Redact()
        {
            var page = Page.Inner;
            var area = Rect;
            // Only text-showing operators in the page's own content stream are dropped, and a run
            // that merely crosses into the area from outside stays. Images and vector paths under
            // the area remain in the page. Aspose.PDF's redaction also takes out the images and
            // graphics that lie in the area.
            var content = ContentReader.ReadContent(page);
            var kept = new CSequence();
            var ctm = Matrix3x2.Identity;
            var stack = new Stack<Matrix3x2>();
            var tlm = Matrix3x2.Identity;
            var tm = Matrix3x2.Identity;
            double leading = 0;

            foreach (var item in content)
            {
                if (item is not COperator op)
                {
                    kept.Add(item);
                    continue;
                }

                var o = op.Operands;
                bool drop = false;
                switch (op.Name)
                {
                    case "q":
                        stack.Push(ctm);
                        break;
                    case "Q":
                        if (stack.Count > 0)
                            ctm = stack.Pop();
                        break;
                    case "cm":
                        ctm = MatrixOf(o) * ctm;
                        break;
                    case "BT":
                        tlm = tm = Matrix3x2.Identity;
                        break;
                    case "Tm":
                        tlm = tm = MatrixOf(o);
                        break;
                    case "Td":
                        tlm = tm = Matrix3x2.CreateTranslation((float)Num(o, 0), (float)Num(o, 1)) * tlm;
                        break;
                    case "TD":
                        leading = -Num(o, 1);
                        tlm = tm = Matrix3x2.CreateTranslation((float)Num(o, 0), (float)Num(o, 1)) * tlm;
                        break;
                    case "TL":
                        leading = Num(o, 0);
                        break;
                    case "T*":
                        tlm = tm = Matrix3x2.CreateTranslation(0, (float)-leading) * tlm;
                        break;
                    case "Tj":
                    case "TJ":
                        drop = Inside(tm * ctm, area);
                        break;
                    case "'":
                    case "\"":
                        tlm = tm = Matrix3x2.CreateTranslation(0, (float)-leading) * tlm;
                        if (Inside(tm * ctm, area))
                        {
                            // The line move stays; only the text goes.
                            kept.Add(OpCodes.OperatorFromName("T*"));
                            drop = true;
                        }
                        break;
                }

                if (!drop)
                    kept.Add(op);
            }

            page.Contents.ReplaceContent(kept);

            using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                gfx.DrawRectangle(new XSolidBrush(ToXColor(FillColor ?? Color.Black)), DrawingRect());
                if (!string.IsNullOrEmpty(OverlayText))
                {
                    var colour = Color ?? Color.White;
                    gfx.DrawString(OverlayText, new XFont("Helvetica", 10), new XSolidBrush(ToXColor(colour)), DrawingRect(),
                        Format(TextHorizontalAlignment, VerticalAlignment));
                }
            }

            Detach();
        }

        private static Matrix3x2 MatrixOf(CSequence operands) =>
            new Matrix3x2((float)Num(operands, 0), (float)Num(operands, 1), (float)Num(operands, 2),
                (float)Num(operands, 3), (float)Num(operands, 4), (float)Num(operands, 5));

        private static double Num(CSequence operands, int index)
        {
            if (index >= operands.Count)
                return 0;
            return operands[index] switch
            {
                CReal r => r.Value,
                CInteger i => i.Value,
                _ => 0
            };
        }

        private static bool Inside(Matrix3x2 m, Rectangle area)
        {
            double x = m.M31, y = m.M32;
            return x >= area.LLX && x <= area.URX && y >= area.LLY && y <= area.URY;
        }
    }

    public class FreeTextAnnotation : Annotation
    {
        private readonly DefaultAppearance _appearance;

        public FreeTextAnnotation(Page page, Rectangle rect, DefaultAppearance appearance) : base(page, rect)
        {
            _appearance = appearance;
            TextStyle = new TextStyle { Color = appearance?.TextColor ?? System.Drawing.Color.Black };
        }

        internal override string Subtype => "/FreeText";

        public TextStyle TextStyle { get; }

        public Justification Justification { get; set; }

        protected override void WriteOwn(PdfDictionary dictionary)
        {
            if (_appearance != null)
                dictionary.Elements.SetString("/DA", $"/{_appearance.FontName} {_appearance.FontSize} Tf");
            dictionary.Elements.SetInteger("/Q", (int)Justification);
        }

        /// <summary>Draws the text into the page's content and takes the annotation off the page.</summary>
        public void Flatten()
        {
            var c = TextStyle.Color;
            using (var gfx = XGraphics.FromPdfPage(Page.Inner, XGraphicsPdfPageOptions.Append))
            {
                gfx.DrawString(Contents ?? string.Empty, new XFont(_appearance?.FontName ?? "Helvetica", _appearance?.FontSize ?? 10),
                    new XSolidBrush(XColor.FromArgb(c.A, c.R, c.G, c.B)), DrawingRect(), Format(TextHorizontalAlignment, VerticalAlignment));
            }
            Detach();
        }
    }

    /// <summary>The annotations of a page: those read from its /Annots and those added.</summary>
    public class AnnotationCollection : IEnumerable<Annotation>
    {
        private readonly Page _page;

        internal AnnotationCollection(Page page)
        {
            _page = page;
        }

        public void Add(Annotation annotation)
        {
            var document = _page.Document.Inner;
            var dictionary = new PdfDictionary(document);
            document.Internals.AddObject(dictionary);
            var annots = _page.Inner.Elements.GetArray("/Annots");
            if (annots == null)
            {
                annots = new PdfArray(document);
                _page.Inner.Elements["/Annots"] = annots;
            }
            annots.Elements.Add(dictionary.Reference);
            annotation.Attach(_page, dictionary);
        }

        public int Count => Read().Count();

        public IEnumerator<Annotation> GetEnumerator() => Read().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private IEnumerable<Annotation> Read()
        {
            var annots = _page.Inner.Elements.GetArray("/Annots");
            if (annots == null)
                yield break;
            foreach (var item in annots.Elements)
            {
                var dictionary = item is PdfSharp.Pdf.Advanced.PdfReference r ? r.Value as PdfDictionary : item as PdfDictionary;
                if (dictionary == null)
                    continue;
                var annotation = FromDictionary(dictionary);
                if (annotation != null)
                    yield return annotation;
            }
        }

        private Annotation FromDictionary(PdfDictionary dictionary)
        {
            var subtype = dictionary.Elements.GetName("/Subtype");
            var rect = dictionary.Elements.GetArray("/Rect");
            var rectangle = rect != null && rect.Elements.Count == 4
                ? new Rectangle(rect.Elements.GetReal(0), rect.Elements.GetReal(1), rect.Elements.GetReal(2), rect.Elements.GetReal(3), true)
                : Rectangle.Trivial;
            Annotation annotation;
            switch (subtype)
            {
                case "/Link":
                    var link = new LinkAnnotation(_page, rectangle);
                    var action = dictionary.Elements.GetDictionary("/A");
                    if (action != null && action.Elements.GetName("/S") == "/URI")
                        link.Action = new GoToURIAction(action.Elements.GetString("/URI"));
                    annotation = link;
                    break;
                case "/Redact":
                    annotation = new RedactionAnnotation(_page, rectangle);
                    break;
                // Only link and redaction entries become annotations here. Free text and every
                // other subtype are skipped, so Count and enumeration leave them out, unlike
                // Aspose.PDF, whose collection lists every annotation on the page.
                default:
                    return null;
            }
            annotation.Attach(_page, dictionary);
            return annotation;
        }
    }

    /// <summary>Selects the annotations of a page that are of the kind of the one it was made with.</summary>
    public class AnnotationSelector
    {
        private readonly Type _kind;

        public AnnotationSelector(Annotation annotation)
        {
            _kind = annotation.GetType();
        }

        public IList<Annotation> Selected { get; } = new List<Annotation>();

        internal void Visit(Page page)
        {
            foreach (var annotation in page.Annotations)
                if (annotation.GetType() == _kind)
                    Selected.Add(annotation);
        }
    }
}
