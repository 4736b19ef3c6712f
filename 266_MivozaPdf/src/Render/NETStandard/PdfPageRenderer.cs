/*
 * Draws one PDF page by decoding its content streams, feeding them to a content parser, and
 * turning each parser event into a call on a renderer back end; visible annotations and form
 * fields are drawn afterwards from their appearance streams. RenderPage builds the matrix from
 * page space to output space and picks the back end, and RenderPageContent joins the streams, runs
 * the parser and walks the annotations. Every event handler copies the parser's CTM and multiplies
 * it by the shared rendering matrix before calling the back end. Form XObjects, soft masks, tiling
 * pattern cells and Type3 glyphs are each drawn by starting a nested parser wired to the same
 * handlers. StopRendering may be called at any time; it stops every parser currently registered
 * and makes the loops return early.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using PdfContentParser = Mivoza.Pdf.Render.NetStandard.AssemblyStream;
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class PdfPageRenderer
    {
        /// <summary>
        /// Turned on by the Quadrifoglio or Experimental renderer arguments; when true, soft-mask
        /// and form bounds are left in form space instead of being mapped to device space here.
        /// </summary>
        private bool _nextGenMode;
        /// <summary>
        /// Page being drawn; its crop or media box, rotation, content streams, resources and
        /// annotations all come from it.
        /// </summary>
        private PdfPage _page;
        private int _pageNumber;
        /// <summary>
        /// List shared with the caller; rendering problems that are not rethrown are appended to
        /// it, and it is handed to every parser this class creates.
        /// </summary>
        private List<PdfRenderingError> _renderingErrors;
        private PdfRenderingErrorHandling _renderingErrorsHandling;
        /// <summary>
        /// Maps page space to output space; each handler multiplies a copy of the parser CTM by it
        /// before passing the result to the back end.
        /// </summary>
        private PdfMatrix _renderingMatrix;
        /// <summary>
        /// Back end chosen in RenderPageContent; every handler forwards to it, so it must be set
        /// before any parser runs.
        /// </summary>
        private BaseRenderer _renderer;
        /// <summary>
        /// Parsers that are parsing right now, nested ones included, so that StopRendering can
        /// reach every one; each is added before parsing and removed afterwards.
        /// </summary>
        private List<PdfContentParser> _parsingContainers;
        private PdfFontSubstitution _defaultFontSubstinutions;
        private Dictionary<long, object> _localeFontCollections;
        /// <summary>
        /// Set by StopRendering and checked between content streams, before parsing and between
        /// annotations, so rendering can end early.
        /// </summary>
        private bool _wasStopCalled;
        /// <summary>
        /// Image decoding options built once per page from the renderer arguments and handed to
        /// every parser, nested ones included.
        /// </summary>
        private PdfImageDecoderContext _imageDecoderContext;

        /// <summary>
        /// Keeps the page and the caller's error list; the rendering matrix, back end and settings
        /// are set later by RenderPage, so this object cannot render before RenderPage is called.
        /// </summary>
        internal PdfPageRenderer(PdfPage page, int pageNumber, List<PdfRenderingError> renderingErrors)
        {
            _page = page;
            _parsingContainers = new List<PdfContentParser>();
            _wasStopCalled = false;
            _nextGenMode = false;
            _pageNumber = pageNumber;
            _renderingErrors = renderingErrors;
        }

        /// <summary>
        /// Returns the rendered page node, or null when StopRendering was called before content
        /// rendering began.
        /// </summary>
        internal PdfRenderNode RenderPage(PdfTileRenderer renderer, double flipX, double flipY, PdfRendererSettings settings, Dictionary<string, string> rendererArgs)
        {
            
            // The crop box takes precedence, and the media box is used only when the page has no
            // crop box.
            PdfStandardRectangle mediaBox = _page.CropBox;

            if (mediaBox == null)
            {
                mediaBox = _page.MediaBox;
            }

            BoundingBox bBox = new BoundingBox(mediaBox.LLX, mediaBox.LLY, mediaBox.URX, mediaBox.URY);
            // The box is rebuilt from the BoundingBox corners, so later code works on a new
            // rectangle and not on the page's own object.
            mediaBox = new PdfStandardRectangle(bBox.X1, bBox.Y1, bBox.X2, bBox.Y2);


            // The matrix translates by (-LLX, -URY), negates y and then applies the page rotation;
            // for a crop box 0 0 612 792 the translation moves the top-left corner (0, 792) to (0,
            // 0).
            _renderingMatrix = new PdfMatrix();
            double scaleX = 1;
            double scaleY = 1;

            _renderingMatrix.Translate(-mediaBox.LLX, -mediaBox.URY);
            _renderingMatrix.Multiply(PdfMatrix.ScaledMatrix(scaleX, -scaleY), true);
            _renderingMatrix.Multiply(PdfMatrix.RotatedMatrix(_page.Rotation), true);


            // Either argument turns on next-gen mode, which resets the surface origin and may
            // replace the matrix built above.
            if (rendererArgs.ContainsKey("Quadrifoglio") == true || rendererArgs.ContainsKey("Experimental"))
            {
                _nextGenMode = true;


                if (settings.RenderingSurface != null)
                {
                    // Keeps the surface width and height but moves its origin to (0, 0).
                    settings.RenderingSurface.BaseSurface.Bounds = new Rendering.Core.BoundingBox(0, 0, settings.RenderingSurface.BaseSurface.Bounds.Width, settings.RenderingSurface.BaseSurface.Bounds.Height);
                }

                if (renderer != null)
                {
                    // With a tile renderer the graphic renderer computes the matrix itself from
                    // the box and rotation, replacing the one built above.
                    _renderingMatrix = renderer.GraphicRenderer.GetRenderingMatrix(mediaBox.LLX, mediaBox.LLY, mediaBox.URX, mediaBox.URY, _page.Rotation);
                }
            }

            PdfRenderNode result = null;

            if (_wasStopCalled == false)
            {
                result = RenderPageContent(renderer, flipX, flipY, settings, rendererArgs);
            }

            return result;
        }

        /// <summary>
        /// May be called while rendering is running; the flag stops the content and annotation
        /// loops, and Stop is sent to every parser that is active at that moment, nested ones
        /// included.
        /// </summary>
        internal void StopRendering()
        {
            _wasStopCalled = true;

            for (int i = 0; i < _parsingContainers.Count; i++)
            {
                _parsingContainers[i].Stop();
            }
        }


        /// <summary>
        /// Picks the back end: a tile renderer is wrapped in an AgdRenderer, and without one a
        /// plain BaseRenderer is used.
        /// </summary>
        private PdfRenderNode RenderPageContent(PdfTileRenderer renderer, double flipX, double flipY, PdfRendererSettings settings, Dictionary<string, string> rendererArgs)
        {

            if (renderer != null)
            {
                // Writes UseBuffer into the caller's dictionary; the overload below reads that key
                // to turn on buffered image decoding, so it must be set before that call.
                rendererArgs["UseBuffer"] = "true";
                _renderer = new AgdRenderer(renderer, settings);
            }
            else
            {
                _renderer = new BaseRenderer();
            }

            return RenderPageContent(_renderer, flipX, flipY, settings, rendererArgs);
        }

        /// <summary>
        /// Joins the page's content streams, parses them with this object's handlers attached, then
        /// draws visible annotations and fields, and returns the back end's rendered page in every
        /// case, including an early stop or a swallowed error.
        /// </summary>
        private PdfRenderNode RenderPageContent(BaseRenderer renderer, double flipX, double flipY, PdfRendererSettings settings, Dictionary<string, string> rendererArgs)
        {


            // These settings are copied into fields because every nested parser created later
            // reads them from here.
            _defaultFontSubstinutions = settings.FontSubstitution;
            _localeFontCollections = settings.LocaleFontCollections;
            _nextGenMode = rendererArgs.ContainsKey("Quadrifoglio");
            _renderingErrorsHandling = settings.ErrorHandling;


            // Each decoder option is on exactly when its key is present in the renderer arguments;
            // the values of the keys are never read.
            _imageDecoderContext = new PdfImageDecoderContext();
            _imageDecoderContext.UseBuffer = rendererArgs.ContainsKey("UseBuffer");
            _imageDecoderContext.DecodeForRendering = rendererArgs.ContainsKey("FastJpegHandling");
            _imageDecoderContext.DecodeForNextGenEngine = rendererArgs.ContainsKey("Quadrifoglio");
            _imageDecoderContext.DecodeForNextGenNativeEngine = rendererArgs.ContainsKey("NativeQuadrifoglio");
            _imageDecoderContext.DecodeToBgra = rendererArgs.ContainsKey("DecodeToBgra");
            _imageDecoderContext.AlignStrideTo4Bytes = rendererArgs.ContainsKey("AlignStrideTo4Bytes");

           PdfStream contents = null; 


            // Contents may be a single stream or an array of streams; an array is joined into one
            // block stream so the parser sees a single content stream.
            PdfCosArray contentArray = _page.CosDictionary[PdfNames.Contents] as PdfCosArray;

            if (contentArray != null)
            {
                contents = new PdfBlockStream();

                for (int i = 0; i < contentArray.Length; i++)
                {
                    // A stop request is honoured between streams, before the whole array has been
                    // decoded.
                    if (_wasStopCalled == true)
                    {
                        return renderer.RenderedPage;
                    }

                    PdfCosStream stream = contentArray[i] as PdfCosStream;
                    if (stream != null)
                    {
                        // The internal stream's position is saved and put back, so reading the
                        // decoded data leaves it where it was.
                        long position = stream.InternalStream.Position;
                        stream.DecodedStream.WriteTo(contents);
                        // A space is written after each stream so that a token at the end of one
                        // stream cannot merge with the first token of the next.
                        contents.WriteByte((byte)' ');
                        stream.InternalStream.Position = position;
                    }
                }
            }
            else
            {
                // A single stream is used as it stands, and when Contents is missing or of another
                // type, contents stays null and only annotations are drawn.
                PdfCosStream stream = _page.CosDictionary[PdfNames.Contents] as PdfCosStream;
                if (stream != null)
                {
                    contents = stream.DecodedStream;
                }
            }

            if (_wasStopCalled == true)
            {
                return renderer.RenderedPage;
            }

            try
            {
                if (contents != null)
                {
                    // Writing the joined streams left the position at the end, and a single stream
                    // may have been read before, so parsing starts from byte 0.
                    contents.Position = 0;
                    PdfContentParser parser = new PdfContentParser(_localeFontCollections, _pageNumber, this._renderingErrors);
                    parser.FontSubstitution = _defaultFontSubstinutions;
                    parser.ImageContext = _imageDecoderContext;

                    parser.Context = _page;
                    parser.RenderingErrorHandling = _renderingErrorsHandling;
                    // The parser is registered before parsing so StopRendering can stop it, and
                    // its handlers are attached for the parse and removed right after it.
                    _parsingContainers.Add(parser);
                    AttachRendererEvents(parser);
                    parser.ParseContent(contents, true, true);
                    RemoveRendererEvents(parser);

                    bool done = _parsingContainers.Remove(parser);
                }


                // Annotations and fields are always drawn in full, so the text, image and graphics
                // flags are forced on and restored afterwards, also when the loop returns early or
                // throws.
                bool renderText = settings.RenderText;
                bool renderImages = settings.RenderImages;
                bool renderGraphics = settings.RenderGraphics;

                settings.RenderText = true;
                settings.RenderImages = true;
                settings.RenderGraphics = true;

                try
                {
                    // Each annotation is checked for a stop request, then skipped or drawn
                    // according to its type, its flags and the settings.
                    for (int i = 0; i < _page.Annotations.Count; i++)
                    {
                        if (_wasStopCalled == true)
                        {
                            return renderer.RenderedPage;
                        }


                        // Form field widgets are controlled by RenderFormFields and their
                        // visibility, while other annotations are controlled by RenderAnnotations
                        // and their Hidden and Invisible flags.
                        if (_page.Annotations[i].Type == PdfAnnotationType.Widget)
                        {
                            PdfFieldWidget fieldWidget = (PdfFieldWidget)_page.Annotations[i];

                            if (fieldWidget.Visibility == PdfFieldWidgetVisibility.Hidden || settings.RenderFormFields == false)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (settings.RenderAnnotations == false || _page.Annotations[i].Hidden == true || _page.Annotations[i].Invisible == true)
                            {
                                continue;
                            }
                        }

                        RenderAnnotation(_page.Annotations[i]);
                    }
                }
                finally
                {
                    // Runs even on the early return above, so the caller's settings always get
                    // their three flags back.
                    settings.RenderText = renderText;
                    settings.RenderImages = renderImages;
                    settings.RenderGraphics = renderGraphics;
                }
            }
            catch (PdfInvalidPageContentException)
            {
                // Invalid page content is rethrown when ErrorHandling is the enum's default value
                // or ThrowExceptionForAnyErrors; otherwise it is dropped and whatever was already
                // drawn is returned.
                if (settings.ErrorHandling == default(PdfRenderingErrorHandling) || settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
                {
                    throw;
                }
            }
            catch (PdfInvalidDataException)
            {
                // Invalid data is rethrown only for ThrowExceptionForAnyErrors, and otherwise it
                // is dropped without adding anything to the error list.
                if (settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                if (settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
                {
                    throw;
                }

                // Any other exception, when not rethrown, is recorded against this page as a
                // generic error that carries the exception message.
                PdfRenderingError error = new PdfRenderingError(_pageNumber, PdfRenderingErrorType.GenericError, ex.Message);

                _renderingErrors.Add(error);
            }

            return renderer.RenderedPage;
        }

        /// <summary>
        /// Draws one annotation by finding its appearance stream, fitting that stream's bounding
        /// box onto the annotation rectangle and rendering it as a form XObject.
        /// </summary>
        private void RenderAnnotation(PdfAnnotation annot)
        {
            PdfCosStream stream = null;

            if (annot is PdfCheckWidget)
            {
                // A check widget draws its checked or unchecked normal appearance according to its
                // state; if the chosen appearance is missing, the widget draws nothing.
                PdfAnnotationAppearance appearance = ((PdfCheckWidget)annot).Checked == true ? ((PdfCheckWidget)annot).CheckedStateNormalAppearance : ((PdfCheckWidget)annot).UncheckedStateNormalAppearance;

                if (appearance != null)
                {
                    stream = appearance.CosDictionary as PdfCosStream;
                }
            }
            else
            {
                if (annot.NormalAppearance != null)
                {
                    stream = annot.NormalAppearance.CosDictionary as PdfCosStream;
                }
            }

            // Other annotations without a stream get an appearance generated, but only when their
            // visual rectangle has positive width and height.
            if (stream == null && annot is PdfCheckWidget == false && annot.VisualRectangle != null)
            {
                PdfVisualRectangle visualRectangle = annot.VisualRectangle;
                if (visualRectangle.Width > 0 && visualRectangle.Height > 0)
                {
                    annot.CreateAppearance(true);

                    if (annot.NormalAppearance != null)
                    {
                        stream = annot.NormalAppearance.CosDictionary as PdfCosStream;
                    }
                }
            }

            if (stream != null)
            {
                PdfCosArray rectArray = annot.CosDictionary[PdfNames.Rect] as PdfCosArray;
                if (rectArray != null)
                {
                    double llx = rectArray.GetElementAsNumber(0);
                    double lly = rectArray.GetElementAsNumber(1);
                    double urx = rectArray.GetElementAsNumber(2);
                    double ury = rectArray.GetElementAsNumber(3);

                    // Rect corners may come in any order, so each axis is swapped to make llx <=
                    // urx and lly <= ury.
                    if (urx < llx)
                    {
                        double t = urx;
                        urx = llx;
                        llx = t;
                    }

                    if (ury < lly)
                    {
                        double t = ury;
                        ury = lly;
                        lly = t;
                    }

                    double width = urx - llx;
                    double height = ury - lly;

                    PdfCosArray bboxArray = stream[PdfNames.BBox] as PdfCosArray;
                    // Zero-size rectangles, and rectangles of 65535 or more units on either side,
                    // are skipped, as are streams without a BBox.
                    if (bboxArray != null && width != 0 && height != 0)
                    {
                        if (width < 65535 && height < 65535)
                        {
                            double[] bbox = new double[] { bboxArray.GetElementAsNumber(0), bboxArray.GetElementAsNumber(1), bboxArray.GetElementAsNumber(2), bboxArray.GetElementAsNumber(3) };

                            // The BBox is normalised in the same way as the rectangle so the scale
                            // factors below come out positive.
                            if (bbox[2] < bbox[0])
                            {
                                double t = bbox[2];
                                bbox[2] = bbox[0];
                                bbox[0] = t;
                            }

                            if (bbox[3] < bbox[1])
                            {
                                double t = bbox[3];
                                bbox[3] = bbox[1];
                                bbox[1] = t;
                            }

                            PdfCosArray matrixArray = stream[PdfNames.Matrix] as PdfCosArray;
                            // The BBox is mapped in place through the form's Matrix, or through
                            // the identity when none is given, so the fit uses the box as the form
                            // will actually draw it.
                            PdfAnnotationRenderer.CalculateBoundBox(matrixArray == null ? new PdfMatrix() : PdfAnnotationRenderer.CreateMatrix(matrixArray), bbox);

                            // Scale and translation map the mapped BBox onto the rectangle: with
                            // Rect 100 200 300 250 (width 200, height 50) and BBox 10 5 110 30,
                            // scaleX = 200 / 100 = 2, scaleY = 50 / 25 = 2, translateX = 100 - 10
                            // * 2 = 80 and translateY = 200 - 5 * 2 = 190, so the corner (10, 5)
                            // lands on (100, 200). A BBox with zero width or height gives a scale
                            // of 0.
                            double scaleX = bbox[2] - bbox[0] == 0 ? 0 : (double)width / (bbox[2] - bbox[0]);
                            double scaleY = bbox[3] - bbox[1] == 0 ? 0 : (double)height / (bbox[3] - bbox[1]);
                            double translateX = llx - bbox[0] * scaleX;
                            double translateY = lly - bbox[1] * scaleY;

                            // A fresh graphics state is used so the appearance does not inherit
                            // anything from the page content's last state.
                            PdfRenderingGraphicsState clonedState = new PdfRenderingGraphicsState();
                            clonedState.CTM = new PdfMatrix(scaleX, 0, 0, scaleY, translateX, translateY);

                            RenderSoftMask(stream, clonedState, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connects every drawing event of a parser to this object's handlers; it must be paired
        /// with RemoveRendererEvents on the same parser after parsing.
        /// </summary>
        private void AttachRendererEvents(PdfContentParser parser)
        {
            parser.OnGraphicsStateSaved += OnGraphicsStateSaved;
            parser.OnGraphicsStateRestored += OnGraphicsStateRestored;
            parser.OnStateChanged += OnStateChanged;
            parser.OnStrokePath += OnStrokePath;
            parser.OnPaint += OnPaint;
            parser.OnFillStrokePath += OnFillStrokePath;
            parser.OnClipPath += OnClipPath;
            parser.OnClipRestored += OnRestoreClipping;
            parser.OnShading += OnShading;
            // The soft-mask event is handled by OnTextAreaChanged, and form XObjects are handled
            // by RenderSoftMask.
            parser.OnSoftMask += OnTextAreaChanged;
            parser.OnImage += OnImage;
            parser.OnImageMask += OnImageMask;
            parser.OnInlineImage += OnInlineImage;
            parser.OnFormXObject += RenderSoftMask;
            parser.OnPattern += OnPatternRendering;
            parser.OnText += RenderTextGlyphs;

        }

        private void RemoveRendererEvents(PdfContentParser parser)
        {
            parser.OnGraphicsStateSaved -= OnGraphicsStateSaved;
            parser.OnGraphicsStateRestored -= OnGraphicsStateRestored;
            parser.OnStateChanged -= OnStateChanged;
            parser.OnStrokePath -= OnStrokePath;
            parser.OnPaint -= OnPaint;
            parser.OnFillStrokePath -= OnFillStrokePath;
            parser.OnClipPath -= OnClipPath;
            parser.OnClipRestored -= OnRestoreClipping;
            parser.OnShading -= OnShading;
            parser.OnSoftMask -= OnTextAreaChanged;
            parser.OnImage -= OnImage;
            parser.OnImageMask -= OnImageMask;
            parser.OnInlineImage -= OnInlineImage;
            parser.OnFormXObject -= RenderSoftMask;
            parser.OnPattern -= OnPatternRendering;
            parser.OnText -= RenderTextGlyphs;
        }

        /// <summary>
        /// The saved state is sent to the back end with its CTM already combined with the rendering
        /// matrix, and the parser's own matrix is left unchanged because only a copy is multiplied.
        /// </summary>
        private void OnGraphicsStateSaved(PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            _renderer.OnGraphicsStateSaved(state, ctm);
        }

        private void OnGraphicsStateRestored(PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            _renderer.OnGraphicsStateRestored(state, ctm);
        }

        private void OnStateChanged(PdfRenderingGraphicsState state)
        {
            _renderer.OnRenderingHintChanged(state);
        }

        /// <summary>
        /// Strokes a path, with three cases: a shading pattern is drawn through a memory bitmap
        /// clipped to the path, a tiling pattern is painted inside a clip, and any other colour is
        /// stroked directly. When no stroke colour space is set, nothing is drawn.
        /// </summary>
        private void OnStrokePath(GraphicPath path, PdfRenderingGraphicsState state, bool removeColor)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);



            if (state.StrokeColorSpace != null)
            {
                if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern && state.StrokePattern != null)
                {
                    if (state.StrokePattern.Shading != null)
                    {
                        // The clip bounds are checked, and when the box has no positive width or
                        // height the shading stroke draws nothing.
                        double[] bounds = _renderer.CalculateClipPathBoundBox(path, state, ctm, true);
                        if (bounds[2] - bounds[0] > 0 && bounds[3] - bounds[1] > 0)
                        {
                            // The order is bitmap, save state, clip, draw shading, restore clip,
                            // decrement ClipDepth, restore state, release bitmap; each step has
                            // its partner in this sequence, so they must be kept paired.
                            _renderer.RenderClippedMemoryBitmap(bounds, state);
                            _renderer.OnGraphicsStateSaved(state, ctm);
                            _renderer.SaveClippingPage(path, state, ctm);
                            _renderer.RenderClippedShading(state.StrokePattern.Shading, state, _renderingMatrix, false, true);
                            _renderer.RestoreClippingPage();
                            state.ClipDepth--;
                            _renderer.OnGraphicsStateRestored(state, ctm);
                            _renderer.OnReleasedMemoryBitmap(state);
                            return;
                        }
                    }
                    else
                    {
                        _renderer.OnGraphicsStateSaved(state, ctm);
                        _renderer.SaveClippingPage(path, state, ctm);
                        _renderer.OnPaintBitmapRendering(path, state, _renderingMatrix, true);
                        _renderer.RestoreClippingPage();
                        state.ClipDepth--;
                        _renderer.OnGraphicsStateRestored(state, ctm);
                        return;
                    }


                }
                else
                {
                    // This branch also handles a Pattern colour space whose StrokePattern has not
                    // been resolved, which is then stroked like a plain colour.
                    _renderer.OnStrokePath(path, state, ctm, removeColor);
                }
            }
        }

        /// <summary>
        /// Fills a path using the same three cases as OnStrokePath, with the fill colour space and
        /// pattern; the path itself becomes the clip, using the requested fill rule.
        /// </summary>
        private void OnPaint(GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool removeColor)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            if (state.FillColorSpace != null)
            {

                if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern && state.FillPattern != null)
                {
                    if (state.FillPattern.Shading != null)
                    {
                        // Unlike the stroke case, the bounds are not checked for a positive area,
                        // so the memory bitmap is requested for any bounds.
                        double[] bounds = _renderer.CalculateClipPathBoundBox(path, state, ctm, removeColor);
                        _renderer.RenderClippedMemoryBitmap(bounds, state);
                        _renderer.OnGraphicsStateSaved(state, ctm);
                        _renderer.SetClipPath(path, state, ctm, fillMode, removeColor);
                        _renderer.RenderClippedShading(state.FillPattern.Shading, state, _renderingMatrix, removeColor, false);
                        _renderer.RestoreClippingPage();
                        state.ClipDepth = state.ClipDepth - 1;
                        _renderer.OnGraphicsStateRestored(state, ctm);
                        _renderer.OnReleasedMemoryBitmap(state);
                        return;
                    }
                    else
                    {
                        _renderer.OnGraphicsStateSaved(state, ctm);
                        _renderer.SetClipPath(path, state, ctm, fillMode, removeColor);
                        _renderer.OnPaintBitmapRendering(path, state, _renderingMatrix, removeColor);
                        _renderer.RestoreClippingPage();
                        state.ClipDepth = state.ClipDepth - 1;
                        _renderer.OnGraphicsStateRestored(state, ctm);
                        return;
                    }
                }
                else
                {
                    _renderer.OnPaint(path, state, ctm, fillMode, removeColor);
                    return;
                }
            }



        }

        /// <summary>
        /// The fill runs before the stroke so the stroke is drawn on top of the fill.
        /// </summary>
        private void OnFillStrokePath(GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool removeColor)
        {
            OnPaint(path, state, fillMode, removeColor);
            OnStrokePath(path, state, removeColor);
        }

        private void OnClipPath(GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool removeColor)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            // EndUpdate is called on the path before it becomes the clip.
            path.EndUpdate();
            _renderer.SetClipPath(path, state, ctm, fillMode, removeColor);
        }

        private void OnRestoreClipping()
        {
            _renderer.RestoreClippingPage();
        }

        private void OnShading(GraphicShading shading, PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            // A sh operator paints the shading over the whole current clip, so the combined CTM is
            // passed rather than only the rendering matrix.
            _renderer.RenderClippedShading(shading, state, ctm, true, false);
        }

        /// <summary>
        /// The renderer receives a copy of the CTM taken before the multiplication. While the call
        /// runs, state.CTM is multiplied in place by the rendering matrix, and its six components
        /// are written back afterwards so the parser's matrix is unchanged.
        /// </summary>
        private void OnImage(GraphicImage image, PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            PdfMatrix matrix = state.CTM;

            double r0 = matrix.M11;
            double r1 = matrix.M12;
            double r2 = matrix.M21;
            double r3 = matrix.M22;
            double xt = matrix.TX;
            double yt = matrix.TY;

            matrix.Multiply(_renderingMatrix, true);


            _renderer.OnPaintImage(image, state, ctm);




            matrix.M11 = r0;
            matrix.M12 = r1;
            matrix.M21 = r2;
            matrix.M22 = r3;
            matrix.TX = xt;
            matrix.TY = yt;
        }

        /// <summary>
        /// Uses the same temporary in-place multiply and write-back of the state's CTM as OnImage,
        /// for image masks.
        /// </summary>
        private void OnImageMask(GraphicImage image, PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            PdfMatrix matrix = state.CTM;

            double r0 = matrix.M11;
            double r1 = matrix.M12;
            double r2 = matrix.M21;
            double r3 = matrix.M22;
            double xt = matrix.TX;
            double yt = matrix.TY;

            matrix.Multiply(_renderingMatrix, true);


            _renderer.OnPaintImageMask(image, state, ctm);



            matrix.M11 = r0;
            matrix.M12 = r1;
            matrix.M21 = r2;
            matrix.M22 = r3;
            matrix.TX = xt;
            matrix.TY = yt;
        }

        /// <summary>
        /// Uses the same temporary in-place multiply and write-back of the state's CTM as OnImage,
        /// for inline images.
        /// </summary>
        private void OnInlineImage(GraphicImage image, PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            PdfMatrix matrix = state.CTM;

            double r0 = matrix.M11;
            double r1 = matrix.M12;
            double r2 = matrix.M21;
            double r3 = matrix.M22;
            double xt = matrix.TX;
            double yt = matrix.TY;

            matrix.Multiply(_renderingMatrix, true);


            _renderer.OnPaintInlineImage(image, state, ctm);


            matrix.M11 = r0;
            matrix.M12 = r1;
            matrix.M21 = r2;
            matrix.M22 = r3;
            matrix.TX = xt;
            matrix.TY = yt;
        }

        /// <summary>
        /// When a soft mask is active, its bounds are prepared, the mask form is drawn with a plain
        /// cloned state between OnBackgroundRendering and OnRenderingComplete, and then the back
        /// end is told that the text area changed; without a soft mask only that last call is made.
        /// </summary>
        private void OnTextAreaChanged(PdfRenderingGraphicsState state)
        {

            if (state.SoftMask != null)
            {
                double[] bounds = CosArrayHelper.ToDoubleArray(state.SoftMask.Mask.CosDictionary[PdfNames.BBox] as PdfCosArray);

                PdfMatrix ctm = new PdfMatrix(state.CTM);
                PdfMatrix oldCTM = state.CTM;

                // The mask's own Matrix is combined with a copy of the CTM, so the state's matrix
                // itself is not changed here.
                if (state.SoftMask.Mask.Matrix != null)
                {
                    ctm.Multiply(state.SoftMask.Mask.Matrix, false);
                }

                // In classic mode the BBox is mapped through the combined CTM and then the
                // rendering matrix to device bounds, while in next-gen mode the bounds stay in
                // form space and the state briefly carries the combined CTM instead.
                if (_nextGenMode == false)
                {
                    PdfAnnotationRenderer.CalculateBoundBox(ctm, bounds);
                    PdfAnnotationRenderer.CalculateBoundBox(_renderingMatrix, bounds);
                }
                else
                {
                    state.CTM = ctm;
                }

                _renderer.OnBackgroundRendering(bounds, state);
                // The original CTM is put back before the mask content is drawn.
                state.CTM = oldCTM;

                // The mask content is drawn without a soft mask, with Normal blending and with
                // full alpha, so the mask's own pixels are not altered by the effects it is about
                // to define.
                PdfRenderingGraphicsState clonedState = new PdfRenderingGraphicsState(state);
                clonedState.SoftMask = null;
                clonedState.BlendMode = PdfBlendMode.Normal;
                clonedState.FillAlpha = 1;
                clonedState.StrokeAlpha = 1;


                PdfGroupXObject group = state.SoftMask.Mask.TransparencyGroup;
                // The mask's transparency group is set to null while RenderSoftMask runs and put
                // back immediately afterwards.
                state.SoftMask.Mask.TransparencyGroup = null;
                RenderSoftMask(state.SoftMask.Mask.CosDictionary as PdfCosStream, clonedState, false);
                state.SoftMask.Mask.TransparencyGroup = group;

                _renderer.OnRenderingComplete(state);

            }

            _renderer.OnTextAreaChanged(state);

        }

        /// <summary>
        /// Builds a closed rectangle path for a clip from a box given as x0, y0, x1, y1; it starts
        /// at (x0, y0), runs through (x1, y0), (x1, y1) and (x0, y1), and ends with an item that
        /// has no points. The coordinates are copied into new arrays, so later in-place changes to
        /// the box do not affect the path.
        /// </summary>
        private GraphicPath CreateRectangle(double[] bbox)
        {
            GraphicPathItem item_0 = new GraphicPathItem();
            item_0.ItemCommand = 1;
            item_0.Points = new double[] { bbox[0], bbox[1] };

            GraphicPath path = new GraphicPath(item_0);

            GraphicPathItem item_1 = new GraphicPathItem();
            item_1.ItemCommand = 2;
            item_1.Points = new double[] { bbox[2], bbox[1] };

            path.AddItem(item_1);

            GraphicPathItem item_2 = new GraphicPathItem();
            item_2.ItemCommand = 2;
            item_2.Points = new double[] { bbox[2], bbox[3] };

            path.AddItem(item_2);

            GraphicPathItem item_3 = new GraphicPathItem();
            item_3.ItemCommand = 2;
            item_3.Points = new double[] { bbox[0], bbox[3] };

            path.AddItem(item_3);

            GraphicPathItem item_4 = new GraphicPathItem();
            item_4.ItemCommand = 6;
            item_4.Points = new double[0];

            path.AddItem(item_4);

            return path;
        }

        /// <summary>
        /// Opens a pattern cell on the back end using the cell's CTM combined with the rendering
        /// matrix, and must be paired with OnPatternEnd.
        /// </summary>
        private void OnPatternBegin(GraphicPattern pattern, PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            _renderer.OnPatternBegin(pattern, state, ctm);
        }

        private void OnPatternEnd(GraphicPattern pattern)
        {

            _renderer.OnPatternEnd(pattern);
        }

        /// <summary>
        /// Only tiling patterns are handled, meaning PatternType 1 or no PatternType entry; other
        /// types do nothing. A cell with a usable BBox is parsed between OnPatternBegin and
        /// OnPatternEnd, and the pattern is then stored as the stroke or fill pattern.
        /// </summary>
        private void OnPatternRendering(PdfCosDictionary resourceDictionary, PdfRenderingGraphicsState state, bool strokePattern)
        {
            if ((int)resourceDictionary.GetKeyValueAsNumber(PdfNames.PatternType, 1) == 1)
            {
                PdfTilingPattern tilingPattern = null;

                // PaintType 1 builds a coloured pattern, and any other value builds an uncoloured
                // one; the current colour is converted into ArgbFill only when PaintType is 2.
                int paintType = (int)resourceDictionary.GetKeyValueAsNumber(PdfNames.PaintType, 1);

                if (paintType == 1)
                {
                    tilingPattern = new PdfColoredTilingPattern(1, 1);
                }
                else
                {
                    tilingPattern = new PdfUncoloredTilingPattern(1, 1);
                }

                tilingPattern.PatternContainer = new PdfFormXObject(resourceDictionary as PdfCosStream);

                GraphicPattern gPattern = new GraphicPattern();
                gPattern.XStep = resourceDictionary.GetKeyValueAsNumber(PdfNames.XStep, 0);
                gPattern.YStep = resourceDictionary.GetKeyValueAsNumber(PdfNames.YStep, 0);

                // A missing Matrix entry leaves the identity, so the cell is drawn in default
                // pattern space.
                double[] matrix = new double[] { 1, 0, 0, 1, 0, 0 };

                PdfCosArray matrixArray = resourceDictionary[PdfNames.Matrix] as PdfCosArray;
                if (matrixArray != null)
                {
                    matrix = CosArrayHelper.ToDoubleArray(matrixArray);
                }

                gPattern.Matrix = new PdfMatrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);

                PdfRenderingGraphicsState clonedState = new PdfRenderingGraphicsState();
                // The cell is parsed with a fresh state whose CTM is only the pattern matrix, so
                // it starts from no page transformation.
                clonedState.CTM = new PdfMatrix(gPattern.Matrix);

                PdfCosArray bboxArray = resourceDictionary[PdfNames.BBox] as PdfCosArray;
                if (bboxArray != null)
                {
                    double[] bbox = CosArrayHelper.ToDoubleArray(bboxArray);

                    // A BBox with fewer than four numbers skips drawing the cell, but the pattern
                    // is still assigned to the state below.
                    if (bbox.Length >= 4)
                    {


                        gPattern.Bbox = bbox;
                        OnPatternBegin(gPattern, clonedState);

                        // This nested parser is not added to the list of active parsers, so
                        // StopRendering cannot stop it.
                        PdfContentParser parser = new PdfContentParser(clonedState, _localeFontCollections, _pageNumber, this._renderingErrors);
                        parser.Context = tilingPattern.PatternContainer;
                        parser.ImageContext = _imageDecoderContext;


                        AttachRendererEvents(parser);
                        parser.ParseContent((resourceDictionary as PdfCosStream).DecodedStream, true, true);
                        RemoveRendererEvents(parser);

                        OnPatternEnd(gPattern);
                    }
                }

                if (strokePattern == true)
                {
                    double[] color = state.StrokeColor;
                    state.StrokePattern = gPattern;
                    PdfPatternColorSpace patternColorSpace = state.StrokeColorSpace as PdfPatternColorSpace;

                    // An uncoloured pattern takes its colour from the current colour values and
                    // the base space named after Pattern in the colour-space array. Only
                    // DeviceRGB, DeviceCMYK and DeviceGray are converted, and any other base
                    // leaves ArgbFill unset.
                    if (paintType == 2)
                    {
                        PdfColorSpace colorSpace = null;
                        PdfCosArray colorSpaceArray = patternColorSpace.CosObject as PdfCosArray;
                        if (colorSpaceArray != null)
                        {
                            if (colorSpaceArray.Length > 1)
                            {
                                if (colorSpaceArray[1] is PdfCosName)
                                {
                                    switch ((colorSpaceArray[1] as PdfCosName).Value)
                                    {
                                        case "/DeviceRGB":
                                            colorSpace = new PdfRgbColorSpace();
                                            break;
                                        case "/DeviceCMYK":
                                            colorSpace = new PdfCmykColorSpace();
                                            break;
                                        case "/DeviceGray":
                                            colorSpace = new PdfGrayColorSpace();
                                            break;
                                    }

                                    if (colorSpace != null)
                                    {
                                        byte[] rgb = new byte[3];
                                        colorSpace.ConvertToRgb(color, 0, rgb, 0);
                                        // The colour is packed as opaque ARGB: rgb 255, 128, 0
                                        // gives 0xFF000000 + 0xFF0000 + 0x8000 + 0x00 =
                                        // 0xFFFF8000. The unchecked cast lets the high byte fill
                                        // the sign bit of the int.
                                        gPattern.ArgbFill = unchecked((int)0xFF000000) + (rgb[0] << 16) + (rgb[1] << 8) + rgb[2];
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The fill branch mirrors the stroke branch above, using the fill colour, fill
                    // colour space and FillPattern.
                    double[] color = state.FillColor;
                    state.FillPattern = gPattern;
                    PdfPatternColorSpace patternColorSpace = state.FillColorSpace as PdfPatternColorSpace;

                    if (paintType == 2)
                    {
                        PdfColorSpace colorSpace = null;
                        PdfCosArray colorSpaceArray = patternColorSpace.CosObject as PdfCosArray;
                        if (colorSpaceArray != null)
                        {
                            if (colorSpaceArray.Length > 1)
                            {
                                if (colorSpaceArray[1] is PdfCosName)
                                {
                                    switch ((colorSpaceArray[1] as PdfCosName).Value)
                                    {
                                        case "/DeviceRGB":
                                            colorSpace = new PdfRgbColorSpace();
                                            break;
                                        case "/DeviceCMYK":
                                            colorSpace = new PdfCmykColorSpace();
                                            break;
                                        case "/DeviceGray":
                                            colorSpace = new PdfGrayColorSpace();
                                            break;
                                    }

                                    if (colorSpace != null)
                                    {
                                        byte[] rgb = new byte[3];
                                        colorSpace.ConvertToRgb(color, 0, rgb, 0);
                                        gPattern.ArgbFill = unchecked((int)0xFF000000) + (rgb[0] << 16) + (rgb[1] << 8) + rgb[2];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Type3 glyphs are drawn as small content streams. All other glyphs are merged into one
        /// outline path and handled according to the text rendering mode.
        /// </summary>
        private void RenderTextGlyphs(PdfRenderingGraphicsState state)
        {
            if (state.RenderingFont.FontData.Renderer.RendererType == FontRendererType.Type3)
            {
                RenderTextGlyphsDynamic(state);
            }
            else
            {
                PdfMatrix textMatrix = null;

                GraphicPath vector = new GraphicPath();


                for (int i = 0; i < state.Glyphs.Count; i++)
                {
                    // Each glyph uses the text matrix with its translation replaced by the glyph's
                    // own position, so outlines are scaled and skewed by the text matrix and then
                    // moved to that glyph's spot.
                    textMatrix = new PdfMatrix(state.TextMatrix);
                    textMatrix.TX = state.Glyphs[i].X;
                    textMatrix.TY = state.Glyphs[i].Y;



                    if (state.Glyphs[i].VectorGlyph != null)
                    {
                        for (int j = 0; j < state.Glyphs[i].VectorGlyph.Paths.Count; j++)
                        {
                            GraphicPath path = new GraphicPath(state.Glyphs[i].VectorGlyph.Paths[j]);
                            path.OnMatrixChanged(textMatrix);
                            path.Translate(textMatrix.TX, textMatrix.TY);
                            path.EndUpdate();

                            vector.AddPath(path);
                        }
                    }
                }

                vector.Complete();

                // A clip that an earlier Clip-mode text operation built up is applied here, at the
                // first text drawn in any other mode, and is then cleared.
                if (state.TextRenderingMode != PdfTextRenderingMode.Clip && state.TextClipPath != null)
                {
                    OnClipPath(state.TextClipPath, state, PdfFillMode.Winding, false);
                    state.TextClipPath = null;

                }

                switch (state.TextRenderingMode)
                {
                    case PdfTextRenderingMode.Fill:
                        {
                            OnPaint(vector, state, PdfFillMode.Winding, true);
                        }
                        break;
                    case PdfTextRenderingMode.Stroke:
                        {
                            OnStrokePath(vector, state, true);
                        }
                        break;
                    case PdfTextRenderingMode.FillStroke:
                        {
                            OnPaint(vector, state, PdfFillMode.Winding, true);
                            OnStrokePath(vector, state, true);
                        }
                        break;
                    case PdfTextRenderingMode.FillClip:
                        {
                            OnPaint(vector, state, PdfFillMode.Winding, true);
                            OnClipPath(vector, state, PdfFillMode.Winding, true);
                        }
                        break;
                    case PdfTextRenderingMode.StrokeClip:
                        {
                            OnStrokePath(vector, state, true);
                            OnClipPath(vector, state, PdfFillMode.Winding, true);
                        }
                        break;
                    case PdfTextRenderingMode.FillStrokeClip:
                        {
                            OnPaint(vector, state, PdfFillMode.Winding, true);
                            OnStrokePath(vector, state, true);
                            OnClipPath(vector, state, PdfFillMode.Winding, true);
                        }
                        break;
                    case PdfTextRenderingMode.Clip:
                        {
                            // In Clip mode nothing is painted; the glyph outlines are added to the
                            // pending text clip, which takes effect at the next text drawn in
                            // another mode.
                            if (state.TextClipPath != null)
                            {

                                state.TextClipPath.AddPath(vector);



                            }
                            else
                            {
                                state.TextClipPath = vector;
                            }
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Draws each Type3 glyph by running the glyph's content stream as a form XObject, placed
        /// by the CTM combined with the text matrix at that glyph's position.
        /// </summary>
        private void RenderTextGlyphsDynamic(PdfRenderingGraphicsState state)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            PdfMatrix textMatrix = null;

            PdfTextRenderer textRenderer = state.RenderingFont.FontData.Renderer as PdfTextRenderer;

            // A Type3 font without its own Resources is given the page's resources; this writes
            // into the font dictionary itself and lasts beyond this call.
            if (state.FontDictionary[PdfNames.Resources] == null)
            {
                state.FontDictionary[PdfNames.Resources] = _page.CosDictionary[PdfNames.Resources];
            }

            // The state is cloned before the stroke colour is set to the fill colour, so the
            // caller's state keeps its own stroke settings.
            state = new PdfRenderingGraphicsState(state);
            state.StrokeColor = state.FillColor;
            state.StrokeColorSpace = state.FillColorSpace;

            double[] fe = new double[3];


            for (int i = 0; i < state.Glyphs.Count; i++)
            {
                textMatrix = new PdfMatrix(state.TextMatrix);
                textMatrix.TX = state.Glyphs[i].X;
                textMatrix.TY = state.Glyphs[i].Y;

                // A fresh copy of the starting CTM is used for each glyph, so the glyph placements
                // do not build on one another.
                state.CTM = new PdfMatrix(ctm);
                state.CTM.Multiply(textMatrix);

                PdfMatrix glyphMatrix = textRenderer.FontMatrix;

                PdfStream glyphStream = textRenderer.GetGlyphStream(state.Glyphs[i].GlyphIndex);
                if (glyphStream != null)
                {
                    state.RenderingFont.GetGlyphMetrics(state.Glyphs[i].GlyphIndex, fe);

                    // A zero third metric falls back to 10, so the BBox below can never have zero
                    // size.
                    if (fe[2] == 0)
                    {
                        fe[2] = 10;
                    }

                    glyphStream.Position = 0;
                    byte[] streamData = new byte[glyphStream.Length];
                    glyphStream.Read(streamData, 0, streamData.Length);

                    PdfCosStream stream = new PdfCosStream();
                    stream.Stream = streamData;


                    // The glyph form gets a square BBox of ten times the third metric in each
                    // direction; for a value of 10 this is -100 -100 100 100.
                    PdfCosArray bbox = new PdfCosArray();
                    bbox.Add(new PdfCosNumber(-fe[2] * 10));
                    bbox.Add(new PdfCosNumber(-fe[2] * 10));
                    bbox.Add(new PdfCosNumber(fe[2] * 10));
                    bbox.Add(new PdfCosNumber(fe[2] * 10));

                    stream[PdfNames.BBox] = bbox;

                    // The font matrix becomes the form Matrix, so glyph space is scaled into text
                    // space by RenderSoftMask.
                    PdfCosArray matrix = new PdfCosArray();
                    matrix.Add(new PdfCosNumber(glyphMatrix.M11));
                    matrix.Add(new PdfCosNumber(glyphMatrix.M12));
                    matrix.Add(new PdfCosNumber(glyphMatrix.M21));
                    matrix.Add(new PdfCosNumber(glyphMatrix.M22));
                    matrix.Add(new PdfCosNumber(glyphMatrix.TX));
                    matrix.Add(new PdfCosNumber(glyphMatrix.TY));

                    stream[PdfNames.Matrix] = matrix;
                    stream[PdfNames.Resources] = state.FontDictionary[PdfNames.Resources];

                    RenderSoftMask(stream, state, true);
                }
            }
        }

        /// <summary>
        /// Draws any form stream (form XObjects, soft masks, annotation appearances and Type3
        /// glyphs) by clipping to its BBox, optionally inside a memory bitmap and a transparency
        /// group, and parsing its content with a nested parser; every opened step is closed in
        /// reverse order.
        /// </summary>
        private void RenderSoftMask(PdfCosStream sMask, PdfRenderingGraphicsState state, bool fillGlyphs)
        {
            PdfMatrix oldCTM = new PdfMatrix(state.CTM);

            PdfFormXObject xobject = new PdfFormXObject(sMask);

            PdfMatrix softMaskMatrix = xobject.Matrix;

            if (softMaskMatrix != null)
            {
                // The form Matrix is combined with a copy of the caller's CTM, so the caller's
                // state is not changed.
                oldCTM.Multiply(softMaskMatrix, false);
            }

            PdfRenderingGraphicsState clonedState = new PdfRenderingGraphicsState(state);
            clonedState.IsFormXObject = true;
            clonedState.CTM = oldCTM;
            clonedState.StateName = "FormXObjectGS";

            PdfCosArray bboxArray = ((PdfCosDictionary)sMask)[PdfNames.BBox] as PdfCosArray;
            if (bboxArray != null)
            {
                double[] bbox = CosArrayHelper.ToDoubleArray(bboxArray);
                // A BBox of exactly 32768, 32768, -32768, -32768 makes the form draw nothing.
                if (bbox[0] == 32768 && bbox[1] == 32768 && bbox[2] == -32768 && bbox[3] == -32768)
                {
                    return;
                }


                if (bbox.Length >= 4)
                {
                    // The clip rectangle is taken from the BBox in form space before the BBox may
                    // be changed in place below.
                    GraphicPath mask = CreateRectangle(bbox);
                    // A non-Normal blend mode or an active soft mask sends the form into a memory
                    // bitmap; in classic mode the BBox is first mapped through the form's CTM, and
                    // RenderClippedMemoryBitmap then maps a copy of it through the rendering
                    // matrix.
                    if (state.BlendMode != PdfBlendMode.Normal || state.SoftMask != null)
                    {
                        if (_nextGenMode == false)
                        {
                            PdfAnnotationRenderer.CalculateBoundBox(oldCTM, bbox);
                        }
                        RenderClippedMemoryBitmap(bbox, clonedState);
                    }

                    PdfTransparencyGroup group = xobject.TransparencyGroup as PdfTransparencyGroup;
                    if (group != null)
                    {
                        // This condition is the opposite of the one above within classic mode, so
                        // the BBox is mapped through the CTM at most once before group rendering.
                        if (state.BlendMode == PdfBlendMode.Normal && state.SoftMask == null && _nextGenMode == false)
                        {
                            PdfAnnotationRenderer.CalculateBoundBox(oldCTM, bbox);
                        }
                        OnGroupRendering(bbox, clonedState, group);
                    }



                    // The state save and the clip come after the bitmap and group setup, and are
                    // undone before them below.
                    OnGraphicsStateSaved(clonedState);

                    OnClipPath(mask, clonedState, PdfFillMode.Winding, false);

                    // The nested parser is registered as active so that StopRendering reaches it,
                    // and it uses the same font substitution, error handling and image options as
                    // the page parser.
                    PdfContentParser parser = new PdfContentParser(clonedState, _localeFontCollections, _pageNumber, this._renderingErrors);
                    parser.RenderingErrorHandling = _renderingErrorsHandling;
                    parser.FontSubstitution = _defaultFontSubstinutions;
                    parser.Context = new PdfFormXObject(sMask);
                    parser.ImageContext = _imageDecoderContext;
                    _parsingContainers.Add(parser);
                    AttachRendererEvents(parser);
                    try
                    {
                        parser.ParseContent(sMask.DecodedStream, true, false);
                    }
                    catch (PdfInvalidPageContentException)
                    {
                        // Invalid content inside the form is rethrown only when error handling is
                        // the default value or ThrowExceptionForAnyErrors; otherwise the form's
                        // remaining content is dropped and the cleanup below still runs.
                        if (_renderingErrorsHandling == default(PdfRenderingErrorHandling) || _renderingErrorsHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
                        {
                            throw;
                        }
                    }


                    // HandleEndParsing is called explicitly because this parse was started with
                    // false as its last argument, unlike the page content parse.
                    parser.HandleEndParsing();

                    RemoveRendererEvents(parser);
                    _parsingContainers.Remove(parser);

                    // The steps are undone in reverse order: clip, saved state, group, then memory
                    // bitmap, each under the same condition that opened it.
                    OnRestoreClipping();

                    OnGraphicsStateRestored(clonedState);

                    if (group != null)
                    {
                        OnGroupRendered(state, group);
                    }

                    if (state.BlendMode != PdfBlendMode.Normal || state.SoftMask != null)
                    {
                        OnReleasedMemoryBitmap(state);
                    }
                }
            }
        }

        /// <summary>
        /// The back end receives both the BBox as it was given and a copy mapped through the
        /// rendering matrix, so the caller's array is not changed.
        /// </summary>
        private void OnGroupRendering(double[] bbox, PdfRenderingGraphicsState state, PdfTransparencyGroup group)
        {
            PdfMatrix ctm = new PdfMatrix(state.CTM);
            ctm.Multiply(_renderingMatrix, true);

            double[] bounds = new double[bbox.Length];
            Array.Copy(bbox, bounds, bbox.Length);
            PdfAnnotationRenderer.CalculateBoundBox(_renderingMatrix, bounds);

            _renderer.OnGroupRendering(bbox, bounds, state, ctm, group);
        }

        private void OnGroupRendered(PdfRenderingGraphicsState state, PdfTransparencyGroup group)
        {
            _renderer.OnGroupRendered(state, group);
        }

        /// <summary>
        /// Maps a copy of the box through the rendering matrix and asks the back end for a memory
        /// bitmap over that area; it must be paired with OnReleasedMemoryBitmap.
        /// </summary>
        private void RenderClippedMemoryBitmap(double[] bbox, PdfRenderingGraphicsState state)
        {
            double[] bounds = new double[bbox.Length];
            Array.Copy(bbox, bounds, bbox.Length);
            PdfAnnotationRenderer.CalculateBoundBox(_renderingMatrix, bounds);

            _renderer.RenderClippedMemoryBitmap(bounds, state);
        }

        private void OnReleasedMemoryBitmap(PdfRenderingGraphicsState state)
        {
            _renderer.OnReleasedMemoryBitmap(state);
        }
    }
}
