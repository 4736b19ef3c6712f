// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.DigitalSignatures.Asn1;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.FlowDocument
{
    public abstract partial class PdfFlowContent
    {
        /// <summary>
        /// The backing field of StructureElement. Being internal, it can be set directly without
        /// going through the property.
        /// </summary>
        internal PdfStructureElement structureElement;
        /// <summary>
        /// contentHeight starts at 0 and widthForContentHeight at -1, so an unset width cannot be
        /// mistaken for a real width of 0.
        /// </summary>
        internal double contentHeight;
        internal double widthForContentHeight = -1;
        /// <summary>
        /// Neither margins field is ever null. The property setters replace a null value with a new
        /// PdfFlowContentMargins, so assigning null resets to fresh margins.
        /// </summary>
        private PdfFlowContentMargins outerMargins = new PdfFlowContentMargins();
        private PdfFlowContentMargins innerMargins = new PdfFlowContentMargins();

        /// <summary>Space kept around the content, outside its background.</summary>
        public PdfFlowContentMargins OuterMargins { get { return outerMargins; } set { outerMargins = value ?? new PdfFlowContentMargins(); } }
        /// <summary>Space between the background edge and the content.</summary>
        public PdfFlowContentMargins InnerMargins { get { return innerMargins; } set { innerMargins = value ?? new PdfFlowContentMargins(); } }
        /// <summary>Brush that fills the content area, or null.</summary>
        public PdfBrush Background { get; set; }
        /// <summary>Structure element the content is tagged with, or null.</summary>
        public PdfStructureElement StructureElement { get { return structureElement; } set { structureElement = value; } }
        /// <summary>Raised before the content is drawn on a page.</summary>
        public event EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw;
        /// <summary>Raised after the content is drawn on a page.</summary>
        public event EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw;

        /// <summary>
        /// A new PdfFlowContentDrawEventArgs carrying the page and rectangles is created for each
        /// raise. With no subscribers nothing happens. Both raisers are virtual, so subclasses can
        /// act before or after the event.
        /// </summary>
        internal virtual void OnBeforeContentDraw(PdfPage page, PdfVisualRectangle[] visualRectangles)
        {
            BeforeContentDraw?.Invoke(this, new PdfFlowContentDrawEventArgs(page, visualRectangles));
        }
        internal virtual void OnAfterContentDraw(PdfPage page, PdfVisualRectangle[] visualRectangles)
        {
            AfterContentDraw?.Invoke(this, new PdfFlowContentDrawEventArgs(page, visualRectangles));
        }
        public virtual double GetContentHeight(double width) { throw new NotImplementedException(); }
        internal virtual double GetContentHeight(double width, bool includeMargins) => GetContentHeight(width);
        internal virtual PdfGraphicAlign ToggleFunction() { throw new NotImplementedException(); }
        internal virtual PdfFlowContent[] HidePackage(double width, double height) { throw new NotImplementedException(); }
        /// <summary>
        /// These hooks do nothing by default, so a subclass overrides only the steps it takes part
        /// in.
        /// </summary>
        internal virtual void OpenStore() { }
        internal virtual int SaveSolution(double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles, ref double totalUsedHeight) { throw new NotImplementedException(); }
        internal virtual void EditXmlFile(PdfGraphics graphics, double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles) { }
        internal virtual void CreateContentStructure(PdfStructureElement parentStructureElement) { }
        internal virtual void DisconnectPciture(PdfStructureElement parentElement) { }

        // The same operations under the names PdfFlowTableCompositeCell calls them by.
        internal void ResetContentLayout() => OpenStore();
        /// <summary>
        /// ResetContentLayout and these wrappers forward their arguments unchanged. The ref
        /// totalUsedHeight passes through to SaveSolution, so any change it makes reaches the
        /// original caller.
        /// </summary>
        internal PdfFlowContent[] SplitContent(double width, double height) => HidePackage(width, height);
        internal int RenderContent(double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles, ref double totalUsedHeight) => SaveSolution(left, top, width, height, visualRectangles, ref totalUsedHeight);
        /// <summary>
        /// This overload differs from the one above by its PdfGraphics argument and leads to
        /// EditXmlFile rather than SaveSolution.
        /// </summary>
        internal void RenderContent(PdfGraphics graphics, double left, double top, double width, double height, PdfVisualRectangle[] visualRectangles) => EditXmlFile(graphics, left, top, width, height, visualRectangles);
        internal PdfGraphicAlign GetContent_HorizontalAlign() => ToggleFunction();
        /// <summary>
        /// Forwards to DisconnectPciture, not to CreateContentStructure, even though the names
        /// suggest otherwise.
        /// </summary>
        internal void CustomizeContentStructure(PdfStructureElement parentElement) => DisconnectPciture(parentElement);
    }
}
