/*
 * Turns an SVG document into PDF drawing operations inside a form XObject. The constructors parse
 * the XML and reject any input whose root is not svg. Nothing is drawn until RenderSvgDrawing or
 * RenderDrawing is called, and drawing happens at most once per instance. Rendering starts at the
 * root, where width, height and viewBox set the bounding box and the scale. It then walks the tree
 * recursively: for each element BeginNode saves state and applies its transform and clip, DrawNode
 * paints the shape, the children follow, and EndNode restores state. Path data is read by a
 * hand-written character scanner, and clip paths reuse the same path and rounded-rectangle rules
 * as drawing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.Graphics.Svg
{
    /// <summary>
    /// Represents a scalable vector graphics drawing in PDF document.
    /// </summary>
    public class PdfSvgDrawing : PdfFormXObject
    {
        #region Fields

        /// <summary>
        /// Parsed SVG tree, loaded once in CommonConstructor; its root is checked to be svg before
        /// any rendering can start.
        /// </summary>
        private XmlDocument _document;
        /// <summary>
        /// Every attribute lookup in this class goes through GetName with the attribute's text, so
        /// all lookups for one drawing share this single cache instance.
        /// </summary>
        private XmlNameCache _nameCache;
        /// <summary>
        /// Becomes true at the start of RenderDrawing, which makes every later call a no-op even if
        /// the first render threw part way through.
        /// </summary>
        private bool _rendered;
        /// <summary>
        /// Holds the nodes for which BeginElement pushed a graphics state. EndElement restores only
        /// for nodes found here and then removes them, so saves and restores stay paired for
        /// elements without a transform or clip.
        /// </summary>
        private Dictionary<XmlNode, bool> _ignoreClipList;
        /// <summary>
        /// Directory of the source file with a backslash appended, passed to ExtractProcess when an
        /// image element is drawn; it stays null when the drawing was built from a stream.
        /// </summary>
        private String _imageFileFolder;
        /// <summary>
        /// Four default fonts, picked by DrawTextSpan from font-weight and font-style. The same
        /// objects are reused for every text span, with their size changed for each span and then
        /// put back.
        /// </summary>
        private PdfFont _defaultRegularFont;
        private PdfFont _defaultBoldFont;
        private PdfFont _defaultItalicFont;
        private PdfFont _defaultBoldItalicFont;

        #endregion //Fields

        #region PdfSvgDrawing

        /// <summary>
        /// Initializes new instance of <see cref="PdfSvgDrawing" /> class.
        /// </summary>
        /// <param name="fileName">The file name containing source SVG document.</param>
        public PdfSvgDrawing(String fileName)
            : base(1, 1)
        {
            // The file is opened read-only and other readers may share it. The using block closes
            // it right after construction, which is possible because CommonConstructor loads the
            // whole document before returning.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Only the folder part of the path is kept, joined with a backslash, for image
                // lookups made later during rendering.
                _imageFileFolder = Path.GetDirectoryName(fileName) + "\\";
                CommonConstructor(stream);
            }
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfSvgDrawing" /> class.
        /// </summary>
        /// <param name="stream">The stream containing source SVG document.</param>
        public PdfSvgDrawing(Stream stream)
            : base(1, 1)
        {
            // The caller keeps ownership of the stream; this constructor reads it fully but does
            // not close it.
            CommonConstructor(stream);
            // No folder is known for a stream source, so DrawImage passes null to ExtractProcess.
            _imageFileFolder = null;
        }

        #endregion //PdfSvgDrawing

        #region Rendered

        /// <summary>
        /// Lets internal callers tell whether RenderDrawing has already run, since a second render
        /// is skipped.
        /// </summary>
        internal bool Rendered
        {
            get
            {
                return _rendered;
            }
        }

        #endregion //Rendered

        #region CommonConstructor

        /// <summary>
        /// Shared setup for both constructors. The default fonts and the flag are set first, then
        /// the XML is parsed, and only after parsing is the root checked. A parse error from Load
        /// or a wrong root therefore ends construction with an exception.
        /// </summary>
        private void CommonConstructor(Stream stream)
        {
            // Size 10 is only an initial value; DrawTextSpan replaces the size with each span's
            // font-size while drawing and then restores it.
            _defaultRegularFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            _defaultBoldFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
            _defaultItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaItalic, 10);
            _defaultBoldItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBoldItalic, 10);

            _rendered = false;

            _document = new XmlDocument();
            _document.Load(stream);

            _nameCache = new XmlNameCache();
            _ignoreClipList = new Dictionary<XmlNode, bool>();

            // Compares the root's local name only. A missing root or any other element name
            // rejects the input before any drawing state is touched.
            if (_document.Root == null || _document.Root.Name.LocalName != "svg")
            {
                throw new ArgumentException("<svg> root node is missing.");
            }
        }

        #endregion // CommonConstructor

        #region DefaultRegularFont

        /// <summary>
        /// The default Regular font.
        /// </summary>
        /// <remarks>
        /// If none font is specified, Helvetica Regular will be used.</remarks>
        public PdfFont DefaultRegularFont
        {
            get
            {
                return _defaultRegularFont;
            }
            // Replacing the font only affects text drawn later, so set it before RenderSvgDrawing.
            // DrawTextSpan changes this object's Size, Underline and Strikethrough while drawing
            // and leaves Underline and Strikethrough false afterwards.
            set
            {
                _defaultRegularFont = value;
            }
        }

        #endregion //DefaultRegularFont

        #region DefaultBoldFont

        /// <summary>
        /// The default Bold font.
        /// </summary>
        /// <remarks>
        /// If none font is specified, Helvetica Bold will be used.</remarks>
        public PdfFont DefaultBoldFont
        {
            get
            {
                return _defaultBoldFont;
            }
            // Used when font-weight is bold, bolder, 600, 700, 800 or 900 and the font-style is
            // neither italic nor oblique.
            set
            {
                _defaultBoldFont = value;
            }
        }

        #endregion //DefaultBoldFont

        #region DefaultItalicFont

        /// <summary>
        /// The default Italic font.
        /// </summary>
        /// <remarks>
        /// If none font is specified, Helvetica Italic will be used.</remarks>
        public PdfFont DefaultItalicFont
        {
            get
            {
                return _defaultItalicFont;
            }
            // Used when font-style is italic or oblique and the weight does not count as bold.
            set
            {
                _defaultItalicFont = value;
            }
        }

        #endregion //DefaultItalicFont

        #region DefaultBoldItalicFont

        /// <summary>
        /// The default BoldItalic font.
        /// </summary>
        /// <remarks>
        /// If none font is specified, Helvetica BoldItalic will be used.</remarks>
        public PdfFont DefaultBoldItalicFont
        {
            get
            {
                return _defaultBoldItalicFont;
            }
            // Used only when the span is both bold by weight and italic or oblique by style.
            set
            {
                _defaultBoldItalicFont = value;
            }
        }

        #endregion //DefaultBoldItalicFont

        #region RenderSvgDrawing

        /// <summary>
        /// Render the drawing.
        /// </summary>
        public void RenderSvgDrawing()
        {
            // Passing -1 means the root's children are rendered only when a positive width and
            // height can be worked out from the attributes or the viewBox.
            this.RenderDrawing(-1);
        }

        #endregion // RenderSvgDrawing

        /// <summary>
        /// Entry point shared with internal callers that pass their own count. Setting the flag
        /// before rendering makes the drawing render exactly once per instance.
        /// </summary>
        internal void RenderDrawing(int initialCount)
        {
            if (!_rendered)
            {
                _rendered = true;
                // The root here is always an svg element, because CommonConstructor refused
                // anything else.
                this.RenderRootNode(_document.Root, initialCount);
            }
        }

        #region RenderRootNode

        /// <summary>
        /// Sizes the form from the root's width, height and viewBox, then renders the root's
        /// children. With a viewBox, the content goes into a nested form scaled uniformly to fit,
        /// and the children are drawn in viewBox units.
        /// </summary>
        private void RenderRootNode(XmlNode node, int entryCount)
        {
            double x1 = 0;
            double y1 = 0;
            double x2 = 0;
            double y2 = 0;

            bool isWidthPercentage = false;
            bool isHeightPercentage = false;

            // The out flag marks a percentage. Percent values are resolved against the viewBox
            // extent below, not against any outer page.
            double width = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("width"), 0, out isWidthPercentage);
            double height = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("height"), 0, out isHeightPercentage);

            // The viewBox is split on spaces and commas, with empty entries dropped, so "0, 0,
            // 100, 50" yields four parts. With fewer than four parts, or with text that fails
            // TryParse, the corner values stay at 0.
            string viewbox = "";
            bool vbOK = node.Attributes.TryGetValue(_nameCache.GetName("viewBox"), out viewbox);
            if (viewbox != null)
            {
                string[] vb = viewbox.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (vb.Length >= 4)
                {
                    bool x1ok = double.TryParse(vb[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x1);
                    bool y1ok = double.TryParse(vb[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y1);
                    bool x2ok = double.TryParse(vb[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x2);
                    bool y2ok = double.TryParse(vb[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y2);
                }
            }

            // A missing or non-positive width falls back to the viewBox width: viewBox "0 0 300
            // 150" gives width 300. A percentage scales the viewBox width instead: 50% of that
            // viewBox gives 150.
            if (width <= 0)
            {
                width = x2 - x1;
            }
            else if (isWidthPercentage)
            {
                width = width * (x2 - x1) / 100;
            }
            if (height <= 0)
            {
                height = y2 - y1;
            }
            else if (isHeightPercentage)
            {
                height = height * (y2 - y1) / 100;
            }

            // Children are visited when the size is usable, or when the caller passed a positive
            // count even though the size is zero. In that case no bounding box or viewBox scaling
            // is applied.
            if ((width > 0 && height > 0) || entryCount > 0)
            {
                //set bounding box for reusable resource
                if (width > 0 && height > 0)
                {
                    // The form's BBox becomes [0 0 width height], replacing the 1 by 1 size given
                    // to the base constructor.
                    PdfCosArray bBox = new PdfCosArray(new double[] { 0, 0, width, height });
                    this.contentStreamContainer[PdfNames.BBox] = bBox;

                    //define client area clip path
                    this.Graphics.SortGroup.InternalStream = new PdfBlockStream();
                    // Applied with the same box as the BBox and only when both dimensions are
                    // positive, so a zero-size drawing gets no such setup.
                    DialogStream.SetYDownCoordinateSystem(this.Graphics.SortGroup.InternalStream, 0, 0, width, height, 0);
                }

                //get target graphics
                PdfGraphics targetGraphics = this.Graphics;
                // Without a viewBox, children resolve percentages against the root's own width and
                // height.
                PdfSize parentSize = new PdfSize(width, height);

                //scale content if viewbox is defined
                if (x2 - x1 > 0 && y2 - y1 > 0)
                {
                    // One factor for both axes keeps the aspect ratio. With width 200, height 200
                    // and viewBox "10 20 100 50", the factor is min(200/100, 200/50) = 2, so the
                    // 100 by 50 inner form fills 200 by 100.
                    double xy = Math.Min(width / (x2 - x1), height / (y2 - y1));
                    this.Graphics.ScaleTransform(xy, xy);

                    //create svg container form x object
                    PdfFormXObject form = new PdfFormXObject(x2 - x1, y2 - y1);

                    //draw svg content into target graphics
                    this.Graphics.DrawFormXObject(form, 0, 0, form.Width, form.Height);

                    targetGraphics = form.Graphics;
                    // Shifting by the viewBox origin maps it onto the inner form's origin; in the
                    // example, the point (10, 20) lands at (0, 0). Children then see a 100 by 50
                    // parent size.
                    targetGraphics.TranslateTransform(-x1, -y1);
                    parentSize = new PdfSize(form.Width, form.Height);
                }

                //visit child nodes
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    // Children are drawn into the inner form when a viewBox exists, otherwise
                    // straight into this drawing's graphics.
                    this.RenderNode(targetGraphics, node.ChildNodes[i], parentSize);
                }
            }
        }

        #endregion //RenderRootNode

        /// <summary>
        /// Recursive renderer for one node and its subtree. It resolves use references, then runs
        /// begin, draw, the children and end in that order, so state pushed for a node covers all
        /// of its descendants.
        /// </summary>
        private void RenderNode(PdfGraphics contentStream, XmlNode node, PdfSize parentSize)
        {
            // Raw text nodes are skipped here; DrawTextSpan reads text through the Content of
            // element nodes instead.
            if (node.Type == XmlNodeType.Text)
            {
                return;
            }

            //do not draw following tags
            if (node.Name.Value == "defs" || node.Name.Value == "clipPath")
            {
                // Definition and clip path containers are never painted where they stand; their
                // children are reached only through a use reference or as clip sources.
                return;
            }

            //if resource is used (reused)
            if (node.Name.Value == "use")
            {
                //get referenced resource
                node = SolutionSet.AllocatePath(node, _nameCache.GetName("xlink:href"));
            }

            // A use node has already been replaced by whatever AllocatePath returned for its
            // xlink:href. When that is null the subtree is skipped, otherwise the referenced node
            // is drawn here as if it stood in place.
            if (node != null)
            {
                //apply node transform and clip
                this.BeginNode(contentStream, node);

                //draw node content and get parent size for child nodes
                parentSize = this.DrawNode(contentStream, node, parentSize);
                // Children get the size returned by DrawNode, so percentages inside a nested svg
                // resolve against that svg's width and height, not the outer one.
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    this.RenderNode(contentStream, node.ChildNodes[i], parentSize);
                }

                // Ending after the children keeps the state saved by BeginNode in force for the
                // whole subtree.
                this.EndNode(contentStream, node);
            }
        }

        #region DrawNode

        /// <summary>
        /// Dispatches on the local name. Names not listed, such as unknown tags, push nothing, and
        /// EndNode uses the same list so every save has its restore.
        /// </summary>
        private void BeginNode(PdfGraphics contentStream, XmlNode node)
        {
            string name = node.Name.LocalName;

            switch (name)
            {
                case "rect":
                    this.BeginRectangle(contentStream, node);
                    break;
                case "circle":
                    this.BeginCircle(contentStream, node);
                    break;
                case "ellipse":
                    this.BeginEllipse(contentStream, node);
                    break;
                case "line":
                    this.BeginLine(contentStream, node);
                    break;
                case "polyline":
                case "polygon":
                    this.BeginPolygon(contentStream, node);
                    break;
                case "path":
                    this.BeginPath(contentStream, node);
                    break;
                case "g":
                    this.BeginGroup(contentStream, node);
                    break;
                case "svg":
                    this.BeginSvg(contentStream, node);
                    break;
                case "image":
                    this.BeginImage(contentStream, node);
                    break;
                case "text":
                    this.BeginText(contentStream, node);
                    break;
            }
        }

        /// <summary>
        /// Only svg changes the size passed to the children; g has no drawing step of its own, and
        /// unknown tags keep the incoming size.
        /// </summary>
        private PdfSize DrawNode(PdfGraphics contentStream, XmlNode node, PdfSize parentSize)
        {
            string name = node.Name.LocalName;

            switch (name)
            {
                case "rect":
                    this.DrawRectangle(contentStream, node, parentSize);
                    break;
                case "circle":
                    this.DrawCircle(contentStream, node);
                    break;
                case "ellipse":
                    this.DrawEllipse(contentStream, node);
                    break;
                case "line":
                    this.DrawLine(contentStream, node);
                    break;
                case "polyline":
                    this.DrawPolygon(contentStream, node, false);
                    break;
                case "polygon":
                    this.DrawPolygon(contentStream, node, true);
                    break;
                case "path":
                    this.DrawSvgPath(contentStream, node);
                    break;
                case "svg":
                    // A nested svg hands back its own width and height for resolving its
                    // children's percentages.
                    parentSize = this.DrawSvg(contentStream, node);
                    break;
                case "image":
                    this.DrawImage(contentStream, node);
                    break;
                case "text":
                    this.DrawText(contentStream, node, parentSize);
                    break;
            }
            return parentSize;
        }

        /// <summary>
        /// Mirrors BeginNode tag for tag. A tag added to one switch but not the other would leave
        /// the graphics state stack unbalanced.
        /// </summary>
        private void EndNode(PdfGraphics contentStream, XmlNode node)
        {
            string name = node.Name.LocalName;

            switch (name)
            {
                case "rect":
                    this.EndRectangle(contentStream, node);
                    break;
                case "circle":
                    this.EndCircle(contentStream, node);
                    break;
                case "ellipse":
                    this.EndEllipse(contentStream, node);
                    break;
                case "line":
                    this.EndLine(contentStream, node);
                    break;
                case "polyline":
                case "polygon":
                    this.EndPolygon(contentStream, node);
                    break;
                case "path":
                    this.EndPath(contentStream, node);
                    break;
                case "g":
                    this.EndGroup(contentStream, node);
                    break;
                case "svg":
                    this.EndSvg(contentStream, node);
                    break;
                case "image":
                    this.EndImage(contentStream, node);
                    break;
                case "text":
                    this.EndText(contentStream, node);
                    break;
            }
        }
        #endregion //DrawNode

        #region Group
        /// <summary>
        /// Unlike BeginElement, a group always saves state, and EndGroup always restores it, so the
        /// pair balances whether or not a transform or clip is present.
        /// </summary>
        private void BeginGroup(PdfGraphics contentStream, XmlNode node)
        {
            contentStream.SaveGraphicsState();

            //transform
            PdfMatrix matrix = SolutionSet.ResolveOptions(node, _nameCache.GetName("transform"));
            if (matrix != null)
            {
                // The six matrix components are multiplied into the current transform, so a
                // group's transform compounds with those of its ancestors.
                contentStream.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
            }

            //clip
            XmlNode cnode = SolutionSet.BatchBuildIcon(node, _nameCache.GetName("clip-path"));
            if (cnode != null)
            {
                // The clip is applied after the transform, so the clip geometry is read in the
                // group's transformed coordinates.
                this.ApplyClipPath(contentStream, node, cnode);
            }
        }

        private void EndGroup(PdfGraphics contentStream, XmlNode node)
        {
            contentStream.RestoreGraphicsState();
        }

        /// <summary>
        /// A nested svg always saves state here; EndSvg always restores it. No transform attribute
        /// is read for svg elements.
        /// </summary>
        private void BeginSvg(PdfGraphics contentStream, XmlNode node)
        {
            contentStream.SaveGraphicsState();

            //clip path
            XmlNode cnode = SolutionSet.BatchBuildIcon(node, _nameCache.GetName("clip-path"));
            if (cnode != null)
            {
                this.ApplyClipPath(contentStream, node, cnode);
            }
        }

        /// <summary>
        /// Clips to the element's width and height, maps its viewBox into that area using
        /// preserveAspectRatio, and returns the width and height for the children.
        /// </summary>
        private PdfSize DrawSvg(PdfGraphics contentStream, XmlNode node)
        {
            // No percentage flag is requested here, so the number returned is used as-is in the
            // element's units.
            double width = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("width"), 0);
            double height = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("height"), 0);

            PdfPath clipPath = new PdfPath();
            clipPath.AddRectangle(0, 0, width, height);
            // The clip is set before any scaling, so it uses the parent's units and hides content
            // that overflows with slice.
            contentStream.SetClip(clipPath);

            string viewBox = "";
            node.Attributes.TryGetValue(_nameCache.GetName("viewBox"), out viewBox);
            // Without a viewBox, or with fewer than four parts, only the clip applies and the
            // width and height are returned unchanged.
            if (viewBox != null)
            {
                string[] vb = viewBox.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (vb.Length < 4)
                {
                    return new PdfSize(width, height);
                }
                double x1 = 0;

                bool x1ok = double.TryParse(vb[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x1);
                double y1 = 0;
                bool y1ok = double.TryParse(vb[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y1);
                double x2 = 0;
                bool x2ok = double.TryParse(vb[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x2);
                double y2 = 0;
                bool y2ok = double.TryParse(vb[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y2);

                // An empty or inverted viewBox leaves the content unscaled.
                if (x2 - x1 > 0 && y2 - y1 > 0)
                {
                    double vbWidth = x2 - x1;
                    double vbHeight = y2 - y1;

                    // Stays true unless a real alignment value is given; true means the axes are
                    // stretched independently below.
                    bool scale = true;

                    string aspectRatio = "";
                    bool arok = node.Attributes.TryGetValue(_nameCache.GetName("preserveAspectRatio"), out aspectRatio);
                    if (aspectRatio != null)
                    {
                        // Tokens are split on single spaces. Three tokens are read as defer, align
                        // and meet-or-slice. Two tokens are either defer plus align, or align plus
                        // meet-or-slice. A single token is the align value. The mode defaults to
                        // meet.
                        string[] ar = aspectRatio.Split(new char[] { ' ' });
                        string align = "none";
                        string meetOrSlice = "meet";
                        if (ar.Length >= 3)
                        {
                            align = ar[1].Trim();
                            meetOrSlice = ar[2].Trim();
                        }
                        else if (ar.Length == 2)
                        {
                            if (ar[0].Trim() == "defer")
                            {
                                align = ar[1].Trim();
                            }
                            else
                            {
                                align = ar[0].Trim();
                                meetOrSlice = ar[1].Trim();
                            }
                        }
                        else if (ar.Length == 1)
                        {
                            align = ar[0].Trim();
                        }
                        // none and an empty align both keep the independent stretch; any other
                        // value switches to one uniform factor plus an offset.
                        if (align != "none")
                        {
                            if (align != "")
                            {
                                scale = false;

                                // aspect is the viewport ratio and vbAspect the viewBox ratio. For
                                // example, width 200, height 100 and viewBox "0 0 100 100" give
                                // aspect 2, vbAspect 1, scaleX 2 and scaleY 1.
                                double aspect = width / height;
                                double vbAspect = vbWidth / vbHeight;
                                double scaleX = width / vbWidth;
                                double scaleY = height / vbHeight;
                                // The viewBox is relatively wider than the viewport. With meet,
                                // the smaller factor fits the width and leaves vertical space. For
                                // width 100, height 100 and viewBox "0 0 200 100", the factor is
                                // 0.5, the content is 50 tall, and YMid shifts it down (100 - 50)
                                // / 2 = 25.
                                if (vbAspect > aspect)
                                {
                                    if (meetOrSlice == "meet")
                                    {
                                        double scaleAspect = Math.Min(scaleX, scaleY);
                                        if (align == "xMinYMin" || align == "xMidYMin" || align == "xMaxYMin")
                                        {
                                        }
                                        else if (align == "xMinYMid" || align == "xMidYMid" || align == "xMaxYMid")
                                        {
                                            contentStream.TranslateTransform(0, (height - scaleAspect * vbHeight) / 2);
                                        }
                                        else if (align == "xMinYMax" || align == "xMidYMax" || align == "xMaxYMax")
                                        {
                                            contentStream.TranslateTransform(0, height - scaleAspect * vbHeight);
                                        }
                                        contentStream.ScaleTransform(scaleAspect, scaleAspect);
                                    }
                                    else
                                    {
                                        // With slice, the larger factor fills the height and
                                        // overflows horizontally. In the same example the factor
                                        // is 1, the content is 200 wide, and xMid shifts it by
                                        // (100 - 200) / 2 = -50; the clip above hides the excess.
                                        double scaleAspect = Math.Max(scaleX, scaleY);
                                        if (align == "xMinYMin")
                                        {
                                        }
                                        else if (align == "xMinYMid")
                                        {
                                        }
                                        else if (align == "xMinYMax")
                                        {
                                        }
                                        else if (align == "xMidYMin" || align == "xMidYMid" || align == "xMidYMax")
                                        {
                                            // The translation is set before the scale, so the
                                            // offset is in viewport units, not viewBox units.
                                            contentStream.TranslateTransform((width - scaleAspect * vbWidth) / 2, 0);
                                        }
                                        else if (align == "xMaxYMin" || align == "xMaxYMid" || align == "xMaxYMax")
                                        {
                                            contentStream.TranslateTransform(width - scaleAspect * vbWidth, 0);
                                        }
                                        contentStream.ScaleTransform(scaleAspect, scaleAspect);
                                    }
                                }
                                else
                                {
                                    // The viewBox is relatively taller than the viewport, or has
                                    // the same shape. With meet, horizontal space is left over:
                                    // width 200, height 100 and viewBox "0 0 100 100" give factor
                                    // 1, and xMid shifts the content by (200 - 100) / 2 = 50.
                                    if (meetOrSlice == "meet")
                                    {
                                        double scaleAspect = Math.Min(scaleX, scaleY);
                                        if (align == "xMinYMin")
                                        {
                                        }
                                        else if (align == "xMinYMid")
                                        {
                                        }
                                        else if (align == "xMinYMax")
                                        {
                                        }
                                        else if (align == "xMidYMin" || align == "xMidYMid" || align == "xMidYMax")
                                        {
                                            contentStream.TranslateTransform((width - scaleAspect * vbWidth) / 2, 0);
                                        }
                                        else if (align == "xMaxYMin" || align == "xMaxYMid" || align == "xMaxYMax")
                                        {
                                            contentStream.TranslateTransform(width - scaleAspect * vbWidth, 0);
                                        }

                                        contentStream.ScaleTransform(scaleAspect, scaleAspect);
                                    }
                                    else
                                    {
                                        // With slice, the larger factor fills the width and the
                                        // content overflows vertically. The Y part of the align
                                        // value picks a top, centred or bottom shift, which comes
                                        // out zero or negative.
                                        double scaleAspect = Math.Max(scaleX, scaleY);
                                        if (align == "xMinYMin")
                                        {
                                        }
                                        else if (align == "xMidYMin" || align == "xMaxYMin")
                                        {
                                        }
                                        else if (align == "xMinYMid" || align == "xMidYMid" || align == "xMaxYMid")
                                        {
                                            contentStream.TranslateTransform(0, (height - scaleAspect * vbHeight) / 2);
                                        }
                                        else if (align == "xMinYMax" || align == "xMidYMax" || align == "xMaxYMax")
                                        {
                                            contentStream.TranslateTransform(0, height - scaleAspect * vbHeight);
                                        }
                                        contentStream.ScaleTransform(scaleAspect, scaleAspect);
                                    }
                                }
                            }
                        }
                    }
                    // Independent stretch: width 200, height 100 and viewBox "0 0 50 50" scale by
                    // 4 horizontally and 2 vertically.
                    if (scale)
                    {
                        contentStream.ScaleTransform(width / (x2 - x1), height / (y2 - y1));
                    }
                }
            }
            // The unscaled width and height are returned, so children's percentages use viewport
            // units even though their coordinates are scaled.
            return new PdfSize(width, height);
        }

        private void EndSvg(PdfGraphics contentStream, XmlNode node)
        {
            // Pops the state saved in BeginSvg, which removes the clip and any viewBox scaling
            // together.
            contentStream.RestoreGraphicsState();
        }
        #endregion //Group

        #region Rectangle

        /// <summary>
        /// Rectangles and the other basic shapes push state only when they carry a transform or
        /// clip; see BeginElement.
        /// </summary>
        private void BeginRectangle(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Resolves x, y, width and height, with percentages taken against the parent size, then
        /// draws a plain or rounded rectangle. A zero or negative width or height draws nothing.
        /// </summary>
        private void DrawRectangle(PdfGraphics cs, XmlNode node, PdfSize parentSize)
        {
            bool isXPercentage = false;
            double x = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x"), 0, out isXPercentage);
            if (isXPercentage)
            {
                // A percentage is taken of the parent width: x of 10% with a parent 300 wide gives
                // 30.
                x = x * parentSize.Width / 100d;
            }
            bool isYPercentage = false;
            double y = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y"), 0, out isYPercentage);
            if (isYPercentage)
            {
                y = y * parentSize.Height / 100d;
            }

            bool isWPercentage = false;
            double width = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("width"), 0, out isWPercentage);
            if (isWPercentage)
            {
                width = width * parentSize.Width / 100d;
            }

            bool isHPercentage = false;
            double height = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("height"), 0, out isHPercentage);
            if (isHPercentage)
            {
                height = height * parentSize.Height / 100d;
            }

            // The corner radii take no percentages; a missing or zero value counts as no rounding
            // on that axis.
            double rx = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("rx"), 0);
            double ry = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("ry"), 0);

            PdfPen pen = null;
            PdfBrush brush = null;
            // OpenMemory receives the stroke and fill attribute names and the shape's bounds and
            // hands back the pen and brush. This happens even when the size check below then skips
            // drawing.
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), new PdfVisualRectangle(x, y, width, height), out pen, out brush);

            if (width > 0 && height > 0)
            {
                // A single given radius is copied to the other axis, and each radius is capped at
                // half the side. For example, rx 30, no ry, width 40 and height 100 give ry 30 and
                // rx 20.
                if (rx > 0 || ry > 0)
                {
                    if (rx <= 0)
                    {
                        rx = ry;
                    }
                    if (ry <= 0)
                    {
                        ry = rx;
                    }

                    if (rx > width / 2)
                    {
                        rx = width / 2;
                    }
                    if (ry > height / 2)
                    {
                        ry = height / 2;
                    }

                    // The rounding is passed as corner diameters, so the example above draws with
                    // 40 and 60.
                    cs.DrawRoundRectangle(pen, brush, x, y, width, height, rx * 2, ry * 2);
                }
                else
                {
                    cs.DrawRectangle(pen, brush, x, y, width, height);
                }
            }
        }

        private void EndRectangle(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion //Rectangle

        #region Circle

        private void BeginCircle(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// A circle is drawn as an ellipse in its bounding square: cx 50, cy 40 and r 10 give the
        /// box (40, 30, 20, 20). A radius of zero or less draws nothing.
        /// </summary>
        private void DrawCircle(PdfGraphics cs, XmlNode node)
        {
            double cx = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("cx"), 0);
            double cy = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("cy"), 0);
            double r = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("r"), 0);

            PdfPen pen = null;
            PdfBrush brush = null;
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), new PdfVisualRectangle(cx - r, cy - r, 2 * r, 2 * r), out pen, out brush);
            if (r > 0)
            {
                cs.DrawEllipse(pen, brush, cx - r, cy - r, 2 * r, 2 * r);
            }
        }

        private void EndCircle(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion //Circle

        #region Ellipse
        private void BeginEllipse(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// An ellipse is drawn in the box from (cx - rx, cy - ry) of size 2rx by 2ry. Drawing
        /// depends only on rx being positive.
        /// </summary>
        private void DrawEllipse(PdfGraphics cs, XmlNode node)
        {
            double cx = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("cx"), 0);
            double cy = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("cy"), 0);
            double rx = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("rx"), 0);
            double ry = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("ry"), 0);

            PdfPen pen = null;
            PdfBrush brush = null;
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), new PdfVisualRectangle(cx - rx, cy - ry, 2 * rx, 2 * ry), out pen, out brush);

            if (rx > 0)
            {
                cs.DrawEllipse(pen, brush, cx - rx, cy - ry, 2 * rx, 2 * ry);
            }
        }

        private void EndEllipse(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion //Elipse

        #region Line

        private void BeginLine(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Draws a straight line with the stroke pen; the brush obtained for fill is not passed to
        /// DrawLine.
        /// </summary>
        private void DrawLine(PdfGraphics cs, XmlNode node)
        {
            double x1 = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x1"), 0);
            double y1 = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y1"), 0);
            double x2 = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x2"), 0);
            double y2 = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y2"), 0);

            // Despite its name, width holds the larger x and height the larger y; the real extents
            // are taken by subtracting x and y below.
            double x = Math.Min(x1, x2);
            double width = Math.Max(x1, x2);

            double y = Math.Min(y1, y2);
            double height = Math.Max(y1, y2);

            PdfPen pen = null;
            PdfBrush brush = null;
            // For x1 30 and x2 10, the bounds start at x 10 and are 30 - 10 = 20 wide.
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), new PdfVisualRectangle(x, y, width - x, height - y), out pen, out brush);

            cs.DrawLine(pen, x1, y1, x2, y2);
        }

        private void EndLine(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion //Line

        #region Polygon
        private void BeginPolygon(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Builds a path from the points attribute. The poly flag is true for polygon, which closes
        /// the shape, and false for polyline, which leaves it open.
        /// </summary>
        private void DrawPolygon(PdfGraphics contentStream, XmlNode node, bool poly)
        {
            PdfPath path = new PdfPath();
            string points = "";
            if (node.Attributes.ContainsKey(_nameCache.GetName("points")))
            {
                points = node.Attributes[_nameCache.GetName("points")];
            }
            // Points are separated by spaces, tabs and line breaks; a missing attribute gives an
            // empty list.
            string[] pnts = points.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            bool first = true;
            for (int i = 0; i < pnts.Length; i++)
            {
                // Each token is read as "x,y". A token without a comma supplies only x, and y
                // stays 0; text that fails TryParse also becomes 0.
                string[] xy = pnts[i].Split(new char[] { ',' });
                double x = 0;
                bool xok = double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
                double y = 0;
                if (xy.Length > 1)
                {
                    bool yok = double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                }

                // The first point starts the subpath and each later point adds a straight segment:
                // "0,0 10,0 10,10" gives two segments.
                if (first)
                {
                    path.StartSubpath(x, y);
                    first = false;
                }
                else
                {
                    path.AddLineTo(x, y);
                }
            }

            if (poly)
            {
                path.CloseSubpath();
            }

            PdfPen pen = null;
            PdfBrush brush = null;
            // The bounds are taken after the path is complete, so they cover every point.
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), path.Bounds, out pen, out brush);

            contentStream.DrawPath(pen, brush, path);
        }

        private void EndPolygon(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion // Polygon

        #region Path

        private void BeginPath(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Reads stroke and fill opacity, parses the d attribute into a path, and draws it. When
        /// either opacity is below 1, an extended graphics state wraps the draw.
        /// </summary>
        private void DrawSvgPath(PdfGraphics cs, XmlNode node)
        {
            string strokeOpacity = SolutionSet.ConnectProcess(node, _nameCache.GetName("stroke-opacity"));
            double strokeOp = 1;
            // An opacity marked as percentage is divided by 100, so "50%" becomes 0.5. An empty
            // string keeps the value at 1.
            if (strokeOpacity.Length > 0)
            {
                bool isPercent = false;
                strokeOp = SolutionSet.NavigateWindow(strokeOpacity, strokeOp, out isPercent);
                if (isPercent)
                {
                    strokeOp /= 100;
                }
            }

            string fillOpacity = SolutionSet.ConnectProcess(node, _nameCache.GetName("fill-opacity"));
            double fillOp = 1;
            if (fillOpacity.Length > 0)
            {
                bool isPercent = false;
                fillOp = SolutionSet.NavigateWindow(fillOpacity, fillOp, out isPercent);
                if (isPercent)
                {
                    fillOp /= 100;
                }
            }

            PdfExtendedGraphicState egs = null;
            // The extended state is built only when some opacity is below 1, so fully opaque paths
            // add no extra state to the output.
            if (strokeOp < 1 || fillOp < 1)
            {
                egs = new PdfExtendedGraphicState();
                egs.StrokeAlpha = strokeOp;
                egs.FillAlpha = fillOp;
            }

            PdfPath path;

            string d = "";
            if (node.Attributes.ContainsKey(_nameCache.GetName("d")))
            {
                d = node.Attributes[_nameCache.GetName("d")];
            }
            // Without path data nothing is drawn, and the opacity values read above go unused.
            if (d.Length == 0)
            {
                return;
            }

            path = new PdfPath();

            this.ParsePathData(path, d);

            PdfPen pen = null;
            PdfBrush brush = null;
            SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), path.Bounds, out pen, out brush);

            // Saving before the extended state and restoring after the draw keeps the opacity from
            // applying to later siblings.
            if (egs != null)
            {
                cs.SaveGraphicsState();
                cs.SetExtendedGraphicState(egs);
            }

            cs.DrawPath(pen, brush, path);

            if (egs != null)
            {
                cs.RestoreGraphicsState();
            }
        }
        #endregion // Path

        #region DrawPath

        /// <summary>
        /// Scans path data one character at a time, building numbers in place. The numbers for each
        /// command are collected until the next command letter, a Z, or the end of the string, and
        /// only then applied to the path. For example, in "M10 20L30 40" the M is applied when the
        /// L is reached.
        /// </summary>
        private void ParsePathData(PdfPath path, String d)
        {
            char lastCommand = '\0';
            // Holds the numbers of the current command only. valuesCount goes back to 0 each time
            // a command letter or Z is handled.
            double[] values = new double[65536];
            int valuesCount = 0;

            // digit marks a number in progress. exponent means an e was seen and the mantissa sits
            // in exponentValue. fraction means a decimal point was seen. fractionSign is the power
            // of ten the digits are divided by.
            bool digit = false;
            bool exponent = false;

            double exponentValue = 0;

            double fractionValue = 0;
            int sign = 1;

            double fractionSign = 1;

            bool fraction = false;

            for (int i = 0; i < d.Length; i++)
            {
                // A command letter ends any pending number, applies the previous command with the
                // numbers gathered so far, and remembers the new letter.
                if (d[i] == 'M' || d[i] == 'm' || d[i] == 'L' || d[i] == 'l' || d[i] == 'H' || d[i] == 'h' || d[i] == 'V' || d[i] == 'v' || d[i] == 'C' || d[i] == 'c' || d[i] == 'S' || d[i] == 's' || d[i] == 'Q' || d[i] == 'q' || d[i] == 'T' || d[i] == 't' || d[i] == 'A' || d[i] == 'a')
                {
                    if (digit)
                    {
                        fractionValue = sign * fractionValue / fractionSign;
                        if (exponent)
                        {
                            // After an e, the mantissa is in exponentValue and the current number
                            // is the exponent: "1.5e2" gives 1.5 times 10 to the power 2, which is
                            // 150.
                            fractionValue = exponentValue * Math.Pow(10, fractionValue);
                        }
                        values[valuesCount] = fractionValue;
                        valuesCount++;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                        fraction = false;
                    }
                    digit = false;
                    exponent = false;

                    // For the first letter, lastCommand is still the null character, which
                    // ApplyPathCommand has no case for, so nothing happens.
                    this.ApplyPathCommand(path, lastCommand, values, valuesCount);

                    lastCommand = d[i];
                    valuesCount = 0;
                }
                // Z ends the pending number and applies the pending command before closing, so the
                // last segment is part of the closed subpath.
                if (d[i] == 'Z' || d[i] == 'z')
                {
                    if (digit)
                    {
                        fractionValue = sign * fractionValue / fractionSign;
                        if (exponent)
                        {
                            fractionValue = exponentValue * Math.Pow(10, fractionValue);
                        }
                        values[valuesCount] = fractionValue;
                        valuesCount++;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                        fraction = false;
                    }
                    digit = false;
                    exponent = false;

                    this.ApplyPathCommand(path, lastCommand, values, valuesCount);

                    valuesCount = 0;
                    // Clearing the command means numbers after a Z with no new letter are applied
                    // with no command and add nothing.
                    lastCommand = '\0';

                    path.CloseSubpath();
                }
                // Spaces, commas, tabs and line breaks only end the number in progress; they never
                // apply a command.
                if (d[i] == ' ' || d[i] == ',' || d[i] == '\t' || d[i] == '\n' || d[i] == '\r')
                {
                    if (digit)
                    {
                        fractionValue = sign * fractionValue / fractionSign;
                        if (exponent)
                        {
                            fractionValue = exponentValue * Math.Pow(10, fractionValue);
                        }
                        values[valuesCount] = fractionValue;
                        valuesCount++;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                        fraction = false;
                    }
                    digit = false;
                    exponent = false;
                }
                // Digits are accumulated as an integer, and the divisor grows by 10 for each digit
                // after the point: "12.5" builds 125 with divisor 10, which gives 12.5.
                if (d[i] >= '0' && d[i] <= '9')
                {
                    digit = true;
                    fractionValue *= 10;
                    fractionValue += (d[i] - 48);
                    if (fraction)
                    {
                        fractionSign *= 10;
                    }
                }
                // A minus sign ends a number in progress, so "10-5" yields 10 and -5 without a
                // separator. Right after an e, no number is in progress, so the sign goes to the
                // exponent: "2e-3" gives 0.002.
                if (d[i] == '-')
                {
                    if (digit && exponent == false)
                    {
                        values[valuesCount] = sign * fractionValue / fractionSign;
                        valuesCount++;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                        fraction = false;
                    }
                    digit = false;
                    sign = -1;
                }
                // Only a lowercase e starts an exponent. The number so far becomes the mantissa
                // and the digits that follow are collected as the exponent.
                if (d[i] == 'e')
                {
                    if (digit)
                    {
                        exponentValue = sign * fractionValue / fractionSign;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                        fraction = false;
                    }
                    digit = false;
                    exponent = true;
                }
                // A second decimal point in one number starts a new number, so "-5.5.5" yields
                // -5.5 and 0.5; the new number's fraction flag is already set.
                if (d[i] == '.')
                {
                    if (digit && exponent == false && fraction)
                    {
                        values[valuesCount] = sign * fractionValue / fractionSign;
                        valuesCount++;

                        fractionValue = 0;
                        sign = 1;

                        fractionSign = 1;
                    }
                    fraction = true;
                    digit = false;
                }
            }
            // A number that runs to the end of the string is ended here, because no separator or
            // letter follows it.
            if (digit)
            {
                fractionValue = sign * fractionValue / fractionSign;
                if (exponent)
                {
                    fractionValue = exponentValue * Math.Pow(10, fractionValue);
                }
                values[valuesCount] = fractionValue;
                valuesCount++;

                fractionValue = 0;
                sign = 1;

                fractionSign = 1;
                fraction = false;
            }

            // Applies the last command when it still has numbers; a command already applied by a Z
            // has had its count reset to 0.
            if (valuesCount > 0)
            {
                this.ApplyPathCommand(path, lastCommand, values, valuesCount);
            }
        }

        /// <summary>
        /// Applies one command letter to its numbers. Each command reads them in fixed-size groups,
        /// and the loop bounds drop an incomplete trailing group. Lowercase letters use the
        /// Relative variants of the path methods.
        /// </summary>
        private void ApplyPathCommand(PdfPath path, char lastCommand, double[] values, int valuesCount)
        {
            switch (lastCommand)
            {
                case 'M':
                    // The first loop runs once when at least two numbers exist and starts the
                    // subpath; the remaining pairs become lines. "M 0 0 10 0 10 10" starts at (0,
                    // 0) and adds lines to (10, 0) and (10, 10).
                    for (int i = 0; i < valuesCount - 1; i += valuesCount)
                    {
                        path.StartSubpath(values[i], values[i + 1]);
                    }
                    for (int i = 2; i < valuesCount - 1; i += 2)
                    {
                        path.AddLineTo(values[i], values[i + 1]);
                    }
                    break;
                case 'm':
                    // Same split for the relative form: the first pair moves relative to the
                    // current point and each later pair is a relative line.
                    for (int i = 0; i < valuesCount - 1; i += valuesCount)
                    {
                        path.StartSubpathRelative(values[i], values[i + 1]);
                    }
                    for (int i = 2; i < valuesCount - 1; i += 2)
                    {
                        path.AddLineToRelative(values[i], values[i + 1]);
                    }
                    break;
                case 'L':
                    for (int i = 0; i < valuesCount - 1; i += 2)
                    {
                        path.AddLineTo(values[i], values[i + 1]);
                    }
                    break;
                case 'l':
                    for (int i = 0; i < valuesCount - 1; i += 2)
                    {
                        path.AddLineToRelative(values[i], values[i + 1]);
                    }
                    break;
                // Horizontal lines keep the current Y, so each number only moves X; the vertical
                // case below mirrors this with X fixed.
                case 'H':
                    for (int i = 0; i < valuesCount; i++)
                    {
                        path.AddLineTo(values[i], path.CurrentPoint.Y);
                    }
                    break;
                case 'h':
                    for (int i = 0; i < valuesCount; i++)
                    {
                        path.AddLineToRelative(values[i], 0);
                    }
                    break;
                case 'V':
                    for (int i = 0; i < valuesCount; i++)
                    {
                        path.AddLineTo(path.CurrentPoint.X, values[i]);
                    }
                    break;
                case 'v':
                    for (int i = 0; i < valuesCount; i++)
                    {
                        path.AddLineToRelative(0, values[i]);
                    }
                    break;
                // Cubic curves take six numbers each, two control points then the end point. Seven
                // numbers give one curve and the seventh is dropped.
                case 'C':
                    for (int i = 0; i < valuesCount - 5; i += 6)
                    {
                        path.AddBezierTo(values[i], values[i + 1], values[i + 2], values[i + 3], values[i + 4], values[i + 5]);
                    }
                    break;
                case 'c':
                    for (int i = 0; i < valuesCount - 5; i += 6)
                    {
                        path.AddBezierToRelative(values[i], values[i + 1], values[i + 2], values[i + 3], values[i + 4], values[i + 5]);
                    }
                    break;
                // Smooth cubic and quadratic curves take four numbers each, and smooth quadratic
                // curves take two.
                case 'S':
                    for (int i = 0; i < valuesCount - 3; i += 4)
                    {
                        path.AddSmoothBezierTo(values[i], values[i + 1], values[i + 2], values[i + 3]);
                    }
                    break;
                case 's':
                    for (int i = 0; i < valuesCount - 3; i += 4)
                    {
                        path.AddSmoothBezierToRelative(values[i], values[i + 1], values[i + 2], values[i + 3]);
                    }
                    break;
                case 'Q':
                    for (int i = 0; i < valuesCount - 3; i += 4)
                    {
                        path.AddQuadraticBezierTo(values[i], values[i + 1], values[i + 2], values[i + 3]);
                    }
                    break;
                case 'q':
                    for (int i = 0; i < valuesCount - 3; i += 4)
                    {
                        path.AddQuadraticBezierToRelative(values[i], values[i + 1], values[i + 2], values[i + 3]);
                    }
                    break;
                case 'T':
                    for (int i = 0; i < valuesCount - 1; i += 2)
                    {
                        path.AddSmoothQuadraticBezierTo(values[i], values[i + 1]);
                    }
                    break;
                case 't':
                    for (int i = 0; i < valuesCount - 1; i += 2)
                    {
                        path.AddSmoothQuadraticBezierToRelative(values[i], values[i + 1]);
                    }
                    break;
                case 'a':
                case 'A':
                    double[] relPoints = null;
                    double[] p = null;

                    PdfPoint targetPoint = null;

                    // Arcs take seven numbers each: the two radii, the rotation in degrees, the
                    // large-arc and sweep flags (any non-zero value means set), and the end point.
                    // Leftover numbers beyond whole groups are ignored.
                    int angles = valuesCount / 7;
                    for (int i = 0; i < angles; i++)
                    {
                        double radiusXradian = values[7 * i];
                        double radiusYradian = values[7 * i + 1];
                        double rotateDegree = values[7 * i + 2];

                        bool isLargeArc = values[7 * i + 3] != 0;
                        bool isSweepPath = values[7 * i + 4] != 0;
                        double pointX = values[7 * i + 5];
                        double pointY = values[7 * i + 6];

                        // When either radius is zero, the segment becomes a straight line to the
                        // given point.
                        if (radiusXradian == 0 || radiusYradian == 0)
                        {
                            path.AddLineTo(pointX, pointY);
                            continue;
                        }

                        targetPoint = new PdfPoint(pointX, pointY);

                        // For the lowercase command the end point is offset from the current point
                        // before the arc is worked out.
                        if (lastCommand == 'a')
                        {
                            targetPoint.X = path.CurrentPoint.X + targetPoint.X;
                            targetPoint.Y = path.CurrentPoint.Y + targetPoint.Y;
                        }

                        // OrderTemplate gets the current point, the absolute end point, both
                        // radii, the rotation and both flags, and returns the array used below.
                        p = SolutionSet.OrderTemplate(path.CurrentPoint, targetPoint, radiusXradian, radiusYradian, rotateDegree, isLargeArc, isSweepPath);

                        // p[0] and p[1] are doubled into the box width and height, and p[2], p[3]
                        // is the point the rotation pivots around, so the box starts at (p[2] -
                        // p[0], p[3] - p[1]).
                        pointX = p[2] - p[0];
                        pointY = p[3] - p[1];

                        double width = p[0] * 2;
                        double height = p[1] * 2;
                        double dx = -p[4];
                        double dy = -p[5];
                        // SplitArc receives that box and the negated p[4] and p[5], and returns
                        // the arc as flat coordinates that are then rotated.
                        relPoints = DialogStream.SplitArc(pointX, pointY, width, height, dx, dy);

                        // These three matrices move the pivot to the origin, rotate by the arc's
                        // angle, and move the points back, so the rotation turns about (p[2],
                        // p[3]) rather than the page origin.
                        PdfMatrix matrix = new PdfMatrix();
                        matrix.Translate(-p[2], -p[3]);
                        matrix.TransformPoints(relPoints);

                        matrix = new PdfMatrix();
                        matrix.Rotate(rotateDegree);
                        matrix.TransformPoints(relPoints);

                        matrix = new PdfMatrix();
                        matrix.Translate(p[2], p[3]);
                        matrix.TransformPoints(relPoints);

                        // The points come in groups of eight: a line to the start point, then a
                        // cubic curve through the three points that follow.
                        for (int j = 0; j < relPoints.Length; j += 8)
                        {
                            path.AddLineTo(relPoints[j], relPoints[j + 1]);
                            path.AddBezierTo(relPoints[j + 2], relPoints[j + 3], relPoints[j + 4], relPoints[j + 5], relPoints[j + 6], relPoints[j + 7]);
                        }
                    }
                    break;
            }
        }
        #endregion //DrawPath

        #region Image

        /// <summary>
        /// A path element pushes state only through BeginElement, so EndElement restores only when
        /// that happened.
        /// </summary>
        private void EndPath(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }

        private void BeginImage(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Draws an image inside the box given by x, y, width and height. The box clips the image,
        /// and preserveAspectRatio can shrink or enlarge the drawn size and shift it inside the
        /// box.
        /// </summary>
        private void DrawImage(PdfGraphics cs, XmlNode node)
        {
            // Width and height are read with 1 as the third argument, and x and y with 0; no
            // percentage flag is requested.
            double width = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("width"), 1);
            double height = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("height"), 1);
            double x = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x"), 0);
            double y = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y"), 0);

            double targetWidth = width;
            double targetHeight = height;

            // This save and the restore at the end wrap both the clip and any alignment shift,
            // independently of the state kept by BeginElement.
            cs.SaveGraphicsState();
            PdfPath clipPath = new PdfPath();
            clipPath.AddRectangle(x, y, width, height);
            cs.SetClip(clipPath);

            // The image is obtained from xlink:href together with the source folder. When it is
            // null, only the clip is set and then removed, and nothing is drawn.
            PdfImage image = SolutionSet.ExtractProcess(node, _nameCache.GetName("xlink:href"), _imageFileFolder);

            if (image != null)
            {
                double widthImage = image.Width;
                double heightImage = image.Height;

                string aspectRatio = null;
                node.Attributes.TryGetValue(_nameCache.GetName("preserveAspectRatio"), out aspectRatio);

                if (aspectRatio != null)
                {
                    // Same token rules as the nested svg case: defer, align and meet-or-slice by
                    // position, with align defaulting to none and the mode to meet.
                    string[] ar = aspectRatio.Split(new char[] { ' ' });
                    string align = "none";
                    string meetOrSlice = "meet";
                    if (ar.Length >= 3)
                    {
                        align = ar[1].Trim();
                        meetOrSlice = ar[2].Trim();
                    }
                    else if (ar.Length == 2)
                    {
                        if (ar[0].Trim() == "defer")
                        {
                            align = ar[1].Trim();
                        }
                        else
                        {
                            align = ar[0].Trim();
                            meetOrSlice = ar[1].Trim();
                        }
                    }
                    else if (ar.Length == 1)
                    {
                        align = ar[0].Trim();
                    }
                    if (align != "none" && align != "")
                    {
                        // Here aspect is the image's own ratio and imgAspect the ratio of the
                        // target box, which is the reverse of what the names suggest.
                        double aspect = widthImage / heightImage;
                        double imgAspect = width / height;
                        if (meetOrSlice == "meet")
                        {
                            // With meet, a box wider than the image fits the height: a 200 by 100
                            // box and a 50 by 50 image give a 100 by 100 target, and xMid shifts
                            // it by (200 - 100) / 2 = 50.
                            if (imgAspect > aspect)
                            {
                                targetHeight = height;
                                targetWidth = targetHeight * aspect;
                                if (align == "xMinYMin" || align == "xMinYMid" || align == "xMinYMax")
                                {
                                }
                                else if (align == "xMidYMin" || align == "xMidYMid" || align == "xMidYMax")
                                {
                                    cs.TranslateTransform((width - targetWidth) / 2, 0);
                                }
                                else if (align == "xMaxYMin" || align == "xMaxYMid" || align == "xMaxYMax")
                                {
                                    cs.TranslateTransform(width - targetWidth, 0);
                                }
                            }
                            else
                            {
                                // Otherwise the width fits and vertical space is left: a 100 by
                                // 200 box with a square image gives 100 by 100, and YMid shifts it
                                // by 50.
                                targetWidth = width;
                                targetHeight = targetWidth / aspect;
                                if (align == "xMinYMin")
                                {
                                }
                                else if (align == "xMidYMin")
                                {
                                }
                                else if (align == "xMaxYMin")
                                {
                                }
                                else if (align == "xMinYMid" || align == "xMidYMid" || align == "xMaxYMid")
                                {
                                    cs.TranslateTransform(0, (height - targetHeight) / 2);
                                }
                                else if (align == "xMinYMax" || align == "xMidYMax" || align == "xMaxYMax")
                                {
                                    cs.TranslateTransform(0, height - targetHeight);
                                }
                            }
                        }
                        else
                        {
                            // With slice, a box narrower than the image fits the height and
                            // overflows sideways: a 100 by 100 box and a 200 by 100 image give 200
                            // by 100, and xMid shifts it by -50 so the clip keeps the middle.
                            if (imgAspect < aspect)
                            {
                                targetHeight = height;
                                targetWidth = targetHeight * aspect;
                                if (align == "xMinYMin")
                                {
                                }
                                else if (align == "xMinYMid" || align == "xMinYMax")
                                {
                                }
                                else if (align == "xMidYMin" || align == "xMidYMid" || align == "xMidYMax")
                                {
                                    cs.TranslateTransform((width - targetWidth) / 2, 0);
                                }
                                else if (align == "xMaxYMin" || align == "xMaxYMid" || align == "xMaxYMax")
                                {
                                    cs.TranslateTransform(width - targetWidth, 0);
                                }
                            }
                            else
                            {
                                // Otherwise the width fits and the image overflows vertically; the
                                // Y part of the align value picks the shift, which comes out zero
                                // or negative.
                                targetWidth = width;
                                targetHeight = targetWidth / aspect;
                                if (align == "xMinYMin")
                                {
                                }
                                else if (align == "xMidYMin" || align == "xMaxYMin")
                                {
                                }
                                else if (align == "xMinYMid" || align == "xMidYMid" || align == "xMaxYMid")
                                {
                                    cs.TranslateTransform(0, (height - targetHeight) / 2);
                                }
                                else if (align == "xMinYMax" || align == "xMidYMax" || align == "xMaxYMax")
                                {
                                    cs.TranslateTransform(0, height - targetHeight);
                                }
                            }
                        }
                    }
                }

                // The image is placed at x and y with the computed size; any shift made above has
                // already been applied through the transform.
                PdfSize imageSize = cs.DrawImage(image, x, y, targetWidth, targetHeight);
            }
            // Removes the clip and the alignment shift so that siblings are unaffected.
            cs.RestoreGraphicsState();
        }

        private void EndImage(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }
        #endregion //Image

        #region Text

        private void BeginText(PdfGraphics cs, XmlNode node)
        {
            this.BeginElement(cs, node);
        }

        /// <summary>
        /// Resolves the text element's start position, with percentages taken against the parent
        /// size, then draws each child as a span. Each span starts where the previous one ended.
        /// </summary>
        private void DrawText(PdfGraphics cs, XmlNode node, PdfSize parentSize)
        {
            bool xIsPercent = false;
            double x = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x"), 0, out xIsPercent);
            if (xIsPercent)
            {
                x = x * parentSize.Width / 100;
            }

            bool yIsPercent = false;
            double y = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y"), 0, out yIsPercent);
            if (yIsPercent)
            {
                y = y * parentSize.Height / 100;
            }

            PdfSize size = new PdfSize(0, 0);
            // Each span returns its own advance: the width grows x, and dy is added to y. A span
            // drawn with no usable font size returns zero and leaves the position unchanged.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                size = this.DrawTextSpan(cs, node.ChildNodes[i], x, y);
                x += size.Width;
                y += size.Height;
            }
        }

        private void EndText(PdfGraphics cs, XmlNode node)
        {
            this.EndElement(cs, node);
        }

        /// <summary>
        /// Draws one span at the given position unless its own x and y replace it. It applies dx
        /// and dy, chooses the alignment and font from style properties, and returns the horizontal
        /// advance and dy for the next span.
        /// </summary>
        private PdfSize DrawTextSpan(PdfGraphics cs, XmlNode node, double x, double y)
        {
            PdfMatrix matrix = SolutionSet.ResolveOptions(node, _nameCache.GetName("transform"));
            if (matrix != null)
            {
                // State is saved only when a matrix was read, so the transform applies to this
                // span alone.
                cs.SaveGraphicsState();
                cs.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
            }

            PdfSize size = new PdfSize(0, 0);

            // The incoming position is passed in and the result replaces it, so an explicit x or y
            // on the span takes over from the running position.
            x = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("x"), x);
            y = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("y"), y);

            double dx = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("dx"), 0);
            double dy = SolutionSet.UncheckTreeNode(node, _nameCache.GetName("dy"), 0);
            x += dx;
            y += dy;

            // Without a font size, or with a size of zero or less, nothing is drawn and the span
            // returns a zero size.
            string fontSizeStr = SolutionSet.ConnectProcess(node, _nameCache.GetName("font-size"));
            double fontSize = 0;
            if (fontSizeStr.Length > 0)
            {
                fontSize = SolutionSet.NavigateWindow(fontSizeStr, fontSize);
            }
            if (fontSize > 0)
            {
                // text-anchor start, middle and end map to left, centre and right; any other value
                // keeps left.
                PdfStringHorizontalAlign halign = PdfStringHorizontalAlign.Left;
                string textAnchor = SolutionSet.ConnectProcess(node, _nameCache.GetName("text-anchor"));
                switch (textAnchor)
                {
                    case "start":
                        halign = PdfStringHorizontalAlign.Left;
                        break;
                    case "middle":
                        halign = PdfStringHorizontalAlign.Center;
                        break;
                    case "end":
                        halign = PdfStringHorizontalAlign.Right;
                        break;
                }

                // dominant-baseline is tried first and alignment-baseline only when it is empty.
                // baseline maps to bottom, middle and central to middle, hanging to top, and
                // anything else keeps bottom.
                PdfStringVerticalAlign valign = PdfStringVerticalAlign.Bottom;
                string dominantBaselineOrAlignmentBaseline = SolutionSet.ConnectProcess(node, _nameCache.GetName("dominant-baseline"));
                if (dominantBaselineOrAlignmentBaseline == "")
                {
                    dominantBaselineOrAlignmentBaseline = SolutionSet.ConnectProcess(node, _nameCache.GetName("alignment-baseline"));
                }
                switch (dominantBaselineOrAlignmentBaseline)
                {
                    case "baseline":
                        valign = PdfStringVerticalAlign.Bottom;
                        break;
                    case "middle":
                    case "central":
                        valign = PdfStringVerticalAlign.Middle;
                        break;
                    case "hanging":
                        valign = PdfStringVerticalAlign.Top;
                        break;
                }

                // Regular is the fallback; bold counts bold, bolder and 600 to 900, and italic
                // counts italic and oblique.
                PdfFont font = _defaultRegularFont;
                string fontStyle = SolutionSet.ConnectProcess(node, _nameCache.GetName("font-style"));
                bool italic = fontStyle == "italic" || fontStyle == "oblique";
                string fontWeight = SolutionSet.ConnectProcess(node, _nameCache.GetName("font-weight"));
                bool bold = fontWeight == "bold" || fontWeight == "bolder" || fontWeight == "600" || fontWeight == "700" || fontWeight == "800" || fontWeight == "900";
                if (bold && italic)
                {
                    font = _defaultBoldItalicFont;
                }
                else if (bold)
                {
                    font = _defaultBoldFont;
                }
                else if (italic)
                {
                    font = _defaultItalicFont;
                }

                // The shared default font is resized for this span only, and its old size is put
                // back after drawing so the next span starts from the configured font.
                double originSize = font.Size;
                font.Size = fontSize;

                // Only underline and line-through are honoured, and both are cleared again once
                // the span is drawn.
                string textDecoration = SolutionSet.ConnectProcess(node, _nameCache.GetName("text-decoration"));
                switch (textDecoration)
                {
                    case "underline":
                        font.Underline = true;
                        break;
                    case "line-through":
                        font.Strikethrough = true;
                        break;
                }

                PdfPen pen = null;
                PdfBrush brush = null;
                // The bounds given to OpenMemory use the measured text width and the font size as
                // the height.
                SolutionSet.OpenMemory(node, _nameCache.GetName("stroke"), _nameCache.GetName("fill"), new PdfVisualRectangle(x, y, font.GetTextWidth(node.Content), fontSize), out pen, out brush);

                PdfStringLayoutOptions lo = new PdfStringLayoutOptions();
                lo.X = x;
                lo.Y = y;
                lo.HorizontalAlign = halign;
                lo.VerticalAlign = valign;

                PdfStringAppearanceOptions fo = new PdfStringAppearanceOptions();
                fo.Font = font;
                fo.Brush = brush;
                fo.Pen = pen;

                // A trailing space is drawn and measured with the text, so consecutive spans are
                // separated by one space width.
                cs.DrawString(node.Content + " ", fo, lo);

                double width = font.GetTextWidth(node.Content + " ");

                // The advance includes dx because the running x in DrawText does not yet include
                // it: dx 2 plus a measured width of 30 returns 32.
                size.Width = dx + width;
                size.Height = dy;

                font.Size = originSize;
                font.Underline = false;
                font.Strikethrough = false;
            }

            // The save above happens when ResolveOptions returns a matrix; this restore is keyed
            // on the transform attribute being present.
            if (node.Attributes.ContainsKey(_nameCache.GetName("transform")))
            {
                cs.RestoreGraphicsState();
            }

            return size;
        }

        /// <summary>
        /// Used by shapes, images, paths and text. It saves state only when a transform or clip is
        /// present and records the node so that EndElement knows to restore.
        /// </summary>
        private void BeginElement(PdfGraphics cs, XmlNode node)
        {
            // transform
            PdfMatrix matrix = SolutionSet.ResolveOptions(node, _nameCache.GetName("transform"));

            // clip 
            XmlNode cnode = SolutionSet.BatchBuildIcon(node, _nameCache.GetName("clip-path"));

            if (matrix != null || cnode != null)
            {
                cs.SaveGraphicsState();
                // Recording the node is what later tells EndElement a restore is owed for this
                // element.
                _ignoreClipList[node] = true;
            }
            if (matrix != null)
            {
                // The transform is multiplied in before the clip so that the clip geometry is in
                // the element's own coordinates.
                cs.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
            }

            if (cnode != null)
            {
                this.ApplyClipPath(cs, node, cnode);
            }
        }

        /// <summary>
        /// Restores and forgets the node only when BeginElement saved state for it; elements with
        /// neither transform nor clip leave the stack untouched.
        /// </summary>
        private void EndElement(PdfGraphics cs, XmlNode node)
        {
            if (_ignoreClipList.ContainsKey(node))
            {
                cs.RestoreGraphicsState();
                _ignoreClipList.Remove(node);
            }
        }

        /// <summary>
        /// Builds one clip path from the path and rect children of the clip source, then applies it
        /// with the clip-rule. Other child element types add nothing to the clip.
        /// </summary>
        private void ApplyClipPath(PdfGraphics cs, XmlNode node, XmlNode obj)
        {
            XmlNode cnode = null;
            PdfPath cpath = new PdfPath();
            for (int i = 0; i < obj.ChildNodes.Count; i++)
            {
                cnode = obj.ChildNodes[i];
                // Every path child is parsed into the same clip path, so several children together
                // form one combined clip region.
                if (cnode.Name.Value == "path")
                {
                    string d = null;
                    cnode.Attributes.TryGetValue(_nameCache.GetName("d"), out d);
                    if (d != null)
                    {
                        this.ParsePathData(cpath, d);
                    }
                }
                // Rectangles follow the drawing rules: one given radius is copied to the other,
                // radii are capped at half the side, and a zero or negative size adds nothing.
                if (cnode.Name.Value == "rect")
                {
                    double x = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("x"), 0);
                    double y = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("y"), 0);
                    double width = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("width"), 0);
                    double height = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("height"), 0);
                    double rx = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("rx"), 0);
                    double ry = SolutionSet.UncheckTreeNode(cnode, _nameCache.GetName("ry"), 0);
                    if (width > 0 && height > 0)
                    {
                        if (rx > 0 || ry > 0)
                        {
                            if (rx <= 0)
                            {
                                rx = ry;
                            }
                            if (ry <= 0)
                            {
                                ry = rx;
                            }

                            if (rx > width / 2)
                            {
                                rx = width / 2;
                            }
                            if (ry > height / 2)
                            {
                                ry = height / 2;
                            }

                            cpath.AddRoundRectangle(x, y, width, height, rx * 2, ry * 2);
                        }
                        else
                        {
                            cpath.AddRectangle(x, y, width, height);
                        }
                    }
                }
            }
            // clip-rule is read from the clip source first, and from the clipped element through
            // ConnectProcess only when the source has none.
            string rule = null;
            bool b2 = obj.Attributes.TryGetValue(this._nameCache.GetName("clip-rule"), out rule);
            if (rule == null)
            {
                rule = SolutionSet.ConnectProcess(node, _nameCache.GetName("clip-rule"));
            }
            // Only the exact value evenodd selects even-odd filling; any other value, including
            // none, uses non-zero.
            cs.SetClip(cpath, rule == "evenodd" ? PdfFillMode.EvenOdd : PdfFillMode.NonZero);
        }
        #endregion //Text
    }
}
