/*
 * Walks a page or form content stream and records each image XObject and inline image it meets,
 * along with where that image lands on the page. HandleOperator keeps a stack of graphics states
 * for q, Q and cm, so the current transformation matrix is known when an image is drawn. Images
 * become PdfVisualImage entries, either fully decoded or only described, depending on
 * DecodeImages. Form XObjects are parsed by a nested ContextInfo that starts from the current
 * state, and that parser's images are appended to this one's list. A list of forms being parsed,
 * shared by reference with nested parsers, stops a form from being entered again while it is still
 * open.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class ContextInfo : PdfContentParser
    {
        /// <summary>
        /// Starts with an empty image list; the graphics state comes from the base parser.
        /// </summary>
        internal ContextInfo(PdfContentStreamContainer container) : base(container)
        {
            this.images = new List<PdfVisualImage>();
        }

        /// <summary>
        /// Used for form XObjects, so images inside the form are placed relative to the caller's
        /// state, which may already include the form's Matrix.
        /// </summary>
        internal ContextInfo(PdfContentStreamContainer container, PdfGraphicsState initialState) : base(container, initialState)
        {
            this.images = new List<PdfVisualImage>();
        }

        /// <summary>
        /// When true, image XObjects and inline images are decoded into pixel data; when false,
        /// only their dictionary values are read. Nested form parsers inherit this setting.
        /// </summary>
        internal bool DecodeImages
        {
            get
            {
                return this.decodeImages;
            }
            set
            {
                this.decodeImages = value;
            }
        }

        /// <summary>
        /// Images in the order they were met, including those from nested forms, which are appended
        /// when their form's Do finishes. The list itself is returned, not a copy.
        /// </summary>
        internal List<PdfVisualImage> Images
        {
            get
            {
                return this.images;
            }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op != PdfContentStreamOperatorType.SaveGraphicsState)
            {
                if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
                {
                    // Q discards the top state, so the CTM reverts to the one saved by the
                    // matching q.
                    this.graphicsState.Pop();
                    return;
                }
                if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
                {
                    // cm reads the six matrix values from doubleOperands positions 1 to 6 and
                    // multiplies them into the CTM of the top state only.
                    PdfMatrix pdfMatrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
                    this.graphicsState.Peek().CTM.Multiply(pdfMatrix);
                    return;
                }
                if (op == PdfContentStreamOperatorType.DisplayXObject)
                {
                    PdfCosName pdfCosName = objectOperands[0] as PdfCosName;
                    // Do looks up the operand name in the XObject resources of the current
                    // context. A name that resolves to nothing, or to something that is not a
                    // stream, is ignored.
                    PdfCosStream pdfCosStream = PdfContentStreamContainer.UncheckDockingPane(this.context as PdfCosDictionary, PdfNames.XObject, pdfCosName) as PdfCosStream;
                    if (pdfCosStream != null)
                    {
                        PdfGraphicsState pdfGraphicsState = this.graphicsState.Peek();
                        string value = pdfCosStream.DeployRegistry("/Subtype", "");
                        if (value == "/Image")
                        {
                            PdfVisualImage pdfVisualImage = null;
                            if (this.decodeImages)
                            {
                                pdfVisualImage = Mivoza.Pdf.Imaging.PdfImageDecoder.Decode(pdfCosStream, false, true, false, null);
                            }
                            else
                            {
                                // Without decoding, only dictionary values are copied, and the raw
                                // stream is kept on the image.
                                pdfVisualImage = new PdfVisualImage();
                                pdfVisualImage.BitsPerComponent = pdfCosStream.PublishAction(PdfNames.BitsPerComponent, 0);
                                PdfCosObject value2 = pdfCosStream[PdfNames.ColorSpace];
                                if (value2 != null)
                                {
                                    pdfVisualImage.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(value2);
                                }
                                pdfVisualImage.IsImageMask = pdfCosStream.GetKeyValueAsBool(PdfNames.ImageMask, false);
                                pdfVisualImage.CosStream = pdfCosStream;
                            }
                            pdfVisualImage.ImageID = pdfCosName.Value;
                            // Image space is the unit square, so mapping its four corners through
                            // the CTM gives the image's placement. For example, a CTM of 200 0 0
                            // 100 50 50 yields the corners (50,50), (250,50), (250,150) and
                            // (50,150).
                            PdfPoint[] array = new PdfPoint[]
                            {
                                new PdfPoint(0.0, 0.0),
                                new PdfPoint(1.0, 0.0),
                                new PdfPoint(1.0, 1.0),
                                new PdfPoint(0.0, 1.0)
                            };
                            pdfGraphicsState.CTM.TransformPoints(array);
                            pdfVisualImage.ImageCorners = array;
                            pdfVisualImage.Width = pdfCosStream.PublishAction("/Width", 0);
                            pdfVisualImage.Height = pdfCosStream.PublishAction("/Height", 0);
                            // PDF user space has 72 units per inch, so pixels times 72 divided by
                            // the display size gives dots per inch. For example, 300 pixels shown
                            // 216 units wide gives 300*72/216 = 100 dpi. A zero display size skips
                            // the division.
                            if (pdfVisualImage.DisplayWidth != 0.0)
                            {
                                pdfVisualImage.DpiX = (double)pdfVisualImage.Width * 72.0 / pdfVisualImage.DisplayWidth;
                            }
                            if (pdfVisualImage.DisplayHeight != 0.0)
                            {
                                pdfVisualImage.DpiY = (double)pdfVisualImage.Height * 72.0 / pdfVisualImage.DisplayHeight;
                            }
                            // A mask covers the same area as its image, so it takes the image's
                            // display size and the very same corner array instance. Its DPI is
                            // computed from its own pixel size.
                            if (pdfVisualImage.Mask != null)
                            {
                                pdfVisualImage.Mask.DisplayWidth = pdfVisualImage.DisplayWidth;
                                pdfVisualImage.Mask.DisplayHeight = pdfVisualImage.DisplayHeight;
                                pdfVisualImage.Mask.ImageCorners = array;
                                if (pdfVisualImage.Mask.DisplayWidth != 0.0)
                                {
                                    pdfVisualImage.Mask.DpiX = (double)pdfVisualImage.Mask.Width * 72.0 / pdfVisualImage.Mask.DisplayWidth;
                                }
                                if (pdfVisualImage.Mask.DisplayHeight != 0.0)
                                {
                                    pdfVisualImage.Mask.DpiY = (double)pdfVisualImage.Mask.Height * 72.0 / pdfVisualImage.Mask.DisplayHeight;
                                }
                            }
                            this.images.Add(pdfVisualImage);
                            return;
                        }
                        if (value == "/Form")
                        {
                            // A form already open higher up the chain is skipped. This stops a
                            // form that draws itself, directly or through other forms, from
                            // recursing without end.
                            if (this.IsFormActive(pdfCosStream))
                            {
                                return;
                            }
                            // With a Matrix, the state is copied before the multiply, so the
                            // parent's top state keeps its CTM. Without one, the current state
                            // object is passed on as is.
                            PdfCosArray pdfCosArray = pdfCosStream[PdfNames.Matrix] as PdfCosArray;
                            if (pdfCosArray != null)
                            {
                                PdfMatrix pdfMatrix2 = new PdfMatrix(pdfCosArray.UnregisterDirectory());
                                pdfGraphicsState = new PdfGraphicsState(pdfGraphicsState);
                                pdfGraphicsState.CTM.Multiply(pdfMatrix2);
                            }
                            ContextInfo contextInfo = new ContextInfo(this.contentStreamContainer, pdfGraphicsState);
                            // Parent points to the current context during the nested parse and is
                            // cleared afterwards.
                            pdfCosStream[PdfNames.Parent] = (this.context as PdfCosDictionary);
                            contextInfo.Context = pdfCosStream;
                            contextInfo.DecodeImages = this.decodeImages;
                            // Sharing one list object lets the nested parser see every form open
                            // above it.
                            contextInfo.activeForms = this.activeForms;
                            this.activeForms.Add(pdfCosStream);
                            try
                            {
                                contextInfo.ParseContent(pdfCosStream.DecodedStream, false, true);
                            }
                            finally
                            {
                                // The finally block pops this form even if parsing throws, keeping
                                // the shared list matched to the forms actually open.
                                this.activeForms.RemoveAt(this.activeForms.Count - 1);
                            }
                            pdfCosStream[PdfNames.Parent] = null;
                            // Images from the form are appended after the ones this parser found
                            // before the Do.
                            for (int i = 0; i < contextInfo.Images.Count; i++)
                            {
                                this.images.Add(contextInfo.Images[i]);
                            }
                            return;
                        }
                    }
                }
                else if (op == PdfContentStreamOperatorType.BeginImage)
                {
                    // BI builds the inline image dictionary from the work buffer. Inline images
                    // have no resource name, so ImageID stays null.
                    PdfCosDictionary pdfCosDictionary = this.managerID.DeployDatabase(this.workBuffer, 0L, 0);
                    PdfVisualImage pdfVisualImage2 = new PdfVisualImage();
                    pdfVisualImage2.ImageID = null;
                    PdfPoint[] array2 = new PdfPoint[]
                    {
                        new PdfPoint(0.0, 0.0),
                        new PdfPoint(1.0, 0.0),
                        new PdfPoint(1.0, 1.0),
                        new PdfPoint(0.0, 1.0)
                    };
                    this.graphicsState.Peek().CTM.TransformPoints(array2);
                    pdfVisualImage2.ImageCorners = array2;
                    // Inline dictionaries may use abbreviated keys, so /W and /H are tried when
                    // the full key gives 0. A stored 0 and a missing key look the same here.
                    pdfVisualImage2.Width = pdfCosDictionary.PublishAction("/Width", 0);
                    if (pdfVisualImage2.Width == 0)
                    {
                        pdfVisualImage2.Width = pdfCosDictionary.PublishAction("/W", 0);
                    }
                    pdfVisualImage2.Height = pdfCosDictionary.PublishAction("/Height", 0);
                    if (pdfVisualImage2.Height == 0)
                    {
                        pdfVisualImage2.Height = pdfCosDictionary.PublishAction("/H", 0);
                    }
                    if (pdfVisualImage2.DisplayWidth != 0.0)
                    {
                        pdfVisualImage2.DpiX = (double)pdfVisualImage2.Width * 72.0 / pdfVisualImage2.DisplayWidth;
                    }
                    if (pdfVisualImage2.DisplayHeight != 0.0)
                    {
                        pdfVisualImage2.DpiY = (double)pdfVisualImage2.Height * 72.0 / pdfVisualImage2.DisplayHeight;
                    }
                    // One byte after ID is consumed as the separator before the image data. When
                    // that byte is CR followed by LF, the LF is consumed too, so reading starts at
                    // the data.
                    if (this.managerID.ExtractProcess.ReadByte() == 13 && this.managerID.ExtractProcess.Peek() == 10)
                    {
                        this.managerID.ExtractProcess.ReadByte();
                    }
                    // When HandleInlineImage returns an image, its stream, color space and bit
                    // depth are used. Otherwise color space and bit depth are read from the
                    // dictionary, trying the abbreviated /CS and /BPC keys as well.
                    PdfVisualImage pdfVisualImage3 = this.HandleInlineImage(new PdfContentStreamContainer(this.context as PdfCosDictionaryContainer), pdfCosDictionary, this.decodeImages, null);
                    if (pdfVisualImage3 != null)
                    {
                        pdfVisualImage2.ImageStream = pdfVisualImage3.ImageStream;
                        pdfVisualImage2.ColorSpace = pdfVisualImage3.ColorSpace;
                        pdfVisualImage2.BitsPerComponent = pdfVisualImage3.BitsPerComponent;
                    }
                    else
                    {
                        PdfCosObject pdfCosObject = pdfCosDictionary[PdfNames.ColorSpace];
                        if (pdfCosObject == null)
                        {
                            pdfCosObject = pdfCosDictionary["/CS"];
                        }
                        if (pdfCosObject != null)
                        {
                            pdfVisualImage2.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(pdfCosObject);
                        }
                        pdfVisualImage2.BitsPerComponent = pdfCosDictionary.PublishAction(PdfNames.BitsPerComponent, 0);
                        if (pdfVisualImage2.BitsPerComponent == 0)
                        {
                            pdfVisualImage2.BitsPerComponent = pdfCosDictionary.PublishAction("/BPC", 0);
                        }
                    }
                    this.images.Add(pdfVisualImage2);
                }
            }
            else
            {
                // q pushes a copy of the top state, so later cm changes apply to the copy and Q
                // can restore the saved one.
                PdfGraphicsState item = this.graphicsState.Peek();
                this.graphicsState.Push(new PdfGraphicsState(item));
            }
        }

        /// <summary>
        /// Comparison is by reference, so two distinct stream objects with equal content count as
        /// different forms.
        /// </summary>
        private bool IsFormActive(PdfCosStream form)
        {
            foreach (PdfCosStream active in this.activeForms)
            {
                if (object.ReferenceEquals(active, form))
                {
                    return true;
                }
            }
            return false;
        }

        private bool decodeImages;

        private List<PdfVisualImage> images;

        /// <summary>
        /// Nested parsers created for forms have this replaced by their parent's list, so one list
        /// spans the whole chain of open forms.
        /// </summary>
        private List<PdfCosStream> activeForms = new List<PdfCosStream>();
    }
}
