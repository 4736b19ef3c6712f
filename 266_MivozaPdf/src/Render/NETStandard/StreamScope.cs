/*
 * Rasterizes the drawing commands of a PDF page onto pixel surfaces. Each command arrives as a
 * render node and a device matrix. Paths are flattened and rasterized by a shared PdfRenderer,
 * then spread as color by ScanlineFiller. Clips, soft masks, blend groups, transparency groups,
 * pattern tiles and Type 3 glyphs work the same way: they push a StateUserData holding the current
 * surface and bounds, redirect drawing to a new offscreen surface, and later pop that entry to
 * restore and composite. So every Begin or Clip call must be matched by its End or ApplyClipPath
 * call in reverse order, or later pops restore the wrong surface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal class StreamScope : IGraphicRenderer
	{
		internal StreamScope(PdfRenderingSurface renderingSurface, BoundingBox bounds)
		{
			// One rasterizer is reused for every path: each drawing method calls Reset before
			// rasterizing and Finish before reading RenderedBBox, so calls must not interleave.
			this.renderer = new PdfRenderer();
			this.renderingSurface = renderingSurface;
			// A new BoundingBox is built from the caller's corners, so the caller's object is not
			// the one this instance later replaces or pushes onto the stack.
			this.surfaceBounds = new BoundingBox(bounds.X1, bounds.Y1, bounds.X2, bounds.Y2);
			this.renderingStateStack = new Stack<StateUserData>();
			// Scratch color buffer shared by all fill, text and composite calls. Bytes 0 to 3 hold
			// the converted RGB color and alpha; on gray targets byte 0 becomes gray and byte 1
			// alpha.
			this.srcBits = new byte[65536];
			this.capabilities = new Dictionary<string, string>();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Dictionary<string, string> Capabilities
		{
			get
			{
				return this.capabilities;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfMatrix GetRenderingMatrix(double llx, double lly, double urx, double ury, int rotation)
		{
			return new PdfMatrix();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface CreatePreferredSurface(int x, int y, int width, int height)
		{
			// Allocates one int per pixel, so a 100 by 50 surface gets 5000 entries, which are
			// then wrapped as an ARGB surface.
			int[] surface = new int[width * height];
			return this.CreatePreferredSurface(surface, x, y, width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface CreatePreferredSurface(int[] surface, int x, int y, int width, int height)
		{
			return new PdfArgbIntRenderingSurface(surface, x, y, width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Init(PdfRenderingSurface renderingSurface, PdfMatrix renderingMatrix, BoundingBox pageImageBox, PdfStandardRectangle pageBox, int rotation, double sx, double sy, bool snapRectanglesToGrid)
		{
			this.snapRectanglesToGrid = snapRectanglesToGrid;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Release()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SaveGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RestoreGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBlendMode(PdfRenderNode node)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] ComputePathBounds(GraphicPath path, PdfGraphicsState gs, PdfMatrix renderingMatrix, bool isStroke)
		{
			// The flattening tolerance is 0.3 divided by the matrix scale factor, so curves are
			// split finer as zoom grows; at scale 2 the tolerance is 0.15.
			double num = MatrixUtils.ScaleFactor(renderingMatrix);
			double flatness = 0.3 / num;
			this.renderer.Reset(this.surfaceBounds);
			if (isStroke)
			{
				double num2 = gs.LineWidth;
				// Lines thinner than 0.3 device pixels are widened to exactly one device pixel. At
				// scale 2, a width of 0.1 gives 0.2, below 0.3, so the width becomes 0.5, which is
				// 1.0 after scaling.
				if (num2 * num < 0.3)
				{
					num2 = 1.0 / num;
				}

				if (gs.DashPattern != null && gs.DashPattern.Length != 0)
				{
					this.renderer.DashedStroke(path.Start, gs, renderingMatrix, flatness, num2);
				}
				else
				{
					this.renderer.SolidStroke(path.Start, gs, renderingMatrix, flatness, num2);
				}
			}
			else
			{
				this.renderer.RenderFill(path.Start, renderingMatrix, flatness);
			}

			// Only the bounds of the rasterized outline are wanted here: nothing is filled, and
			// the result is the RenderedBBox corners.
			this.renderer.Finish();
			return this.renderer.RenderedBBox.ToArray();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void StrokePath(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			double num = MatrixUtils.ScaleFactor(renderingMatrix);
			double num2 = 0.3 / num;
			double num3 = node.StrokeCtx.LineWidth;
			if (num3 * num < 0.3)
			{
				num3 = 1.0 / num;
			}

			// Flatness and Ctm are written onto the node's own stroke context before the copy is
			// taken, so the node keeps these values after the call.
			node.StrokeCtx.Flatness = num2;
			this.renderer.Reset(this.surfaceBounds);
			node.StrokeCtx.Ctm = renderingMatrix;
			StrokeContext strokeContext = new StrokeContext(node.StrokeCtx);
			if (node.StrokeCtx.DashPattern != null && node.StrokeCtx.DashPattern.Length != 0)
			{
				this.renderer.DashedStroke((node.DisplayItem as GraphicPath).Start, strokeContext, renderingMatrix, num2, num3);
			}
			else
			{
				this.renderer.SolidStroke((node.DisplayItem as GraphicPath).Start, strokeContext, renderingMatrix, num2, num3);
			}

			this.renderer.Finish();
			BoundingBox boundingBox = this.renderer.RenderedBBox;
			// The group opens over the full outline bounds before clipping to the surface.
			// EndGroup at the end closes it even when nothing is drawn.
			this.BeginGroup(boundingBox.ToArray(), node.SoftMask, node.BlendMode);
			BoundingBox boundingBox2 = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
			// An intersection with X1 not below X2 means the stroke lies outside the current
			// surface, so color conversion and filling are skipped.
			if (boundingBox2.X1 < boundingBox2.X2)
			{
				node.ColorSpace.ConvertToRgb(node.Color, 0, this.srcBits, 0);
				this.srcBits[3] = (byte)(node.Alpha * 255.0);
				// Gray and two-channel targets read gray from byte 0 and alpha from byte 1, so the
				// RGB result is collapsed in place.
				if (this.renderingSurface.Type == PdfRenderingSurfaceType.Gray8 || this.renderingSurface.NumberOfChannels == 2)
				{
					this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
					this.srcBits[1] = (byte)(node.Alpha * 255.0);
				}

				// Stroke outlines are always filled with the nonzero winding rule, so overlapping
				// pieces of the outline add up instead of cancelling as they could under even-odd.
				ScanlineFiller.Fill(this.renderer, PdfFillMode.Winding, boundingBox2, this.renderingSurface, this.srcBits, false);
			}

			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClipStrokePath(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			double num = MatrixUtils.ScaleFactor(renderingMatrix);
			double num2 = 0.3 / num;
			double num3 = node.StrokeCtx.LineWidth;
			if (num3 * num < 0.3)
			{
				num3 = 1.0 / num;
			}

			node.StrokeCtx.Flatness = num2;
			this.renderer.Reset(this.surfaceBounds);
			node.StrokeCtx.Ctm = renderingMatrix;
			StrokeContext strokeContext = new StrokeContext(node.StrokeCtx);
			if (node.StrokeCtx.DashPattern != null && node.StrokeCtx.DashPattern.Length != 0)
			{
				this.renderer.DashedStroke((node.DisplayItem as GraphicPath).Start, strokeContext, renderingMatrix, num2, num3);
			}
			else
			{
				this.renderer.SolidStroke((node.DisplayItem as GraphicPath).Start, strokeContext, renderingMatrix, num2, num3);
			}

			this.renderer.Finish();
			// The pushed entry records the clip coverage and the surface to return to. Drawing
			// then goes to a compatible surface the size of the clipped stroke, until
			// ApplyClipPath masks it back.
			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			BoundingBox boundingBox = this.renderer.RenderedBBox;
			boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
			stateUserData.ClipSurface = new SingleChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
			PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
			// A null color buffer makes the filler write coverage into the single-channel clip
			// surface, not color.
			ScanlineFiller.Fill(this.renderer, PdfFillMode.Winding, boundingBox, stateUserData.ClipSurface, null, false);
			stateUserData.SavedBBox = this.surfaceBounds;
			stateUserData.UserSurface = this.renderingSurface;
			this.surfaceBounds = boundingBox;
			this.renderingSurface = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillPath(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			double num = MatrixUtils.ScaleFactor(renderingMatrix);
			double flatness = 0.3 / num;
			this.renderer.Reset(this.surfaceBounds);
			this.renderer.RenderFill((node.DisplayItem as GraphicPath).Start, renderingMatrix, flatness);
			this.renderer.Finish();
			BoundingBox boundingBox = this.renderer.RenderedBBox;
			this.BeginGroup(boundingBox.ToArray(), node.SoftMask, node.BlendMode);
			BoundingBox boundingBox2 = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
			if (boundingBox2.X1 < boundingBox2.X2)
			{
				// Flag bit 1 suppresses grid snapping. Snapping applies only while the rasterizer
				// is inside a clip and snapRectanglesToGrid was set by Init.
				bool flag = (node.Flags & 1U) == 1U;
				bool flag2 = this.renderer.IsRenderingClipping && this.snapRectanglesToGrid && !flag;
				node.ColorSpace.ConvertToRgb(node.Color, 0, this.srcBits, 0);
				this.srcBits[3] = (byte)(node.Alpha * 255.0);
				if (this.renderingSurface.Type == PdfRenderingSurfaceType.Gray8 || this.renderingSurface.NumberOfChannels == 2)
				{
					this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
					this.srcBits[1] = (byte)(node.Alpha * 255.0);
				}

				// Flag bit 2 selects nonzero winding; without it the path is filled even-odd
				// (Alternate).
				PdfFillMode pdfFillMode = ((node.Flags & 2U) == 2U) ? PdfFillMode.Winding : PdfFillMode.Alternate;
				ScanlineFiller.Fill(this.renderer, pdfFillMode, boundingBox2, this.renderingSurface, this.srcBits, flag2);
			}

			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClipPath(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			double num = MatrixUtils.ScaleFactor(renderingMatrix);
			double flatness = 0.3 / num;
			// Flag bit 1 marks a clip that may merge with the clip on top of the stack. It
			// rasterizes against a fixed box of ±65536 rather than the current bounds, so its
			// coverage is not cut to the area seen so far.
			bool flag = (node.Flags & 1U) == 1U;
			if (flag)
			{
				this.renderer.Reset(new BoundingBox(-65536, -65536, 65536, 65536));
			}
			else
			{
				this.renderer.Reset(this.surfaceBounds);
			}

			this.renderer.RenderFill((node.DisplayItem as GraphicPath).Start, renderingMatrix, flatness);
			this.renderer.Finish();
			BoundingBox boundingBox = this.renderer.RenderedBBox;
			StateUserData stateUserData = null;
			// Merging is possible only if the top entry was itself created by a merging clip; a
			// ClipState of 0 marks an ordinary clip.
			if (flag && this.renderingStateStack.Count > 0)
			{
				stateUserData = this.renderingStateStack.Peek();
				if (stateUserData.ClipState == 0)
				{
					stateUserData = null;
				}
			}

			// Bits 24 to 31 of the flags carry a clip group number. It is stored plus one, so that
			// 0 stays free for ordinary clips.
			int num2 = (int)(node.Flags >> 24 & 255U);
			if (flag && stateUserData != null)
			{
				if (stateUserData == null || stateUserData.ClipState != num2 + 1)
				{
					stateUserData = new StateUserData();
					this.renderingStateStack.Push(stateUserData);
					stateUserData.ClipState = num2 + 1;
					stateUserData.UserSurface = this.renderingSurface;
					stateUserData.SavedBBox = this.surfaceBounds;
				}

				// A merged clip widens the working area to the union of old and new bounds. A
				// fresh clip and drawing surface are created the first time; later, the existing
				// clip and drawing surfaces are grown with InsertMemory.
				boundingBox = BoundingBox.Union(boundingBox, this.surfaceBounds);
				this.surfaceBounds = boundingBox;
				if (stateUserData.ClipSurface == null)
				{
					stateUserData.ClipSurface = new SingleChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
					this.renderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1, true);
				}
				else
				{
					stateUserData.ClipSurface.InsertMemory(boundingBox);
					this.renderingSurface.InsertMemory(boundingBox);
				}

				// Coverage is filled only inside the rasterized bounds that also lie within the
				// area saved before the clip group began.
				boundingBox = BoundingBox.Intersect(this.renderer.RenderedBBox, stateUserData.SavedBBox);
			}
			else
			{
				stateUserData = new StateUserData();
				this.renderingStateStack.Push(stateUserData);
				stateUserData.ClipState = (flag ? (num2 + 1) : 0);
				stateUserData.SavedBBox = this.surfaceBounds;
				boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
				this.surfaceBounds = boundingBox;
				// An empty area, or a clip nested inside another clip, leaves the pushed entry
				// with saved bounds but no surfaces. ApplyClipPath then only restores the bounds,
				// and the narrowed bounds stop later drawing.
				if (boundingBox.X1 == boundingBox.X2 || this.renderer.IsRenderingClipping)
				{
					if (!flag)
					{
						return;
					}
				}

				stateUserData.UserSurface = this.renderingSurface;
				stateUserData.ClipSurface = new SingleChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
				this.renderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1, true);
			}

			PdfFillMode pdfFillMode = ((node.Flags & 2U) == 2U) ? PdfFillMode.Winding : PdfFillMode.Alternate;
			ScanlineFiller.Fill(this.renderer, pdfFillMode, boundingBox, stateUserData.ClipSurface, null, false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ApplyClipPath()
		{
			// An empty stack is tolerated, so an unmatched call does nothing.
			if (this.renderingStateStack.Count <= 0)
			{
				return;
			}

			StateUserData stateUserData = this.renderingStateStack.Pop();
			if (stateUserData.SavedBBox == null)
			{
				return;
			}

			// Bounds are restored before the surface check, so clip entries without surfaces still
			// undo their narrowing.
			this.surfaceBounds = stateUserData.SavedBBox;
			PdfRenderingSurface clipSurface = stateUserData.ClipSurface;
			PdfRenderingSurface pdfRenderingSurface = stateUserData.UserSurface;
			if (clipSurface == null || pdfRenderingSurface == null)
			{
				return;
			}

			PdfRenderingSurface pdfRenderingSurface2 = this.renderingSurface;
			// Content drawn into the offscreen surface is copied onto the saved surface through
			// the clip coverage, and drawing then returns to the saved surface.
			Compositor.ApplyMask(pdfRenderingSurface, pdfRenderingSurface2, clipSurface);
			this.renderingSurface = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillShading(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			GraphicShading graphicShading = node.DisplayItem as GraphicShading;
			BoundingBox boundingBox = BoundingBox.Intersect(graphicShading.GetBounds(renderingMatrix), this.surfaceBounds);
			if (boundingBox.X1 == boundingBox.X2)
			{
				return;
			}

			// Flag bit 4 wraps the shading in a group, so its soft mask and blend mode are
			// applied; otherwise they are ignored.
			bool flag = (node.Flags & 4U) == 4U;
			if (flag)
			{
				this.BeginGroup(boundingBox.ToArray(), node.SoftMask, node.BlendMode);
			}

			PdfRenderingSurface pdfRenderingSurface = this.renderingSurface;
			// Partly transparent shadings are painted opaque into a temporary surface, then
			// composited once at alpha times 255, so 0.5 gives 127.
			if (node.Alpha < 1.0)
			{
				pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
			}

			if (graphicShading.UseBackground)
			{
				graphicShading.ColorSpace.ConvertToRgb(graphicShading.Background, 0, this.srcBits, 0);
				this.srcBits[3] = byte.MaxValue;
				if (pdfRenderingSurface.Type == PdfRenderingSurfaceType.Gray8 || pdfRenderingSurface.NumberOfChannels == 2)
				{
					this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
					this.srcBits[1] = byte.MaxValue;
				}

				// The background color is written over the whole current bounds, offset so the
				// bounds' top-left corner maps to pixel 0,0 of the target surface.
				for (int i = this.surfaceBounds.Y1; i < this.surfaceBounds.Y2; i++)
				{
					for (int j = this.surfaceBounds.X1; j < this.surfaceBounds.X2; j++)
					{
						pdfRenderingSurface.SetPixel(j - this.surfaceBounds.X1, i - this.surfaceBounds.Y1, this.srcBits, 0);
					}
				}
			}

			ShadingRenderer.Render(graphicShading, renderingMatrix, pdfRenderingSurface, boundingBox);
			if (node.Alpha < 1.0)
			{
				Compositor.Composite(this.renderingSurface, pdfRenderingSurface, (int)(node.Alpha * 255.0), this.srcBits);
			}

			if (flag)
			{
				this.EndGroup(node.SoftMask, node.BlendMode);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleImage(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			GraphicImage graphicImage = node.DisplayItem as GraphicImage;
			if (graphicImage.Image.Width == 0 || graphicImage.Image.Height == 0)
			{
				return null;
			}

			// The image is copied, so the conversions and resampling below leave the node's image
			// unchanged.
			graphicImage = new GraphicImage((graphicImage.Image as ImageRenderingSurface).Copy());
			PdfMatrix pdfMatrix = imageMatrix;
			PdfColorSpace colorSpace = graphicImage.Image.ColorSpace;
			bool flag = false;
			// Indexed images skip the early conversion; they keep their palette through
			// resampling.
			if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				flag = true;
			}

			if (this.renderingSurface.ColorSpace.Type != colorSpace.Type && !flag)
			{
				graphicImage.ConvertToColorSpace(this.renderingSurface.ColorSpace);
				colorSpace = graphicImage.Image.ColorSpace;
			}

			// The lengths of the matrix rows give the image's device size in pixels, truncated. A
			// 400 by 300 image drawn with M11 100 and M22 75 gets 100 by 75.
			int num = (int)Math.Sqrt(pdfMatrix.M11 * pdfMatrix.M11 + pdfMatrix.M12 * pdfMatrix.M12);
			int num2 = (int)Math.Sqrt(pdfMatrix.M21 * pdfMatrix.M21 + pdfMatrix.M22 * pdfMatrix.M22);
			// Images are resampled only when both device dimensions are smaller than the source.
			// Enlargement is left to ImageRenderer, and sizes are kept at least one pixel.
			if (num < graphicImage.Image.Width && num2 < graphicImage.Image.Height)
			{
				if (num < 1)
				{
					num = 1;
				}

				if (num2 < 1)
				{
					num2 = 1;
				}

				BoundingBox bounds = this.renderingSurface.Bounds;
				graphicImage = graphicImage.TransformImage(pdfMatrix, bounds.X1, bounds.Y1, num, num2);
			}

			// Final conversion to the surface's color space, skipped only when an Indexed image is
			// drawn onto a Gray surface.
			if (colorSpace.Type != this.renderingSurface.ColorSpace.Type && (colorSpace.Type != PdfColorSpaceType.Indexed || this.renderingSurface.ColorSpace.Type != PdfColorSpaceType.Gray))
			{
				graphicImage.ConvertToColorSpace(this.renderingSurface.ColorSpace);
			}

			return graphicImage;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void PrepareImage(GraphicImage img)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImage(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			// The group bounds are the device image of the unit square, the space every PDF image
			// occupies before its matrix is applied.
			double[] array = renderingMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			this.BeginGroup(array, node.SoftMask, node.BlendMode);
			ImageRenderer.Render(img, this.renderingSurface, this.surfaceBounds, imageMatrix, null, 0, (int)(node.Alpha * 255.0));
			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleClipImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			GraphicImage graphicImage = node.DisplayItem as GraphicImage;
			if (graphicImage.Image.Width == 0 || graphicImage.Image.Height == 0)
			{
				return null;
			}

			graphicImage = new GraphicImage((graphicImage.Image as ImageRenderingSurface).Copy());
			PdfMatrix pdfMatrix = imageMatrix;
			// The clipped rectangle computed here is not used by the scaling below, which matches
			// ScaleImage apart from color handling.
			double[] array = pdfMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			BoundingBox boundingBox = BoundingBox.Intersect(new BoundingBox(array[0], array[1], array[2], array[3]), this.surfaceBounds);
			int num = (int)Math.Sqrt(pdfMatrix.M11 * pdfMatrix.M11 + pdfMatrix.M12 * pdfMatrix.M12);
			int num2 = (int)Math.Sqrt(pdfMatrix.M21 * pdfMatrix.M21 + pdfMatrix.M22 * pdfMatrix.M22);
			if (num < graphicImage.Image.Width && num2 < graphicImage.Image.Height)
			{
				BoundingBox bounds = this.renderingSurface.Bounds;
				if (num < 1)
				{
					num = 1;
				}

				if (num2 < 1)
				{
					num2 = 1;
				}

				graphicImage = graphicImage.TransformImage(pdfMatrix, bounds.X1, bounds.Y1, num, num2);
			}

			return graphicImage;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderClipImageMask(PdfRenderNode node, GraphicImage imgMask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			// A null mask pushes an entry with empty bounds and no surfaces, so everything drawn
			// until the matching ApplyClipPath falls outside and is dropped.
			if (imgMask == null)
			{
				stateUserData.SavedBBox = this.surfaceBounds;
				stateUserData.ClipSurface = null;
				stateUserData.UserSurface = null;
				this.surfaceBounds = new BoundingBox(0, 0, 0, 0);
			}
			else
			{
				double[] array = imageMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
				BoundingBox boundingBox = new BoundingBox(array[0], array[1], array[2], array[3]);
				boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
				stateUserData.ClipSurface = new SingleChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
				PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
				// The mask is drawn at full opacity into a single-channel surface, which becomes
				// the coverage that ApplyClipPath uses to mask the image.
				ImageRenderer.Render(imgMask, stateUserData.ClipSurface, stateUserData.ClipSurface.Bounds, imageMatrix, null, 0, 255);
				stateUserData.SavedBBox = this.surfaceBounds;
				stateUserData.UserSurface = this.renderingSurface;
				this.surfaceBounds = boundingBox;
				this.renderingSurface = pdfRenderingSurface;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImageWithMask(PdfRenderNode node, GraphicImage image, GraphicImage mask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix, PdfMatrix maskMatrix)
		{
			double[] array = renderingMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			this.BeginGroup(array, node.SoftMask, node.BlendMode);
			// The mask becomes a temporary node marked as a clip image mask. The order mask clip,
			// image, ApplyClipPath is what composites the image only where the mask allows.
			PdfRenderNode node2 = new PdfRenderNode(node)
			{
				Command = PdfRenderCommand.ClipImageMask,
				DisplayItem = mask
			};
			this.RenderClipImageMask(node2, mask, renderingMatrix, maskMatrix);
			this.RenderImage(node, image, renderingMatrix, imageMatrix);
			this.ApplyClipPath();
			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			GraphicImage graphicImage = node.DisplayItem as GraphicImage;
			if (graphicImage.Image.Width == 0 || graphicImage.Image.Height == 0)
			{
				return null;
			}

			graphicImage = new GraphicImage((graphicImage.Image as ImageRenderingSurface).Copy());
			PdfMatrix pdfMatrix = imageMatrix;
			double[] array = pdfMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			int num = (int)Math.Sqrt(pdfMatrix.M11 * pdfMatrix.M11 + pdfMatrix.M12 * pdfMatrix.M12);
			int num2 = (int)Math.Sqrt(pdfMatrix.M21 * pdfMatrix.M21 + pdfMatrix.M22 * pdfMatrix.M22);
			if (num < graphicImage.Image.Width && num2 < graphicImage.Image.Height)
			{
				BoundingBox bounds = this.renderingSurface.Bounds;
				if (num < 1)
				{
					num = 1;
				}

				if (num2 < 1)
				{
					num2 = 1;
				}

				graphicImage = graphicImage.TransformImage(pdfMatrix, bounds.X1, bounds.Y1, num, num2);
			}

			return graphicImage;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImageMask(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix)
		{
			if (img == null)
			{
				return;
			}

			double[] array = imageMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			this.BeginGroup(array, node.SoftMask, node.BlendMode);
			node.ColorSpace.ConvertToRgb(node.Color, 0, this.srcBits, 0);
			this.srcBits[3] = (byte)(node.Alpha * 255.0);
			// Here gray collapsing happens for Gray8 or Indexed surfaces, where the path methods
			// test for two channels.
			if (this.renderingSurface.Type == PdfRenderingSurfaceType.Gray8 || this.renderingSurface.ColorSpace.Type == PdfColorSpaceType.Indexed)
			{
				this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
				this.srcBits[1] = (byte)(node.Alpha * 255.0);
			}

			// Passing the color buffer makes ImageRenderer paint the mask's set pixels in the
			// node's fill color, not image colors.
			ImageRenderer.Render(img, this.renderingSurface, this.renderingSurface.Bounds, imageMatrix, this.srcBits, 0, (int)(node.Alpha * 255.0));
			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AttachContext(PdfRenderNode node, PdfMatrix imageMatrix)
		{
			GraphicImage graphicImage = node.DisplayItem as GraphicImage;
			if (graphicImage.Image.Width == 0 || graphicImage.Image.Height == 0)
			{
				return;
			}

			// The matrix is copied before use, so the caller's imageMatrix stays unchanged.
			PdfMatrix pdfMatrix = new PdfMatrix(imageMatrix);
			double[] array = pdfMatrix.TransformRectangle(0.0, 0.0, 1.0, 1.0);
			this.BeginGroup(array, node.SoftMask, node.BlendMode);
			int num = (int)Math.Sqrt(pdfMatrix.M11 * pdfMatrix.M11 + pdfMatrix.M12 * pdfMatrix.M12);
			int num2 = (int)Math.Sqrt(pdfMatrix.M21 * pdfMatrix.M21 + pdfMatrix.M22 * pdfMatrix.M22);
			// The same downscale rule as ScaleImage: resample only when both device dimensions are
			// below the source size.
			if (num < graphicImage.Image.Width && num2 < graphicImage.Image.Height)
			{
				BoundingBox bounds = this.renderingSurface.Bounds;
				if (num < 1)
				{
					num = 1;
				}

				if (num2 < 1)
				{
					num2 = 1;
				}

				graphicImage = graphicImage.TransformImage(pdfMatrix, bounds.X1, bounds.Y1, num, num2);
			}

			node.ColorSpace.ConvertToRgb(node.Color, 0, this.srcBits, 0);
			this.srcBits[3] = (byte)(node.Alpha * 255.0);
			if (this.renderingSurface.Type == PdfRenderingSurfaceType.Gray8 || this.renderingSurface.ColorSpace.Type == PdfColorSpaceType.Indexed)
			{
				this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
				this.srcBits[1] = (byte)(node.Alpha * 255.0);
			}

			ImageRenderer.Render(graphicImage, this.renderingSurface, this.renderingSurface.Bounds, pdfMatrix, this.srcBits, 0, (int)(node.Alpha * 255.0));
			this.EndGroup(node.SoftMask, node.BlendMode);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginPatternTile(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			double[] array = (node.DisplayItem as GraphicPattern).Bbox;
			// The tile surface covers the pattern cell's bounding box in device space. Everything
			// drawn until EndPatternTile lands in that tile.
			array = renderingMatrix.TransformRectangle(array[0], array[1], array[2], array[3]);
			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			BoundingBox boundingBox = new BoundingBox(array[0], array[1], array[2], array[3]);
			PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
			stateUserData.SavedBBox = this.surfaceBounds;
			stateUserData.UserSurface = this.renderingSurface;
			this.surfaceBounds = boundingBox;
			this.renderingSurface = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndPatternTile(PdfRenderNode node, Dictionary<object, object> renderingCache)
		{
			GraphicPattern graphicPattern = node.DisplayItem as GraphicPattern;
			PdfRenderingSurface pdfRenderingSurface = null;
			if (this.renderingStateStack.Count > 0)
			{
				StateUserData stateUserData = this.renderingStateStack.Pop();
				this.surfaceBounds = stateUserData.SavedBBox;
				// The surface being popped is the finished tile. With an empty stack the tile
				// stays null, and RenderPattern then skips the pattern.
				pdfRenderingSurface = this.renderingSurface;
				if (stateUserData.UserSurface != null)
				{
					this.renderingSurface = stateUserData.UserSurface;
				}
			}

			graphicPattern.Tile = pdfRenderingSurface;
			// The tile is cached under the pattern object, so the same pattern object maps to its
			// last finished tile.
			renderingCache[graphicPattern] = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderPattern(PdfRenderNode node, PdfMatrix renderingMatrix, Dictionary<object, object> renderingCache)
		{
			object[] array = node.DisplayItem as object[];
			GraphicPath graphicPath = array[0] as GraphicPath;
			GraphicPattern graphicPattern = array[1] as GraphicPattern;
			if (graphicPattern == null || graphicPattern.Tile == null)
			{
				return;
			}

			// Zero, NaN or infinite steps would make the tile index range below undefined, so the
			// pattern is skipped.
			if (graphicPattern.XStep == 0.0 || graphicPattern.YStep == 0.0 || double.IsNaN(graphicPattern.XStep) || double.IsNaN(graphicPattern.YStep) || double.IsInfinity(graphicPattern.XStep) || double.IsInfinity(graphicPattern.YStep))
			{
				return;
			}

			PdfRenderingSurface pdfRenderingSurface = graphicPattern.Tile;
			bool flag = (node.Flags & 8U) == 8U;
			// Flag bit 8 is passed to the bounds calculation together with line width and miter
			// limit, so stroke extents can be included.
			double[] array2 = PathBoundCalc.ComputePathBounds(graphicPath.Start, node.CTM, node.StrokeCtx.LineWidth, node.StrokeCtx.MiterLimit, flag, true);
			PdfMatrix pdfMatrix = new PdfMatrix(graphicPattern.Matrix);
			pdfMatrix.Invert();
			array2 = pdfMatrix.TransformRectangle(array2[0], array2[1], array2[2], array2[3]);
			// Bounds are taken into pattern space and divided by the steps to get tile indices.
			// Bounds from 0 to 250 with XStep 100 give indices 0 to 3, so columns 0, 1 and 2.
			double startX = Math.Floor(array2[0] / graphicPattern.XStep);
			double startY = Math.Floor(array2[1] / graphicPattern.YStep);
			double endX = Math.Ceiling(array2[2] / graphicPattern.XStep);
			double endY = Math.Ceiling(array2[3] / graphicPattern.YStep);
			PdfMatrix patternMatrix = new PdfMatrix(renderingMatrix);
			patternMatrix.Multiply(graphicPattern.Matrix);
			// The translation is replaced by the tile surface's origin, so each translated copy
			// lands relative to where the tile was drawn.
			patternMatrix.TX = (double)pdfRenderingSurface.X;
			patternMatrix.TY = (double)pdfRenderingSurface.Y;
			// A zero or non-finite determinant cannot be inverted, and the pattern maps to no
			// area, so nothing is drawn.
			double det = patternMatrix.M11 * patternMatrix.M22 - patternMatrix.M12 * patternMatrix.M21;
			if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
			{
				return;
			}

			BoundingBox tileBounds = pdfRenderingSurface.Bounds;
			PdfMatrix inverseMatrix = new PdfMatrix(patternMatrix);
			inverseMatrix.TX = 0.0;
			inverseMatrix.TY = 0.0;
			inverseMatrix.Invert();
			// The visible area is enlarged by one tile size toward the origin, so tiles whose
			// origin lies left of or above the surface but which still reach into it are kept.
			double[] visible = inverseMatrix.TransformRectangle(
				(double)(this.surfaceBounds.X1 - (tileBounds.X2 - tileBounds.X1) - pdfRenderingSurface.X),
				(double)(this.surfaceBounds.Y1 - (tileBounds.Y2 - tileBounds.Y1) - pdfRenderingSurface.Y),
				(double)(this.surfaceBounds.X2 - pdfRenderingSurface.X),
				(double)(this.surfaceBounds.Y2 - pdfRenderingSurface.Y));
			double u0 = Math.Min(visible[0], visible[2]) / graphicPattern.XStep;
			double u1 = Math.Max(visible[0], visible[2]) / graphicPattern.XStep;
			double v0 = Math.Min(visible[1], visible[3]) / graphicPattern.YStep;
			double v1 = Math.Max(visible[1], visible[3]) / graphicPattern.YStep;
			// The index range is narrowed to the visible tiles plus one margin on each side. Large
			// paths at high zoom then loop only over tiles that can appear.
			startX = Math.Max(startX, Math.Floor(Math.Min(u0, u1)) - 1.0);
			endX = Math.Min(endX, Math.Ceiling(Math.Max(u0, u1)) + 1.0);
			startY = Math.Max(startY, Math.Floor(Math.Min(v0, v1)) - 1.0);
			endY = Math.Min(endY, Math.Ceiling(Math.Max(v0, v1)) + 1.0);
			if (double.IsNaN(startX) || double.IsNaN(endX) || double.IsNaN(startY) || double.IsNaN(endY) || startX >= endX || startY >= endY)
			{
				return;
			}

			// The NaN check above runs first, and clamping keeps huge index values from
			// overflowing the int cast.
			int num = StreamScope.ClampToInt(startX);
			int num2 = StreamScope.ClampToInt(startY);
			int num3 = StreamScope.ClampToInt(endX);
			int num4 = StreamScope.ClampToInt(endY);
			BoundingBox bounds = new BoundingBox(this.surfaceBounds);
			// The loop moves a shallow clone, so SetLocation does not move the cached tile.
			PdfRenderingSurface pdfRenderingSurface2 = pdfRenderingSurface.ShallowClone();
			for (int i = num2; i < num4; i++)
			{
				for (int j = num; j < num3; j++)
				{
					// The bounds are reset from the current area before every tile, so each
					// DrawTile call starts from the full visible region.
					bounds.X1 = this.surfaceBounds.X1;
					bounds.Y1 = this.surfaceBounds.Y1;
					bounds.X2 = this.surfaceBounds.X2;
					bounds.Y2 = this.surfaceBounds.Y2;
					PdfMatrix pdfMatrix2 = PdfMatrix.TranslatedMatrix((double)j * graphicPattern.XStep, (double)i * graphicPattern.YStep);
					pdfMatrix2.Multiply(patternMatrix, true);
					pdfRenderingSurface2.SetLocation((int)pdfMatrix2.TX, (int)pdfMatrix2.TY);
					// Tiles whose placed bounds do not touch the visible area are skipped without
					// compositing.
					if (pdfRenderingSurface2.Bounds.Y2 >= bounds.Y1 && pdfRenderingSurface2.Bounds.Y1 <= bounds.Y2 && pdfRenderingSurface2.Bounds.X2 >= bounds.X1 && pdfRenderingSurface2.Bounds.X1 <= bounds.X2)
					{
						Compositor.DrawTile(this.renderingSurface, pdfRenderingSurface2, 255, bounds, this.srcBits);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginSoftMask(PdfRenderNode node, double sx, double sy)
		{
			object[] array = node.DisplayItem as object[];
			GraphicSoftMask graphicSoftMask = array[0] as GraphicSoftMask;
			double[] array2 = array[1] as double[];
			// The mask's bounding box is scaled by sx and sy to device pixels before it is clipped
			// to the current area.
			array2 = new double[]
			{
								array2[0] * sx,
								array2[1] * sy,
								array2[2] * sx,
								array2[3] * sy
			};
			BoundingBox boundingBox = new BoundingBox(array2[0], array2[1], array2[2], array2[3]);
			boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
			// The mask's content is drawn into a two-channel surface: byte 0 of each pixel is the
			// gray value and byte 1 is the alpha.
			PdfRenderingSurface pdfRenderingSurface = new NChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1, 2);
			if (graphicSoftMask.Luminosity)
			{
				PdfColorSpace pdfColorSpace = (graphicSoftMask.Mask.TransparencyGroup as PdfTransparencyGroup).ColorSpace;
				if (pdfColorSpace == null)
				{
					pdfColorSpace = new PdfGrayColorSpace();
				}

				double[] array3 = new double[1];
				ColorUtils.ConvertColor(pdfColorSpace, graphicSoftMask.BackdropColor, 0, new PdfGrayColorSpace(), array3, 0);
				// Luminosity masks start from the backdrop color converted to gray. A backdrop
				// gray of 0.5 clears every pixel to 128, as 0.5 times 255 plus 0.5 is 128.
				pdfRenderingSurface.Clear((int)(array3[0] * 255.0 + 0.5));
			}

			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			stateUserData.SavedBBox = this.surfaceBounds;
			stateUserData.UserSurface = this.renderingSurface;
			this.surfaceBounds = boundingBox;
			this.renderingSurface = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndSoftMask(PdfRenderNode node)
		{
			GraphicSoftMask graphicSoftMask = node.DisplayItem as GraphicSoftMask;
			NChannelRenderingSurface nChannelRenderingSurface = null;
			if (this.renderingStateStack.Count > 0)
			{
				StateUserData stateUserData = this.renderingStateStack.Pop();
				nChannelRenderingSurface = (this.renderingSurface as NChannelRenderingSurface);
				SingleChannelRenderingSurface singleChannelRenderingSurface = new SingleChannelRenderingSurface(nChannelRenderingSurface.X, nChannelRenderingSurface.Y, nChannelRenderingSurface.Width, nChannelRenderingSurface.Height);
				// Luminosity masks take the gray byte (offset 0) of each interleaved pair; alpha
				// masks take the alpha byte (offset 1).
				int num = graphicSoftMask.Luminosity ? 0 : 1;
				for (int i = 0; i < singleChannelRenderingSurface.Bitmap.Length; i++)
				{
					singleChannelRenderingSurface.Bitmap[i] = nChannelRenderingSurface.Bitmap[2 * i + num];
				}

				if (graphicSoftMask.TransferFunction != null)
				{
					// The transfer function is evaluated once per distinct byte value and cached,
					// so a mask makes at most 256 calls. Input 255 becomes 1.0, and the result is
					// scaled by 255 and rounded.
					Dictionary<byte, byte> dictionary = new Dictionary<byte, byte>();
					byte key = 0;
					PdfFunction transferFunction = graphicSoftMask.TransferFunction;
					double[] array = new double[1];
					for (int j = 0; j < singleChannelRenderingSurface.Bitmap.Length; j++)
					{
						if (dictionary.ContainsKey(singleChannelRenderingSurface.Bitmap[j]))
						{
							singleChannelRenderingSurface.Bitmap[j] = dictionary[singleChannelRenderingSurface.Bitmap[j]];
						}
						else
						{
							key = singleChannelRenderingSurface.Bitmap[j];
							array[0] = (double)singleChannelRenderingSurface.Bitmap[j] / 255.0;
							double[] array2 = transferFunction.Calculate(array);
							singleChannelRenderingSurface.Bitmap[j] = (byte)(array2[0] * 255.0 + 0.5);
							dictionary[key] = singleChannelRenderingSurface.Bitmap[j];
						}
					}
				}

				// The finished single-channel mask is stored on the soft mask object, where
				// BeginGroup later reads it as clip coverage.
				graphicSoftMask.SoftMaskSurface = singleChannelRenderingSurface;
				this.surfaceBounds = stateUserData.SavedBBox;
				this.renderingSurface = stateUserData.UserSurface;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSoftMask(PdfRenderNode node)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(PdfRenderNode node, double sx, double sy)
		{
			double[] array = node.DisplayItem as double[];
			this.BeginGroup(array, node.SoftMask, node.BlendMode, sx, sy);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode)
		{
			this.BeginGroup(bbox, softMask, blendMode, 1.0, 1.0);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode, double sx, double sy)
		{
			// A soft mask pushes its own entry holding the mask as coverage, with a new surface
			// the size of the mask. EndGroup releases it through ApplyClipPath.
			if (softMask != null)
			{
				StateUserData stateUserData = new StateUserData();
				this.renderingStateStack.Push(stateUserData);
				stateUserData.SavedBBox = this.surfaceBounds;
				stateUserData.ClipSurface = softMask.SoftMaskSurface as SingleChannelRenderingSurface;
				stateUserData.UserSurface = this.renderingSurface;
				BoundingBox bounds = softMask.SoftMaskSurface.Bounds;
				PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
				this.surfaceBounds = bounds;
				this.renderingSurface = pdfRenderingSurface;
			}

			// Only non-normal blend modes get an offscreen surface. Normal and Compatible draw
			// straight into the current surface, and EndGroup pops nothing for them.
			if (blendMode != PdfBlendMode.Normal && blendMode != PdfBlendMode.Compatible)
			{
				bbox = new double[]
				{
								bbox[0] * sx,
								bbox[1] * sy,
								bbox[2] * sx,
								bbox[3] * sy
				};
				BoundingBox boundingBox = new BoundingBox(bbox[0], bbox[1], bbox[2], bbox[3]);
				StateUserData stateUserData = new StateUserData();
				this.renderingStateStack.Push(stateUserData);
				boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
				PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1);
				// The group surface has alpha 1.0, so EndGroup blends it at full opacity (255).
				pdfRenderingSurface.Alpha = 1.0;
				stateUserData.SavedBBox = this.surfaceBounds;
				stateUserData.UserSurface = this.renderingSurface;
				this.surfaceBounds = boundingBox;
				this.renderingSurface = pdfRenderingSurface;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndGroup(GraphicSoftMask softMask, PdfBlendMode blendMode)
		{
			// Pops happen in reverse order of BeginGroup's pushes: the blend entry first, then the
			// soft mask entry through ApplyClipPath.
			if (blendMode != PdfBlendMode.Normal && blendMode != PdfBlendMode.Compatible)
			{
				PdfRenderingSurface surface = null;
				if (this.renderingStateStack.Count > 0)
				{
					StateUserData stateUserData = this.renderingStateStack.Pop();
					surface = this.renderingSurface;
					if (stateUserData.UserSurface != null)
					{
						this.surfaceBounds = stateUserData.SavedBBox;
						this.renderingSurface = stateUserData.UserSurface;
						Compositor.Blend(this.renderingSurface, surface, (int)(surface.Alpha * 255.0 + 0.5), this.srcBits, blendMode);
					}
				}
			}

			if (softMask != null)
			{
				this.ApplyClipPath();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginTransparencyGroup(PdfRenderNode node, double sx, double sy)
		{
			object[] array = node.DisplayItem as object[];
			PdfTransparencyGroup graphicTransparencyGroup = array[0] as PdfTransparencyGroup;
			double[] array2 = array[1] as double[];
			array2 = new double[]
			{
								array2[0] * sx,
								array2[1] * sy,
								array2[2] * sx,
								array2[3] * sy
			};
			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			BoundingBox boundingBox = new BoundingBox(array2[0], array2[1], array2[2], array2[3]);
			// The entry is pushed before the empty check. An empty group keeps an entry without a
			// surface, so EndTransparencyGroup still pops once and composites nothing.
			boundingBox = BoundingBox.Intersect(boundingBox, this.surfaceBounds);
			if (boundingBox.X1 == boundingBox.X2)
			{
				return;
			}

			// The last argument is the inverse of Isolated, so isolated and non-isolated groups
			// get differently prepared surfaces. The group's isolation, knockout and opacity are
			// stored on the surface.
			PdfRenderingSurface pdfRenderingSurface = this.renderingSurface.CreateCompatibleSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1, !graphicTransparencyGroup.Isolated);
			pdfRenderingSurface.IsIsolated = graphicTransparencyGroup.Isolated;
			pdfRenderingSurface.IsKnockout = graphicTransparencyGroup.Knockout;
			pdfRenderingSurface.Alpha = node.Alpha;
			stateUserData.SavedBBox = this.surfaceBounds;
			stateUserData.UserSurface = this.renderingSurface;
			this.surfaceBounds = boundingBox;
			this.renderingSurface = pdfRenderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndTransparencyGroup(PdfRenderNode node)
		{
			PdfRenderingSurface surface = null;
			if (this.renderingStateStack.Count > 0)
			{
				StateUserData stateUserData = this.renderingStateStack.Pop();
				surface = this.renderingSurface;
				if (stateUserData.UserSurface != null)
				{
					this.surfaceBounds = stateUserData.SavedBBox;
					this.renderingSurface = stateUserData.UserSurface;
					// The group opacity becomes a 0 to 255 weight, rounded: alpha 0.5 gives 128.
					Compositor.Composite(this.renderingSurface, surface, (int)(surface.Alpha * 255.0 + 0.5), this.srcBits);
				}
			}
		}

		public void RenderType3Text(PdfRenderNode node, PdfMatrix renderingMatrix)
		{
			object[] array = node.DisplayItem as object[];
			List<GlyphDisplayContext> list = array[1] as List<GlyphDisplayContext>;
			// Item 2 of the display array is the glyph matrix. Each glyph reuses it with its
			// translation replaced by the glyph's position.
			PdfMatrix pdfMatrix = array[2] as PdfMatrix;
			// Without a color space nothing is drawn, not even glyphs that have bitmaps.
			if (node.ColorSpace != null)
			{
				node.ColorSpace.ConvertToRgb(node.Color, 0, this.srcBits, 0);
				this.srcBits[3] = (byte)(node.Alpha * 255.0);
				if (this.renderingSurface.Type == PdfRenderingSurfaceType.Gray8)
				{
					this.srcBits[0] = ColorUtils.RgbToGray(this.srcBits, 0);
					this.srcBits[1] = (byte)(node.Alpha * 255.0);
				}

				for (int i = 0; i < list.Count; i++)
				{
					PdfMatrix pdfMatrix2 = new PdfMatrix(new PdfMatrix(pdfMatrix)
					{
						TX = list[i].X,
						TY = list[i].Y
					});
					pdfMatrix2.Multiply(renderingMatrix, true);
					// Device positions are floored, so glyphs snap to the pixel at or above-left
					// of their exact origin.
					int x = (int)Math.Floor(pdfMatrix2.TX);
					int y = (int)Math.Floor(pdfMatrix2.TY);
					if (list[i].BitmapGlyph != null)
					{
						Compositor.DrawGlyph(this.renderingSurface, list[i].BitmapGlyph, x, y, this.srcBits);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int BeginType3Glyph(PdfRenderNode node, double sx, double sy)
		{
			object[] array = node.DisplayItem as object[];
			PdfStream glyphStream = array[0] as PdfStream;
			PdfCosDictionaryContainer resources = array[1] as PdfCosDictionaryContainer;
			PdfMatrix pdfMatrix = array[2] as PdfMatrix;
			PdfContentStreamContainer container = new PdfContentStreamContainer(resources);
			((Stream)glyphStream).Position = 0L;
			BoundingBox boundingBox = this.ComputeGlyphBounds(container, glyphStream.Clone(), pdfMatrix);
			// An all-zero box means no bounds were found. A box of ±22 glyph units is used
			// instead, mapped through the node's matrix as vectors, so without translation, and
			// scaled.
			if ((boundingBox.X1 == 0 && boundingBox.Y1 == 0) && (boundingBox.X2 == 0 && boundingBox.Y2 == 0))
			{
				PdfPoint[] array2 = new PdfPoint[]
				{
								new PdfPoint(-22.0, -22.0),
								new PdfPoint(22.0, 22.0)
				};
				node.RenderingMatrix.TransformVectors(array2);
				array2[0].X = array2[0].X * sx;
				array2[0].Y = array2[0].Y * sy;
				array2[1].X = array2[1].X * sx;
				array2[1].Y = array2[1].Y * sy;
				boundingBox.X1 = (int)Math.Min(array2[0].X, array2[1].X);
				boundingBox.Y1 = (int)Math.Min(array2[0].Y, array2[1].Y);
				boundingBox.X2 = (int)Math.Max(array2[0].X, array2[1].X);
				boundingBox.Y2 = (int)Math.Max(array2[0].Y, array2[1].Y);
			}
			else
			{
				// Found bounds are scaled and widened by half a pixel each way. (10,10)-(20,30) at
				// scale 2 becomes (19,19)-(40,60).
				boundingBox.X1 = (int)((double)boundingBox.X1 * sx - 0.5);
				boundingBox.Y1 = (int)((double)boundingBox.Y1 * sy - 0.5);
				boundingBox.X2 = (int)((double)boundingBox.X2 * sx + 0.5);
				boundingBox.Y2 = (int)((double)boundingBox.Y2 * sy + 0.5);
			}

			// A one-pixel margin on every side keeps antialiased edges in the bitmap. The example
			// above becomes (18,18)-(41,61), and the method returns height 43.
			boundingBox.X1 -= 1;
			boundingBox.Y1 -= 1;
			boundingBox.X2 += 1;
			boundingBox.Y2 += 1;
			StateUserData stateUserData = new StateUserData();
			this.renderingStateStack.Push(stateUserData);
			PdfRenderingSurface pdfRenderingSurface = new NChannelRenderingSurface(boundingBox.X1, boundingBox.Y1, boundingBox.X2 - boundingBox.X1, boundingBox.Y2 - boundingBox.Y1, 2);
			stateUserData.SavedBBox = this.surfaceBounds;
			stateUserData.UserSurface = this.renderingSurface;
			this.surfaceBounds = boundingBox;
			this.renderingSurface = pdfRenderingSurface;
			return boundingBox.Y2 - boundingBox.Y1;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndType3Glyph(PdfRenderNode node)
		{
			NChannelRenderingSurface nChannelRenderingSurface = null;
			if (this.renderingStateStack.Count > 0)
			{
				StateUserData stateUserData = this.renderingStateStack.Pop();
				this.surfaceBounds = stateUserData.SavedBBox;
				// The surface being popped holds the rendered glyph, two bytes per pixel.
				nChannelRenderingSurface = (this.renderingSurface as NChannelRenderingSurface);
				if (stateUserData.UserSurface != null)
				{
					this.renderingSurface = stateUserData.UserSurface;
				}

				SingleChannelRenderingSurface singleChannelRenderingSurface = new SingleChannelRenderingSurface(nChannelRenderingSurface.X, nChannelRenderingSurface.Y, nChannelRenderingSurface.Width, nChannelRenderingSurface.Height);
				for (int i = 0; i < singleChannelRenderingSurface.Bitmap.Length; i++)
				{
					// Only the alpha byte (offset 1) of each pair is kept; it becomes the glyph's
					// coverage bitmap, which RenderType3Text later paints in the text color.
					singleChannelRenderingSurface.Bitmap[i] = nChannelRenderingSurface.Bitmap[2 * i + 1];
				}

				(node.DisplayItem as GlyphDisplayContext).BitmapGlyph = singleChannelRenderingSurface;
			}
		}

		/// <summary>
		/// Values at or beyond the int range become int.MinValue or int.MaxValue, so 3e9 gives
		/// int.MaxValue. Other values are truncated toward zero.
		/// </summary>
		private static int ClampToInt(double value)
		{
			if (value <= (double)int.MinValue)
			{
				return int.MinValue;
			}

			if (value >= (double)int.MaxValue)
			{
				return int.MaxValue;
			}

			return (int)value;
		}

		private BoundingBox ComputeGlyphBounds(PdfContentStreamContainer parentContainer, PdfStream templateStream, PdfMatrix glyphMatrix)
		{
			// The event handler starts from the glyph matrix and collects the extents of what the
			// parsed glyph content draws. Its Bounds field is the result.
			PdfRendererEvents pdfRendererEvents = new PdfRendererEvents(glyphMatrix);
			// A separate parser with an empty object cache runs over the glyph stream, using the
			// caller's resources as context, so measuring does not touch the page's own parsing
			// state.
			var pdfPageRenderer = new Mivoza.Pdf.Render.NETStandard.ViewAttribute(new Dictionary<long, object>(), -1, (List<PdfRenderingError>)null)
			{
				Context = parentContainer
			};
			pdfPageRenderer.StartingContent += pdfRendererEvents.OnStartingContent;
			pdfPageRenderer.CurrentPath += pdfRendererEvents.OnCurrentPath;
			pdfPageRenderer.InitializedStroke += pdfRendererEvents.OnInitializedStroke;
			pdfPageRenderer.BorderChanged += pdfRendererEvents.OnBorderChanged;
			pdfPageRenderer.EndingStroke += pdfRendererEvents.OnEndingStroke;
			pdfPageRenderer.InitializedFill += pdfRendererEvents.OnInitializedFill;
			pdfPageRenderer.Clipped += pdfRendererEvents.OnClipped;
			pdfPageRenderer.RemovedClip += pdfRendererEvents.OnRemovedClip;
			pdfPageRenderer.AppliedClip += pdfRendererEvents.OnAppliedClip;
			pdfPageRenderer.ClippedChars += pdfRendererEvents.OnClippedChars;
			pdfPageRenderer.BeforeImage += pdfRendererEvents.OnBeforeImage;
			pdfPageRenderer.InitializedShading += pdfRendererEvents.OnInitializedShading;
			pdfPageRenderer.BeginType3Text += pdfRendererEvents.OnBeginType3Text;
			pdfPageRenderer.EndingContent += pdfRendererEvents.OnEndingContent;
			// Parsing drives the subscribed handlers synchronously, so the bounds are complete
			// when this call returns.
			pdfPageRenderer.ParseContent(templateStream, true, true);
			pdfPageRenderer.StartingContent -= pdfRendererEvents.OnStartingContent;
			pdfPageRenderer.CurrentPath -= pdfRendererEvents.OnCurrentPath;
			pdfPageRenderer.InitializedStroke -= pdfRendererEvents.OnInitializedStroke;
			pdfPageRenderer.BorderChanged -= pdfRendererEvents.OnBorderChanged;
			pdfPageRenderer.EndingStroke -= pdfRendererEvents.OnEndingStroke;
			pdfPageRenderer.InitializedFill -= pdfRendererEvents.OnInitializedFill;
			pdfPageRenderer.Clipped -= pdfRendererEvents.OnClipped;
			pdfPageRenderer.RemovedClip -= pdfRendererEvents.OnRemovedClip;
			pdfPageRenderer.AppliedClip -= pdfRendererEvents.OnAppliedClip;
			pdfPageRenderer.ClippedChars -= pdfRendererEvents.OnClippedChars;
			pdfPageRenderer.BeforeImage -= pdfRendererEvents.OnBeforeImage;
			pdfPageRenderer.InitializedShading -= pdfRendererEvents.OnInitializedShading;
			return pdfRendererEvents.Bounds;
		}

		/// <summary>
		/// Current target surface. It is swapped for offscreen surfaces by the Begin and Clip
		/// methods and restored from the stack by their End counterparts.
		/// </summary>
		private PdfRenderingSurface renderingSurface;
		private PdfRenderer renderer;
		/// <summary>
		/// Current drawable area in device pixels; fills and tiles are cut to it. It is narrowed by
		/// clips and groups and restored when their stack entries are popped.
		/// </summary>
		private BoundingBox surfaceBounds;
		/// <summary>
		/// One entry per open clip, group, mask, pattern tile or Type 3 glyph, holding the surface
		/// and bounds to restore. ClipState tells merged clip groups apart.
		/// </summary>
		private Stack<StateUserData> renderingStateStack;
		private byte[] srcBits;
		private Dictionary<string, string> capabilities;
		/// <summary>
		/// Set only by Init and read by FillPath, where it snaps fills drawn inside a clip unless
		/// flag bit 1 is set.
		/// </summary>
		private bool snapRectanglesToGrid;
	}
}
