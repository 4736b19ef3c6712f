/*
 * Renders one PDF page onto a drawing surface. RenderPage builds the page-to-device matrix, and
 * RenderPageContent picks the surface, joins the page's content streams into one and parses it,
 * then draws each visible annotation's appearance as a form. Each parser is a ViewAttribute whose
 * events AttachRendererEvents wires to the handlers here; most handlers combine the current CTM
 * with renderingMatrix and pass the drawing on to renderer's Add methods. Forms, soft masks and
 * some glyphs are drawn through RenderFormXObject, and tiling patterns through a parser of their
 * own, so handlers re-enter while an outer parse is still running. Page and form parsers sit on
 * parsingContainers so StopRendering can reach them, and the surface's FirstNode is the result.
 */
using PdfFontSubstitution = Mivoza.Pdf.Render.NetStandard.PdfFontSubstitution;
using System;
using System.IO;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Forms;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// This class drives the rendering of one page. It holds a stack of active content parsers in
	/// parsingContainers, the page-to-device matrix in renderingMatrix, and the surface that receives the
	/// drawing in renderer.
	/// </summary>
	internal class NetworkLayout
	{
		/// <summary>
		/// addressPosition is the page to render and activeWrapper the page number stored in
		/// recorded errors and passed to each parser. activeSyncObject is the caller's list that
		/// errors are appended to; it is kept by reference. Rendering starts unstopped and outside
		/// next-gen mode.
		/// </summary>
		internal NetworkLayout(PdfPage addressPosition, int activeWrapper, List<PdfRenderingError> activeSyncObject)
		{
			this.page = addressPosition;
			this.parsingContainers = new List<ViewAttribute>();
			this.wasStopCalled = false;
			this.nextGenMode = false;
			this.pageNumber = activeWrapper;
			this.renderingErrors = activeSyncObject;
		}

		/// <summary>
		/// The crop box defines the visible area, and the media box is used when there is no crop
		/// box. The matrix built here moves the crop box's upper-left corner to the origin, flips y
		/// so it grows downward, then applies the page Rotation, all at unit scale. Example with
		/// crop box [0 0 612 792] and no rotation: (0, 792) becomes (0, 0) and (0, 0) becomes (0,
		/// 792). Returns null without drawing if StopRendering was called earlier.
		/// </summary>
		internal Mivoza.Pdf.Rendering.Core.PdfRenderNode RenderPage(PdfTileRenderer tileRenderer, double scaleX, double scaleY, PdfRendererSettings settings, Dictionary<string, string> capabilities)
		{
			PdfStandardRectangle pdfStandardRectangle = this.page.CropBox;
			if (pdfStandardRectangle == null)
			{
				pdfStandardRectangle = this.page.MediaBox;
			}
			// The crop rectangle is rebuilt from the BoundingBox's corners, so every later step
			// uses the coordinates as BoundingBox holds them.
			Mivoza.Pdf.Rendering.Core.BoundingBox boundingBox = new Mivoza.Pdf.Rendering.Core.BoundingBox(pdfStandardRectangle.LLX, pdfStandardRectangle.LLY, pdfStandardRectangle.URX, pdfStandardRectangle.URY);
			pdfStandardRectangle = new PdfStandardRectangle((double)boundingBox.X1, (double)boundingBox.Y1, (double)boundingBox.X2, (double)boundingBox.Y2);
			this.renderingMatrix = new PdfMatrix();
			// num and num2 are the x and y scale factors, fixed at 1; scaleX and scaleY are not
			// folded in here but are passed on to RenderPageContent.
			double num = 1.0;
			double num2 = 1.0;
			this.renderingMatrix.Translate(-pdfStandardRectangle.LLX, -pdfStandardRectangle.URY);
			this.renderingMatrix.Multiply(PdfMatrix.ScaledMatrix(num, -num2), true);
			this.renderingMatrix.Multiply(PdfMatrix.RotatedMatrix((double)this.page.Rotation), true);
			// Either key switches on next-gen mode for now, but RenderPageContent later sets
			// nextGenMode from the Quadrifoglio key alone. With only Experimental present, this
			// block changes just the surface bounds and the matrix.
			if (capabilities.ContainsKey("Quadrifoglio") || capabilities.ContainsKey("Experimental"))
			{
				this.nextGenMode = true;
				if (settings.RenderingSurface != null)
				{
					// Keeps the surface's width and height but moves its origin to (0, 0).
					settings.RenderingSurface.BaseSurface.Bounds = new Mivoza.Pdf.Rendering.Core.BoundingBox(0, 0, settings.RenderingSurface.BaseSurface.Bounds.Width, settings.RenderingSurface.BaseSurface.Bounds.Height);
				}
				if (tileRenderer != null)
				{
					// With a tile renderer, its GraphicRenderer supplies the rendering matrix from
					// the crop box and rotation, replacing the one built above.
					this.renderingMatrix = tileRenderer.GraphicRenderer.GetRenderingMatrix(pdfStandardRectangle.LLX, pdfStandardRectangle.LLY, pdfStandardRectangle.URX, pdfStandardRectangle.URY, this.page.Rotation);
				}
			}
			Mivoza.Pdf.Rendering.Core.PdfRenderNode result = null;
			if (!this.wasStopCalled)
			{
				result = this.RenderPageContent(tileRenderer, scaleX, scaleY, settings, capabilities);
			}
			return result;
		}

		/// <summary>
		/// Marks rendering as stopped and stops every parser on the stack. The loops in
		/// RenderPageContent check the flag between steps and return early.
		/// </summary>
		internal void StopRendering()
		{
			this.wasStopCalled = true;
			int i = 0;
			while (i < this.parsingContainers.Count)
			{
				// Index 0 is the page parser, which is pushed first. Form parsers opened later sit
				// above it, so every level of nesting gets Stop.
				this.parsingContainers[i].Stop();
				i++;
			}
		}

		private Mivoza.Pdf.Rendering.Core.PdfRenderNode RenderPageContent(PdfTileRenderer addressPosition, double scaleX, double scaleY, PdfRendererSettings settings, Dictionary<string, string> capabilities)
		{
			// With a tile renderer the drawing goes to an IconManager, and the UseBuffer key is
			// written into the caller's capabilities dictionary; the next overload reads that key
			// for the image decoder. Otherwise a plain ServerService is the surface.
			if (addressPosition != null)
			{
				capabilities["UseBuffer"] = "true";
				this.renderer = new IconManager(addressPosition, settings);
			}
			else
			{
				this.renderer = new ServerService();
			}
			// The new surface is stored in renderer before parsing, because every event handler
			// draws through that field rather than through a parameter.
			return this.RenderPageContent(this.renderer, scaleX, scaleY, settings, capabilities);
		}

		private Mivoza.Pdf.Rendering.Core.PdfRenderNode RenderPageContent(ServerService addressPosition, double scaleX, double scaleY, PdfRendererSettings settings, Dictionary<string, string> capabilities)
		{
			// Settings are copied into fields so that parsers created later for forms and patterns
			// get the same fonts, cache, error handling and image context as the page parser.
			this.defaultFontSubstitutions = settings.FontSubstitution;
			this.localeFontCollections = settings.SharedFontCache;
			this.nextGenMode = capabilities.ContainsKey("Quadrifoglio");
			this.renderingErrorsHandling = settings.ErrorHandling;
			this.imageDecoderContext = new PdfImageDecoderContext();
			// Here only the presence of each capability key is tested. One decoder context is
			// shared by every parser created for this page.
			this.imageDecoderContext.UseBuffer = capabilities.ContainsKey("UseBuffer");
			this.imageDecoderContext.DecodeForRendering = capabilities.ContainsKey("FastJpegHandling");
			this.imageDecoderContext.DecodeForNextGenEngine = capabilities.ContainsKey("Quadrifoglio");
			this.imageDecoderContext.DecodeForNextGenNativeEngine = capabilities.ContainsKey("NativeQuadrifoglio");
			this.imageDecoderContext.DecodeToBgra = capabilities.ContainsKey("DecodeToBgra");
			this.imageDecoderContext.AlignStrideTo4Bytes = capabilities.ContainsKey("AlignStrideTo4Bytes");
			this.imageDecoderContext.Force32BitImages = capabilities.ContainsKey("Force32BitImages");
			PdfStream pdfStream = null;
			// Contents may be an array of streams or a single stream. Anything else leaves
			// pdfStream null, so only annotations are drawn.
			PdfCosArray pdfCosArray = this.page.CosDictionary[PdfNames.Contents] as PdfCosArray;
			if (pdfCosArray != null)
			{
				// The array's parts are joined into one buffer so the page parses as a single
				// stream; entries that are not streams are skipped.
				pdfStream = new PdfBlockStream();
				int i = 0;
				while (i < pdfCosArray.Length)
				{
					// Stopping is checked between content streams. After StopRendering, the
					// surface result is returned as it stands, with whatever it holds so far.
					if (this.wasStopCalled)
					{
						return addressPosition.FirstNode;
					}
					PdfCosStream pdfCosStream = pdfCosArray[i] as PdfCosStream;
					if (pdfCosStream != null)
					{
						// Reading DecodedStream may move the underlying stream, so its position is
						// saved and put back after the copy.
						long position = pdfCosStream.InternalStream.Position;
						pdfCosStream.DecodedStream.WriteTo(pdfStream);
						// A space (byte 32) after each part keeps the last token of one stream
						// from running into the first token of the next; for example, a part
						// ending in "cm" followed by one starting with "BT" would otherwise read
						// as "cmBT".
						pdfStream.WriteByte(32);
						pdfCosStream.InternalStream.Position = position;
					}
					i++;
				}
			}
			else
			{
				PdfCosStream pdfCosStream2 = this.page.CosDictionary[PdfNames.Contents] as PdfCosStream;
				if (pdfCosStream2 != null)
				{
					pdfStream = pdfCosStream2.DecodedStream;
				}
			}
			// Stopping is checked again once the streams are gathered, before any parser is
			// created.
			if (this.wasStopCalled)
			{
				return addressPosition.FirstNode;
			}
			try
			{
				if (pdfStream != null)
				{
					// Writing or earlier reads leave the position elsewhere, and parsing must
					// start at the first byte.
					pdfStream.Position = 0L;
					// The page parser is pushed so StopRendering can reach it. It is wired to the
					// handlers for the length of ParseContent, then unwired and popped.
					this.parsingContainers.Add(new ViewAttribute(this.localeFontCollections, this.pageNumber, this.renderingErrors)
					{
						fontSubstitution = this.defaultFontSubstitutions,
						ImageContext = this.imageDecoderContext,
						Context = this.page,
						RenderingErrorHandling = this.renderingErrorsHandling
					});
					this.AttachRendererEvents(this.parsingContainers[this.parsingContainers.Count - 1]);
					this.parsingContainers[this.parsingContainers.Count - 1].ParseContent(pdfStream, true, true);
					this.RemoveRendererEvents(this.parsingContainers[this.parsingContainers.Count - 1]);
					bool flag = this.parsingContainers.Remove(this.parsingContainers[this.parsingContainers.Count - 1]);
				}
				// Annotation and form appearances always draw text, images and graphics, whatever
				// the settings ask for; the caller's three flags are put back once the loop ends.
				// They are also put back when the loop returns early or throws.
				bool renderText = settings.RenderText;
				bool renderImages = settings.RenderImages;
				bool renderGraphics = settings.RenderGraphics;
				settings.RenderText = true;
				settings.RenderImages = true;
				settings.RenderGraphics = true;
				try
				{
					for (int i = 0; i < this.page.Annotations.Count; i++)
					{
						if (this.wasStopCalled)
						{
							return addressPosition.FirstNode;
						}
						// A widget draws when its Visibility is not Hidden and RenderFormFields is
						// set. Any other annotation draws when RenderAnnotations is set and it is
						// neither Hidden nor Invisible.
						if ((this.page.Annotations[i].Type == PdfAnnotationType.Widget) ? (((PdfFieldWidget)(this.page.Annotations[i] as PdfFieldWidget)).Visibility != PdfFieldWidgetVisibility.Hidden && settings.RenderFormFields) : (settings.RenderAnnotations && !this.page.Annotations[i].Hidden && !this.page.Annotations[i].Invisible))
						{
							this.RenderAnnotation(this.page.Annotations[i]);
						}
					}
				}
				finally
				{
					settings.RenderText = renderText;
					settings.RenderImages = renderImages;
					settings.RenderGraphics = renderGraphics;
				}
			}
			catch (PdfInvalidPageContentException)
			{
				// Bad page content is rethrown under either throwing mode. Otherwise it is dropped
				// without an entry in renderingErrors, and the result holds what was drawn before
				// the failure.
				if (settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForInvalidPageContent || settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
				{
					throw;
				}
			}
			catch (PdfInvalidDataException)
			{
				// Invalid data is rethrown only under ThrowExceptionForAnyErrors; otherwise it is
				// dropped without being recorded.
				if (settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
				{
					throw;
				}
			}
			catch (Exception ex)
			{
				// Any other failure is rethrown under ThrowExceptionForAnyErrors. Otherwise its
				// message is recorded as a GenericError for this page, and the partly drawn result
				// is still returned.
				if (settings.ErrorHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
				{
					throw;
				}
				PdfRenderingError item = new PdfRenderingError(this.pageNumber, PdfRenderingErrorType.GenericError, ex.Message);
				this.renderingErrors.Add(item);
			}
			// The surface's FirstNode is the result whether rendering finished, was stopped or
			// failed without throwing.
			return addressPosition.FirstNode;
		}

		/// <summary>
		/// The appearance to draw is picked first, one is generated when it is missing, and then
		/// its BBox is fitted into the annotation's Rect. Check widgets use the appearance for
		/// their current checked state and never get a generated one.
		/// </summary>
		private void RenderAnnotation(PdfAnnotation annotation)
		{
			PdfCosStream pdfCosStream = null;
			PdfCheckWidget pdfCheckWidget = annotation as PdfCheckWidget;
			if (pdfCheckWidget != null)
			{
				PdfAnnotationAppearance pdfAnnotationAppearance = (pdfCheckWidget.Checked ? pdfCheckWidget.CheckedStateNormalAppearance : pdfCheckWidget.UncheckedStateNormalAppearance);
				if (pdfAnnotationAppearance != null)
				{
					pdfCosStream = (pdfAnnotationAppearance.CosDictionary as PdfCosStream);
				}
			}
			else if (annotation.NormalAppearance != null)
			{
				pdfCosStream = (annotation.NormalAppearance.CosDictionary as PdfCosStream);
			}
			// Only annotations that are not check widgets and have a VisualRectangle with width
			// and height above zero get an appearance built by CreateAppearance.
			if (pdfCosStream == null && pdfCheckWidget == null && annotation.VisualRectangle != null)
			{
				PdfVisualRectangle visualRectangle = annotation.VisualRectangle;
				if (visualRectangle.Width > 0.0 && visualRectangle.Height > 0.0)
				{
					annotation.CreateAppearance(true);
					if (annotation.NormalAppearance != null)
					{
						pdfCosStream = (annotation.NormalAppearance.CosDictionary as PdfCosStream);
					}
				}
			}
			if (pdfCosStream != null)
			{
				PdfCosArray pdfCosArray = annotation.CosDictionary[PdfNames.Rect] as PdfCosArray;
				if (pdfCosArray != null)
				{
					double num = pdfCosArray.GetElementAsNumber(0);
					double num2 = pdfCosArray.GetElementAsNumber(1);
					double num3 = pdfCosArray.GetElementAsNumber(2);
					double num4 = pdfCosArray.GetElementAsNumber(3);
					// Rect corners may come in any order. Swapping makes (num, num2) the
					// lower-left corner and (num3, num4) the upper-right, so the widths below are
					// never negative.
					if (num3 < num)
					{
						double num5 = num3;
						num3 = num;
						num = num5;
					}
					if (num4 < num2)
					{
						double num5 = num4;
						num4 = num2;
						num2 = num5;
					}
					double num6 = num3 - num;
					double num7 = num4 - num2;
					PdfCosArray pdfCosArray2 = pdfCosStream[PdfNames.BBox] as PdfCosArray;
					// Nothing is drawn when there is no BBox, when the Rect has zero width or
					// height, or when it spans 65535 units or more in either direction.
					if (pdfCosArray2 != null && num6 != 0.0 && num7 != 0.0 && num6 < 65535.0 && num7 < 65535.0)
					{
						double[] array = new double[]
						{
							pdfCosArray2.GetElementAsNumber(0),
							pdfCosArray2.GetElementAsNumber(1),
							pdfCosArray2.GetElementAsNumber(2),
							pdfCosArray2.GetElementAsNumber(3)
						};
						// The BBox corners are ordered the same way as the Rect's.
						if (array[2] < array[0])
						{
							double num8 = array[2];
							array[2] = array[0];
							array[0] = num8;
						}
						if (array[3] < array[1])
						{
							double num8 = array[3];
							array[3] = array[1];
							array[1] = num8;
						}
						PdfCosArray pdfCosArray3 = pdfCosStream[PdfNames.Matrix] as PdfCosArray;
						// The BBox is passed through CalculateBoundBox with the appearance's
						// Matrix, or identity when there is none, and the scale below is taken
						// from what that call leaves in array.
						ConnectionEventArgs.CalculateBoundBox((pdfCosArray3 != null) ? ConnectionEventArgs.CreateMatrix(pdfCosArray3) : new PdfMatrix(), array);
						// Each scale maps the BBox size onto the Rect size; a BBox of zero width
						// or height gives a scale of 0. Example: Rect [100 200 300 250] and BBox
						// [0 0 100 25] give scales 2 and 2, with tx = 100 and ty = 200, so BBox
						// corner (0, 0) lands at (100, 200) and (100, 25) lands at (300, 250).
						double num9 = (array[2] == array[0]) ? 0.0 : (num6 / (array[2] - array[0]));
						double num10 = (array[3] == array[1]) ? 0.0 : (num7 / (array[3] - array[1]));
						double tx = num - array[0] * num9;
						double ty = num2 - array[1] * num10;
						// The form is drawn with a fresh state that holds only this CTM, not the
						// page's graphics state; RenderFormXObject combines it with the form's own
						// Matrix.
						this.RenderFormXObject(pdfCosStream, new PdfRenderingGraphicsState
						{
							CTM = new PdfMatrix(num9, 0.0, 0.0, num10, tx, ty)
						}, false);
					}
				}
			}
		}

		/// <summary>
		/// Connects every parser event to the matching handler here. RemoveRendererEvents must detach exactly
		/// this same set.
		/// </summary>
		private void AttachRendererEvents(ViewAttribute renderer)
		{
			renderer.onGraphicsStateSaved += this.OnGraphicsStateSaved;
			renderer.onGraphicsStateRestored += this.OnGraphicsStateRestored;
			renderer.onStateChanged += this.OnStateChanged;
			renderer.onStrokePath += this.OnStrokePath;
			renderer.onPaint += this.OnPaint;
			renderer.onFillStrokePath += this.OnFillStrokePath;
			renderer.onClipPath += this.OnClipPath;
			renderer.onClipRestored += this.OnRestoreClipping;
			renderer.onShading += this.OnShading;
			renderer.onSoftMask += this.OnSoftMask;
			renderer.onImage += this.OnImage;
			renderer.onImageMask += this.OnImageMask;
			renderer.onInlineImage += this.OnInlineImage;
			renderer.onFormXObject += this.RenderFormXObject;
			renderer.onPattern += this.OnPatternRendering;
			renderer.onText += this.RenderTextGlyphs;
		}

		/// <summary>
		/// Called once ParseContent returns, in each place that attaches, so a finished parser no
		/// longer calls into this instance.
		/// </summary>
		private void RemoveRendererEvents(ViewAttribute renderer)
		{
			renderer.onGraphicsStateSaved -= this.OnGraphicsStateSaved;
			renderer.onGraphicsStateRestored -= this.OnGraphicsStateRestored;
			renderer.onStateChanged -= this.OnStateChanged;
			renderer.onStrokePath -= this.OnStrokePath;
			renderer.onPaint -= this.OnPaint;
			renderer.onFillStrokePath -= this.OnFillStrokePath;
			renderer.onClipPath -= this.OnClipPath;
			renderer.onClipRestored -= this.OnRestoreClipping;
			renderer.onShading -= this.OnShading;
			renderer.onSoftMask -= this.OnSoftMask;
			renderer.onImage -= this.OnImage;
			renderer.onImageMask -= this.OnImageMask;
			renderer.onInlineImage -= this.OnInlineImage;
			renderer.onFormXObject -= this.RenderFormXObject;
			renderer.onPattern -= this.OnPatternRendering;
			renderer.onText -= this.RenderTextGlyphs;
		}

		private void OnGraphicsStateSaved(PdfRenderingGraphicsState state)
		{
			// The CTM is copied before being combined with renderingMatrix, so the parser's state
			// keeps its own matrix while the surface gets the device matrix.
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			addressPosition2.Multiply(this.renderingMatrix, true);
			this.renderer.AddSaveGraphicsState(state, addressPosition2);
		}

		private void OnGraphicsStateRestored(PdfRenderingGraphicsState state)
		{
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			addressPosition2.Multiply(this.renderingMatrix, true);
			this.renderer.AddRestoreGraphicsState(state, addressPosition2);
		}

		/// <summary>
		/// Only the blend mode is forwarded on a state change; the rest of the state reaches the
		/// surface with each drawing call.
		/// </summary>
		private void OnStateChanged(PdfRenderingGraphicsState state)
		{
			this.renderer.AddSetBlendMode(state);
		}

		private void OnStrokePath(Mivoza.Pdf.Rendering.Core.GraphicPath path, PdfRenderingGraphicsState state, bool activeSyncObject)
		{
			PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
			pdfMatrix.Multiply(this.renderingMatrix, true);
			// Nothing is stroked without a stroke color space.
			if (state.StrokeColorSpace == null)
			{
				return;
			}
			// A pattern stroke is drawn as: save, clip to the stroke outline, fill the shading or
			// pattern, end the clip, restore. A Pattern color space with no StrokePattern falls
			// through to a plain stroke.
			if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern && state.StrokePattern != null)
			{
				if (state.StrokePattern.Shading != null)
				{
					this.renderer.AddSaveGraphicsState(state, pdfMatrix);
					this.renderer.AddClipStrokePath(path, state, pdfMatrix);
					// The shading and the pattern receive renderingMatrix alone rather than the
					// combined device matrix.
					this.renderer.AddFillShading(state.StrokePattern.Shading, state, this.renderingMatrix, false, true);
					this.renderer.AddEndClip();
					PdfRenderingGraphicsState expr_88 = state;
					int num = state.ClipDepth;
					// ClipDepth is lowered by one in step with AddEndClip, before the state goes
					// back to the surface.
					expr_88.ClipDepth = num - 1;
					this.renderer.AddRestoreGraphicsState(state, pdfMatrix);
					return;
				}
				this.renderer.AddSaveGraphicsState(state, pdfMatrix);
				this.renderer.AddClipStrokePath(path, state, pdfMatrix);
				this.renderer.AddRenderPattern(path, state, this.renderingMatrix, true);
				this.renderer.AddEndClip();
				PdfRenderingGraphicsState expr_14E = state;
				int num2 = state.ClipDepth;
				expr_14E.ClipDepth = num2 - 1;
				this.renderer.AddRestoreGraphicsState(state, pdfMatrix);
				return;
			}
			// activeSyncObject is handed to the surface unchanged.
			this.renderer.AddStrokePath(path, state, pdfMatrix, activeSyncObject);
		}

		private void OnPaint(Mivoza.Pdf.Rendering.Core.GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool previousValues)
		{
			PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
			pdfMatrix.Multiply(this.renderingMatrix, true);
			// This mirrors OnStrokePath for the fill side: nothing is painted without a fill color
			// space, and a Pattern space with a FillPattern is clipped using fillMode before the
			// shading or pattern is drawn.
			if (state.FillColorSpace != null)
			{
				if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern && state.FillPattern != null)
				{
					if (state.FillPattern.Shading != null)
					{
						this.renderer.AddSaveGraphicsState(state, pdfMatrix);
						this.renderer.AddClipPath(path, state, pdfMatrix, fillMode, previousValues);
						this.renderer.AddFillShading(state.FillPattern.Shading, state, this.renderingMatrix, previousValues, false);
						this.renderer.AddEndClip();
						state.ClipDepth--;
						this.renderer.AddRestoreGraphicsState(state, pdfMatrix);
						return;
					}
					this.renderer.AddSaveGraphicsState(state, pdfMatrix);
					this.renderer.AddClipPath(path, state, pdfMatrix, fillMode, previousValues);
					this.renderer.AddRenderPattern(path, state, this.renderingMatrix, previousValues);
					this.renderer.AddEndClip();
					state.ClipDepth--;
					this.renderer.AddRestoreGraphicsState(state, pdfMatrix);
					return;
				}
				else
				{
					this.renderer.AddFillPath(path, state, pdfMatrix, fillMode, previousValues);
				}
			}
		}

		private void OnFillStrokePath(Mivoza.Pdf.Rendering.Core.GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool previousValues)
		{
			// The fill comes before the stroke so the stroke is painted on top; previousValues is
			// passed as the stroke's flag.
			this.OnPaint(path, state, fillMode, previousValues);
			this.OnStrokePath(path, state, previousValues);
		}

		private void OnClipPath(Mivoza.Pdf.Rendering.Core.GraphicPath path, PdfRenderingGraphicsState state, PdfFillMode fillMode, bool previousValues)
		{
			PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
			pdfMatrix.Multiply(this.renderingMatrix, true);
			// NavigateWindow runs on the caller's path object itself before that path becomes the
			// clip.
			path.NavigateWindow();
			this.renderer.AddClipPath(path, state, pdfMatrix, fillMode, previousValues);
		}

		private void OnRestoreClipping()
		{
			// Closes the most recent clip on the surface. RenderFormXObject also calls this
			// directly to close its BBox clip.
			this.renderer.AddEndClip();
		}

		private void OnShading(Mivoza.Pdf.Rendering.Core.GraphicShading shading, PdfRenderingGraphicsState state)
		{
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			addressPosition2.Multiply(this.renderingMatrix, true);
			// Unlike pattern fills, a shading operator gets the combined device matrix.
			this.renderer.AddFillShading(shading, state, addressPosition2, true, false);
		}

		private void OnImage(Mivoza.Pdf.Rendering.Core.GraphicImage image, PdfRenderingGraphicsState state)
		{
			// The CTM object itself is combined with renderingMatrix for the length of the call,
			// so inside AddFillImage state.CTM holds the device matrix while the third argument is
			// a copy of the original CTM. The six fields are then written back, leaving the
			// parser's state as it was.
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			PdfMatrix ctm = state.CTM;
			double m = ctm.M11;
			double m2 = ctm.M12;
			double m3 = ctm.M21;
			double m4 = ctm.M22;
			double tx = ctm.TX;
			double ty = ctm.TY;
			ctm.Multiply(this.renderingMatrix, true);
			this.renderer.AddFillImage(image, state, addressPosition2);
			ctm.M11 = m;
			ctm.M12 = m2;
			ctm.M21 = m3;
			ctm.M22 = m4;
			ctm.TX = tx;
			ctm.TY = ty;
		}

		private void OnImageMask(Mivoza.Pdf.Rendering.Core.GraphicImage image, PdfRenderingGraphicsState state)
		{
			// Same sequence as OnImage, drawing through AddFillImageWithMask.
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			PdfMatrix ctm = state.CTM;
			double m = ctm.M11;
			double m2 = ctm.M12;
			double m3 = ctm.M21;
			double m4 = ctm.M22;
			double tx = ctm.TX;
			double ty = ctm.TY;
			ctm.Multiply(this.renderingMatrix, true);
			this.renderer.AddFillImageWithMask(image, state, addressPosition2);
			ctm.M11 = m;
			ctm.M12 = m2;
			ctm.M21 = m3;
			ctm.M22 = m4;
			ctm.TX = tx;
			ctm.TY = ty;
		}

		private void OnInlineImage(Mivoza.Pdf.Rendering.Core.GraphicImage image, PdfRenderingGraphicsState state)
		{
			// Same sequence as OnImage; inline images go to AddFillImageMask.
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			PdfMatrix ctm = state.CTM;
			double m = ctm.M11;
			double m2 = ctm.M12;
			double m3 = ctm.M21;
			double m4 = ctm.M22;
			double tx = ctm.TX;
			double ty = ctm.TY;
			ctm.Multiply(this.renderingMatrix, true);
			this.renderer.AddFillImageMask(image, state, addressPosition2);
			ctm.M11 = m;
			ctm.M12 = m2;
			ctm.M21 = m3;
			ctm.M22 = m4;
			ctm.TX = tx;
			ctm.TY = ty;
		}

		/// <summary>
		/// Draws a form XObject's content inside nested surface groups: an optional group when
		/// blending or EditXmlFile is in effect, an optional transparency group, then a saved state
		/// clipped to the BBox. These are closed in reverse order after the form's own parser
		/// finishes.
		/// </summary>
		private void RenderFormXObject(PdfCosStream stream, PdfRenderingGraphicsState state, bool activeSyncObject)
		{
			// The form's CTM is the caller's CTM, combined with the form's Matrix when it has one.
			PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
			PdfFormXObject pdfFormXObject = new PdfFormXObject(stream);
			PdfMatrix matrix = pdfFormXObject.Matrix;
			if (matrix != null)
			{
				pdfMatrix.Multiply(matrix, false);
			}
			// The form parses on a new state object built from the caller's, carrying the combined
			// CTM.
			PdfRenderingGraphicsState pdfRenderingGraphicsState = new PdfRenderingGraphicsState(state);
			pdfRenderingGraphicsState.DisconnectPciture = true;
			pdfRenderingGraphicsState.CTM = pdfMatrix;
			pdfRenderingGraphicsState.SaveSolution = "FormXObjectGS";
			PdfCosArray pdfCosArray = stream[PdfNames.BBox] as PdfCosArray;
			if (pdfCosArray != null)
			{
				double[] array = AssistantToken.SortCommand(pdfCosArray);
				// When SortCommand returns exactly this array, the form is skipped and nothing is
				// drawn for it.
				if (array[0] == 32768.0 && array[1] == 32768.0 && array[2] == -32768.0 && array[3] == -32768.0)
				{
					return;
				}
				if (array.Length >= 4)
				{
					// The clip rectangle is built from the BBox before CalculateBoundBox below
					// rewrites array, so it stays in form space and is mapped by the state's CTM
					// when the clip is applied.
					Mivoza.Pdf.Rendering.Core.GraphicPath addressPosition2 = this.CreateRectangle(array);
					// Outside next-gen mode, array is mapped by the form's matrix here; in
					// next-gen mode it is passed on as read. RenderClippedMemoryBitmap then maps
					// its own copy by renderingMatrix.
					if (state.BlendMode != PdfBlendMode.Normal || state.EditXmlFile != null)
					{
						if (!this.nextGenMode)
						{
							ConnectionEventArgs.CalculateBoundBox(pdfMatrix, array);
						}
						this.RenderClippedMemoryBitmap(array, pdfRenderingGraphicsState);
					}
					PdfTransparencyGroup pdfTransparencyGroup = pdfFormXObject.TransparencyGroup as PdfTransparencyGroup;
					if (pdfTransparencyGroup != null)
					{
						// Together with the not-next-gen test, this guard is the opposite of the
						// blending test above, so array is mapped by the form matrix at most once.
						if (state.BlendMode == PdfBlendMode.Normal && state.EditXmlFile == null && !this.nextGenMode)
						{
							ConnectionEventArgs.CalculateBoundBox(pdfMatrix, array);
						}
						this.OnGroupRendering(array, pdfRenderingGraphicsState, pdfTransparencyGroup);
					}
					// Saves the state, then clips to the BBox. The OnRestoreClipping and
					// OnGraphicsStateRestored calls after parsing restore both.
					this.OnGraphicsStateSaved(pdfRenderingGraphicsState);
					pdfMatrix = pdfRenderingGraphicsState.CTM;
					this.OnClipPath(addressPosition2, pdfRenderingGraphicsState, PdfFillMode.Winding, false);
					// The form's parser is pushed so StopRendering can reach it while it runs; its
					// Context is a new PdfFormXObject for the same stream.
					this.parsingContainers.Add(new ViewAttribute(pdfRenderingGraphicsState, this.localeFontCollections, this.pageNumber, this.renderingErrors)
					{
						RenderingErrorHandling = this.renderingErrorsHandling,
						fontSubstitution = this.defaultFontSubstitutions,
						Context = new PdfFormXObject(stream),
						ImageContext = this.imageDecoderContext
					});
					this.AttachRendererEvents(this.parsingContainers[this.parsingContainers.Count - 1]);
					try
					{
						this.parsingContainers[this.parsingContainers.Count - 1].ParseContent(stream.DecodedStream, true, false);
					}
					catch (PdfInvalidPageContentException)
					{
						// Invalid content inside the form is rethrown only under the throwing
						// modes; otherwise the form's parser is closed out normally with whatever
						// it drew.
						if (this.renderingErrorsHandling == PdfRenderingErrorHandling.ThrowExceptionForInvalidPageContent || this.renderingErrorsHandling == PdfRenderingErrorHandling.ThrowExceptionForAnyErrors)
						{
							throw;
						}
					}
					// HandleEndParsing is called for form parsers, before the parser is unwired
					// and popped.
					this.parsingContainers[this.parsingContainers.Count - 1].HandleEndParsing();
					this.RemoveRendererEvents(this.parsingContainers[this.parsingContainers.Count - 1]);
					bool flag = this.parsingContainers.Remove(this.parsingContainers[this.parsingContainers.Count - 1]);
					// Closes in reverse of the opening order: the BBox clip, the saved state, the
					// transparency group, then the blending group.
					this.OnRestoreClipping();
					this.OnGraphicsStateRestored(pdfRenderingGraphicsState);
					if (pdfTransparencyGroup != null)
					{
						this.OnGroupRendered(state, pdfTransparencyGroup);
					}
					if (state.BlendMode != PdfBlendMode.Normal || state.EditXmlFile != null)
					{
						this.OnReleasedMemoryBitmap(state);
					}
				}
			}
		}

		/// <summary>
		/// When EditXmlFile is set, its Mask form is drawn between AddBeginSoftMask and
		/// AddEndSoftMask. AddSetSoftMask is called in both cases and is the only surface call when
		/// EditXmlFile is null.
		/// </summary>
		private void OnSoftMask(PdfRenderingGraphicsState state)
		{
			if (state.EditXmlFile != null)
			{
				double[] array = AssistantToken.SortCommand(state.EditXmlFile.Mask.CosDictionary[PdfNames.BBox] as PdfCosArray);
				PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
				PdfMatrix ctm = state.CTM;
				if (state.EditXmlFile.Mask.Matrix != null)
				{
					pdfMatrix.Multiply(state.EditXmlFile.Mask.Matrix, false);
				}
				// Outside next-gen mode, the mask's BBox is mapped here by the mask's matrix and
				// then by renderingMatrix. In next-gen mode the BBox stays as read, and state.CTM
				// carries the combined matrix into AddBeginSoftMask instead.
				if (!this.nextGenMode)
				{
					ConnectionEventArgs.CalculateBoundBox(pdfMatrix, array);
					ConnectionEventArgs.CalculateBoundBox(this.renderingMatrix, array);
				}
				else
				{
					state.CTM = pdfMatrix;
				}
				this.renderer.AddBeginSoftMask(array, state);
				// The original CTM object saved above is put back, so the caller's state is not
				// left holding the mask's matrix.
				state.CTM = ctm;
				// The mask content is drawn with no mask, normal blending and full opacity, so the
				// mask is not itself masked or faded.
				PdfRenderingGraphicsState pdfRenderingGraphicsState = new PdfRenderingGraphicsState(state);
				pdfRenderingGraphicsState.EditXmlFile = null;
				pdfRenderingGraphicsState.BlendMode = PdfBlendMode.Normal;
				pdfRenderingGraphicsState.FillAlpha = 1.0;
				pdfRenderingGraphicsState.StrokeAlpha = 1.0;
				// The mask's TransparencyGroup is cleared while the mask is drawn, so
				// RenderFormXObject opens no transparency group for it; it is restored right
				// after.
				PdfGroupXObject transparencyGroup = state.EditXmlFile.Mask.TransparencyGroup;
				state.EditXmlFile.Mask.TransparencyGroup = null;
				this.RenderFormXObject(state.EditXmlFile.Mask.CosDictionary as PdfCosStream, pdfRenderingGraphicsState, false);
				state.EditXmlFile.Mask.TransparencyGroup = transparencyGroup;
				this.renderer.AddEndSoftMask(state);
			}
			this.renderer.AddSetSoftMask(state);
		}

		/// <summary>
		/// Builds a rectangle path from a bounds array [x0, y0, x2, y3], reading indexes 0 to 3
		/// only. The points follow in the order (x0, y0), (x2, y0), (x2, y3), (x0, y3), and a last
		/// item with no points is added. Example: [0 0 10 20] gives (0, 0), (10, 0), (10, 20), (0,
		/// 20).
		/// </summary>
		private Mivoza.Pdf.Rendering.Core.GraphicPath CreateRectangle(double[] addressPosition)
		{
			Mivoza.Pdf.Rendering.Core.GraphicPathItem graphicPathItem = new Mivoza.Pdf.Rendering.Core.GraphicPathItem();
			graphicPathItem.ItemCommand = 1;
			graphicPathItem.Points = new double[]
			{
				addressPosition[0],
				addressPosition[1]
			};
			Mivoza.Pdf.Rendering.Core.GraphicPath graphicPath = new Mivoza.Pdf.Rendering.Core.GraphicPath(graphicPathItem);
			graphicPathItem = new Mivoza.Pdf.Rendering.Core.GraphicPathItem();
			graphicPathItem.ItemCommand = 2;
			graphicPathItem.Points = new double[]
			{
				addressPosition[2],
				addressPosition[1]
			};
			graphicPath.OpenMemory(graphicPathItem);
			graphicPathItem = new Mivoza.Pdf.Rendering.Core.GraphicPathItem();
			graphicPathItem.ItemCommand = 2;
			graphicPathItem.Points = new double[]
			{
				addressPosition[2],
				addressPosition[3]
			};
			graphicPath.OpenMemory(graphicPathItem);
			graphicPathItem = new Mivoza.Pdf.Rendering.Core.GraphicPathItem();
			graphicPathItem.ItemCommand = 2;
			graphicPathItem.Points = new double[]
			{
				addressPosition[0],
				addressPosition[3]
			};
			graphicPath.OpenMemory(graphicPathItem);
			graphicPathItem = new Mivoza.Pdf.Rendering.Core.GraphicPathItem();
			graphicPathItem.ItemCommand = 6;
			graphicPathItem.Points = new double[0];
			graphicPath.OpenMemory(graphicPathItem);
			return graphicPath;
		}

		/// <summary>
		/// Opens a pattern tile on the surface using the pattern state's CTM combined with
		/// renderingMatrix. OnPatternEnd closes the tile after its content is parsed.
		/// </summary>
		private void OnPatternBegin(Mivoza.Pdf.Rendering.Core.GraphicPattern pattern, PdfRenderingGraphicsState state)
		{
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			addressPosition2.Multiply(this.renderingMatrix, true);
			this.renderer.AddBeginPatternTile(pattern, state, addressPosition2);
		}

		private void OnPatternEnd(Mivoza.Pdf.Rendering.Core.GraphicPattern pattern)
		{
			this.renderer.AddEndPatternTile(pattern);
		}

		private void OnPatternRendering(PdfCosDictionary dictionary, PdfRenderingGraphicsState state, bool activeSyncObject)
		{
			// Only PatternType 1 is handled, and a missing PatternType counts as 1; any other type
			// leaves the state untouched.
			if ((int)dictionary.GetKeyValueAsNumber(PdfNames.PatternType, 1.0) == 1)
			{
				PdfTilingPattern pdfTilingPattern = null;
				// PaintType 1, which is also the default, gives a colored tiling pattern; any
				// other value gives an uncolored one.
				int num = (int)dictionary.GetKeyValueAsNumber(PdfNames.PaintType, 1.0);
				if (num == 1)
				{
					pdfTilingPattern = new PdfColoredTilingPattern(1.0, 1.0);
				}
				else
				{
					pdfTilingPattern = new PdfUncoloredTilingPattern(1.0, 1.0);
				}
				pdfTilingPattern.PatternContainer = new PdfFormXObject(dictionary as PdfCosStream);
				Mivoza.Pdf.Rendering.Core.GraphicPattern graphicPattern = new Mivoza.Pdf.Rendering.Core.GraphicPattern();
				// XStep and YStep default to 0 when missing.
				graphicPattern.XStep = dictionary.GetKeyValueAsNumber(PdfNames.XStep, 0.0);
				graphicPattern.YStep = dictionary.GetKeyValueAsNumber(PdfNames.YStep, 0.0);
				double[] array = new double[]
				{
					1.0,
					0.0,
					0.0,
					1.0,
					0.0,
					0.0
				};
				// The pattern matrix defaults to identity. Otherwise its six numbers come from
				// SortCommand applied to the Matrix array.
				PdfCosArray pdfCosArray = dictionary[PdfNames.Matrix] as PdfCosArray;
				if (pdfCosArray != null)
				{
					array = AssistantToken.SortCommand(pdfCosArray);
				}
				graphicPattern.Matrix = new PdfMatrix(array[0], array[1], array[2], array[3], array[4], array[5]);
				// The tile parses on a fresh state whose CTM is only the pattern matrix, not the
				// page CTM, so tile content is drawn in pattern space.
				PdfRenderingGraphicsState pdfRenderingGraphicsState = new PdfRenderingGraphicsState();
				pdfRenderingGraphicsState.CTM = new PdfMatrix(graphicPattern.Matrix);
				PdfCosArray pdfCosArray2 = dictionary[PdfNames.BBox] as PdfCosArray;
				if (pdfCosArray2 != null)
				{
					double[] array2 = AssistantToken.SortCommand(pdfCosArray2);
					if (array2.Length >= 4)
					{
						graphicPattern.Bbox = array2;
						this.OnPatternBegin(graphicPattern, pdfRenderingGraphicsState);
						// This parser is not pushed on parsingContainers, so StopRendering does
						// not reach it.
						ViewAttribute viewAttribute = new ViewAttribute(pdfRenderingGraphicsState, this.localeFontCollections, this.pageNumber, this.renderingErrors);
						viewAttribute.Context = pdfTilingPattern.PatternContainer;
						viewAttribute.ImageContext = this.imageDecoderContext;
						this.AttachRendererEvents(viewAttribute);
						viewAttribute.ParseContent((dictionary as PdfCosStream).DecodedStream, true, true);
						this.RemoveRendererEvents(viewAttribute);
						this.OnPatternEnd(graphicPattern);
					}
				}
				double[] array3;
				PdfPatternColorSpace pdfPatternColorSpace;
				// activeSyncObject selects the stroke side; otherwise the fill side is used. The
				// pattern is stored on the state even when it had no usable BBox and no tile was
				// drawn.
				if (activeSyncObject)
				{
					array3 = state.StrokeColor;
					state.StrokePattern = graphicPattern;
					pdfPatternColorSpace = (state.StrokeColorSpace as PdfPatternColorSpace);
				}
				else
				{
					array3 = state.FillColor;
					state.FillPattern = graphicPattern;
					pdfPatternColorSpace = (state.FillColorSpace as PdfPatternColorSpace);
				}
				// For an uncolored pattern, the tile color comes from the current color in the
				// base space named second in the pattern color space array. Only DeviceRGB,
				// DeviceCMYK and DeviceGray are handled, and the name values include the leading
				// slash.
				if (num == 2)
				{
					PdfColorSpace pdfColorSpace = null;
					PdfCosArray pdfCosArray3 = pdfPatternColorSpace.CosObject as PdfCosArray;
					if (pdfCosArray3 != null && pdfCosArray3.Length > 1 && pdfCosArray3[1] is PdfCosName)
					{
						string colorSpaceName = (pdfCosArray3[1] as PdfCosName).Value;
						if (colorSpaceName == "/DeviceRGB")
						{
							pdfColorSpace = new PdfRgbColorSpace();
						}
						else if (colorSpaceName == "/DeviceCMYK")
						{
							pdfColorSpace = new PdfCmykColorSpace();
						}
						else if (colorSpaceName == "/DeviceGray")
						{
							pdfColorSpace = new PdfGrayColorSpace();
						}
						if (pdfColorSpace != null)
						{
							byte[] array4 = new byte[3];
							pdfColorSpace.ConvertToRgb(array3, 0, array4, 0);
							// Packs an opaque ARGB value: -16777216 is 0xFF000000, so RGB (255, 0,
							// 0) gives 0xFFFF0000. Other base spaces leave ArgbFill unset.
							graphicPattern.ArgbFill = -16777216 + ((int)array4[0] << 16) + ((int)array4[1] << 8) + (int)array4[2];
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the positioned glyphs of one text operation into a single path and draws it
		/// according to the text rendering mode. When the font reader's ReplaceAssembly equals
		/// SymbolStream.handlerLength, drawing goes to RenderTextGlyphsDynamic instead.
		/// </summary>
		private void RenderTextGlyphs(PdfRenderingGraphicsState state)
		{
			new PdfMatrix(state.CTM).Multiply(this.renderingMatrix, true);
			bool renderText = state.CleanEmulator.FontProgram.FontReader.ReplaceAssembly == SymbolStream.handlerLength;
			if (renderText)
			{
				this.RenderTextGlyphsDynamic(state);
				return;
			}
			PdfMatrix pdfMatrix = null;
			Mivoza.Pdf.Rendering.Core.GraphicPath graphicPath = new Mivoza.Pdf.Rendering.Core.GraphicPath();
			for (int i = 0; i < state.UncheckDockingPane.Count; i++)
			{
				// Each glyph uses UnregisterDirectory with its translation replaced by the glyph's
				// X and Y.
				pdfMatrix = new PdfMatrix(state.UnregisterDirectory);
				pdfMatrix.TX = state.UncheckDockingPane[i].X;
				pdfMatrix.TY = state.UncheckDockingPane[i].Y;
				// A glyph without a VectorGlyph adds nothing. Each of its paths is wrapped in a
				// new GraphicPath before the transform calls and then appended to the combined
				// path.
				if (state.UncheckDockingPane[i].VectorGlyph != null)
				{
					for (int j = 0; j < state.UncheckDockingPane[i].VectorGlyph.Paths.Count; j++)
					{
						Mivoza.Pdf.Rendering.Core.GraphicPath graphicPath2 = new Mivoza.Pdf.Rendering.Core.GraphicPath(state.UncheckDockingPane[i].VectorGlyph.Paths[j]);
						graphicPath2.OrderDockingPane(pdfMatrix);
						graphicPath2.ConnectDatabase(pdfMatrix.TX, pdfMatrix.TY);
						graphicPath2.NavigateWindow();
						graphicPath.DisconnectDomain(graphicPath2);
					}
				}
			}
			graphicPath.RemovePlugin();
			// Clip-mode text collected by earlier calls in DisableDeployment becomes a clip as
			// soon as text in any other mode arrives, and is then cleared.
			if (state.TextRenderingMode != PdfTextRenderingMode.Clip && state.DisableDeployment != null)
			{
				this.OnClipPath(state.DisableDeployment, state, PdfFillMode.Winding, false);
				state.DisableDeployment = null;
			}
			// Within each mode the order is fill, then stroke, then clip, so the clip is set only
			// after the glyphs are painted. Any mode not listed draws nothing.
			switch (state.TextRenderingMode)
			{
			case PdfTextRenderingMode.Fill:
				this.OnPaint(graphicPath, state, PdfFillMode.Winding, true);
				return;
			case PdfTextRenderingMode.Stroke:
				this.OnStrokePath(graphicPath, state, true);
				return;
			case PdfTextRenderingMode.FillStroke:
				this.OnPaint(graphicPath, state, PdfFillMode.Winding, true);
				this.OnStrokePath(graphicPath, state, true);
				return;
			case PdfTextRenderingMode.FillClip:
				this.OnPaint(graphicPath, state, PdfFillMode.Winding, true);
				this.OnClipPath(graphicPath, state, PdfFillMode.Winding, true);
				return;
			case PdfTextRenderingMode.StrokeClip:
				this.OnStrokePath(graphicPath, state, true);
				this.OnClipPath(graphicPath, state, PdfFillMode.Winding, true);
				return;
			case PdfTextRenderingMode.FillStrokeClip:
				this.OnPaint(graphicPath, state, PdfFillMode.Winding, true);
				this.OnStrokePath(graphicPath, state, true);
				this.OnClipPath(graphicPath, state, PdfFillMode.Winding, true);
				return;
			case PdfTextRenderingMode.Clip:
				break;
			default:
				return;
			}
			// Clip-only text is not applied yet. Its outlines are appended to DisableDeployment,
			// or start it, so a text clip built across several operations is applied at once.
			if (state.DisableDeployment != null)
			{
				state.DisableDeployment.DisconnectDomain(graphicPath);
				return;
			}
			state.DisableDeployment = graphicPath;
		}

		/// <summary>
		/// Draws each glyph's own content stream as a small form XObject at the glyph's position,
		/// using the font's matrix and resources.
		/// </summary>
		private void RenderTextGlyphsDynamic(PdfRenderingGraphicsState state)
		{
			PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
			PdfMatrix pdfMatrix2 = null;
			EmulatorLoader emulatorLoader = state.CleanEmulator.FontProgram.FontReader as EmulatorLoader;
			// A font dictionary with no Resources is given the page's Resources; this changes the
			// font dictionary itself.
			if (state.FontDictionary[PdfNames.Resources] == null)
			{
				state.FontDictionary[PdfNames.Resources] = this.page.CosDictionary[PdfNames.Resources];
			}
			// Work continues on a copy of the state whose stroke color is set to the fill color,
			// so glyph content that strokes uses the text's fill color.
			state = new PdfRenderingGraphicsState(state);
			state.StrokeColor = state.FillColor;
			state.StrokeColorSpace = state.FillColorSpace;
			double[] array = new double[3];
			for (int i = 0; i < state.UncheckDockingPane.Count; i++)
			{
				pdfMatrix2 = new PdfMatrix(state.UnregisterDirectory);
				pdfMatrix2.TX = state.UncheckDockingPane[i].X;
				pdfMatrix2.TY = state.UncheckDockingPane[i].Y;
				// The CTM is rebuilt from the original CTM for each glyph, so one glyph's offset
				// does not carry into the next.
				state.CTM = new PdfMatrix(pdfMatrix);
				state.CTM.Multiply(pdfMatrix2);
				PdfMatrix deleteAssistant = emulatorLoader.FontMatrix;
				PdfStream pdfStream = emulatorLoader.GetGlyphStream(state.UncheckDockingPane[i].GlyphIndex);
				// Glyphs whose stream is null are skipped.
				if (pdfStream != null)
				{
					state.CleanEmulator.GetHorizontalMetrics(state.UncheckDockingPane[i].GlyphIndex, array);
					// A zero third metric is replaced by 10 so the BBox below is never empty.
					if (array[2] == 0.0)
					{
						array[2] = 10.0;
					}
					pdfStream.Position = 0L;
					byte[] array2 = new byte[pdfStream.Length];
					int num = pdfStream.Read(array2, 0, array2.Length);
					PdfCosStream formXObject = new PdfCosStream
					{
						Stream = array2
					};
					PdfCosArray pdfCosArray = new PdfCosArray();
					// The BBox is a square centred on the origin whose half-side is ten times that
					// metric: a metric of 50 gives [-500 -500 500 500], and a zero metric gives
					// [-100 -100 100 100].
					pdfCosArray.Add(new PdfCosNumber(-array[2] * 10.0));
					pdfCosArray.Add(new PdfCosNumber(-array[2] * 10.0));
					pdfCosArray.Add(new PdfCosNumber(array[2] * 10.0));
					pdfCosArray.Add(new PdfCosNumber(array[2] * 10.0));
					formXObject[PdfNames.BBox] = pdfCosArray;
					PdfCosArray pdfCosArray2 = new PdfCosArray();
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.M11));
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.M12));
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.M21));
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.M22));
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.TX));
					pdfCosArray2.Add(new PdfCosNumber(deleteAssistant.TY));
					// The font matrix becomes the form Matrix, so RenderFormXObject combines it
					// with the glyph's CTM.
					formXObject[PdfNames.Matrix] = pdfCosArray2;
					formXObject[PdfNames.Resources] = state.FontDictionary[PdfNames.Resources];
					this.RenderFormXObject(formXObject, state, true);
				}
			}
		}

		/// <summary>
		/// The surface receives both the BBox as given and a copy mapped by renderingMatrix, along
		/// with the state's device matrix. Using a copy leaves the caller's array as it was.
		/// </summary>
		private void OnGroupRendering(double[] addressPosition, PdfRenderingGraphicsState state, PdfTransparencyGroup group)
		{
			PdfMatrix addressPosition2 = new PdfMatrix(state.CTM);
			addressPosition2.Multiply(this.renderingMatrix, true);
			double[] array = new double[addressPosition.Length];
			Array.Copy(addressPosition, array, addressPosition.Length);
			ConnectionEventArgs.CalculateBoundBox(this.renderingMatrix, array);
			this.renderer.AddBeginTransparencyGroup(addressPosition, array, state, addressPosition2, group);
		}

		private void OnGroupRendered(PdfRenderingGraphicsState state, PdfTransparencyGroup group)
		{
			this.renderer.AddEndTransparencyGroup(state, group);
		}

		private void RenderClippedMemoryBitmap(double[] addressPosition, PdfRenderingGraphicsState state)
		{
			// Maps a copy rather than the caller's array, so RenderFormXObject can still pass
			// unmapped values to OnGroupRendering.
			double[] array = new double[addressPosition.Length];
			Array.Copy(addressPosition, array, addressPosition.Length);
			ConnectionEventArgs.CalculateBoundBox(this.renderingMatrix, array);
			this.renderer.AddBeginGroup(array, state);
		}

		/// <summary>
		/// Closes the group opened by RenderClippedMemoryBitmap.
		/// </summary>
		private void OnReleasedMemoryBitmap(PdfRenderingGraphicsState state)
		{
			this.renderer.AddEndGroup(state);
		}

		/// <summary>
		/// Set by RenderPage and reset from the Quadrifoglio key in RenderPageContent. When true,
		/// RenderFormXObject and OnSoftMask skip mapping BBoxes here.
		/// </summary>
		private bool nextGenMode;

		private PdfPage page;

		private int pageNumber;

		/// <summary>
		/// The caller's list, also passed to every parser created here.
		/// </summary>
		private List<PdfRenderingError> renderingErrors;

		private PdfRenderingErrorHandling renderingErrorsHandling;

		/// <summary>
		/// Page-to-device matrix built by RenderPage; most handlers combine a CTM with it.
		/// </summary>
		private PdfMatrix renderingMatrix;

		/// <summary>
		/// Created anew in each RenderPageContent call. All handlers draw through it, and its
		/// FirstNode is the result.
		/// </summary>
		private ServerService renderer;

		/// <summary>
		/// Stack of parsers currently parsing; the last entry is the innermost, and handlers reach
		/// it with Count - 1.
		/// </summary>
		private List<ViewAttribute> parsingContainers;

		private PdfImageDecoderContext imageDecoderContext;

		private PdfFontSubstitution defaultFontSubstitutions;

		/// <summary>
		/// Shared font cache taken from settings and handed to each parser.
		/// </summary>
		private Dictionary<long, object> localeFontCollections;

		/// <summary>
		/// Set only by StopRendering and never cleared, so an instance that was stopped stays
		/// stopped.
		/// </summary>
		private bool wasStopCalled;
	}
}
