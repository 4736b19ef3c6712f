/*
 * Makes the recording device of ServerService render as it goes. Each overridden method first
 * calls its base implementation, then passes the inherited lastNode to PdfTileRenderer.RenderNodes
 * with the settings given at construction, and then points lastNode back at firstNode. Those two
 * inherited fields are the only state shared between calls, and the renderer and settings are
 * never replaced after construction. Because of the reset, the next operation begins from
 * firstNode instead of from where the previous one ended. Four methods test a condition before
 * doing any of this.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System.ComponentModel;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Forwards every drawing operation to the base device, then flushes the pending value to the
	/// tile renderer and records the current one, so each call leaves lastNode equal to
	/// firstNode.
	/// </summary>
	internal class IconManager : ServerService
	{
		/// <summary>
		/// Passed unchanged as the second argument of every RenderNodes call; this class never
		/// reads or alters it otherwise.
		/// </summary>
		private PdfRendererSettings rendererSettings;
		/// <summary>
		/// Receives lastNode after each forwarded operation. It is set once in the constructor and
		/// not null-checked here, so a null renderer fails at the first flush, not at construction.
		/// </summary>
		private PdfTileRenderer tileRenderer;

		/// <summary>
		/// Only stores the two references; nothing is rendered until an overridden method runs.
		/// </summary>
		internal IconManager(PdfTileRenderer tileRenderer, PdfRendererSettings 
			rendererSettings)
		{
			this.tileRenderer = tileRenderer;

			this.rendererSettings = rendererSettings;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddSaveGraphicsState(PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddSaveGraphicsState(gstate, ctm);
			// The flush must follow the base call, since the base call may change
			// lastNode, and the value handed over is the one recorded before this
			// operation.
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = firstNode;
		}

		/// <summary>
		/// Keeps the same order as AddSaveGraphicsState. Swapping the two calls would hand the
		/// renderer lastNode before the base implementation has acted on the restore.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddRestoreGraphicsState(PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddRestoreGraphicsState(gstate, ctm);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddSetBlendMode(PdfRenderingGraphicsState gstate)
		{
			base.AddSetBlendMode(gstate);
			tileRenderer.RenderNodes(lastNode, rendererSettings);
			lastNode = firstNode;
		}

		/// <summary>
		/// The close flag is only passed through; whether the path is closed before stroking is
		/// left to the base implementation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddStrokePath(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool close)
		{
			base.AddStrokePath(path, gstate, ctm, close);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		/// <summary>
		/// fillMode and stroke are forwarded untouched, so a plain fill and a combined
		/// fill-and-stroke both end with a single flush.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddFillPath(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, PdfFillMode fillMode, bool stroke)
		{     
			base.AddFillPath(path, gstate, ctm, fillMode, stroke);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		/// <summary>
		/// Clipping is flushed at once, like drawing, so the renderer receives it in the same order
		/// as the drawing calls around it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddClipPath(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, PdfFillMode fillMode, bool stroke)
		{
			base.AddClipPath(path, gstate, ctm, fillMode, stroke);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddClipStrokePath(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddClipStrokePath(path, gstate, ctm);
			this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = this.firstNode;
		}

		/// <summary>
		/// Takes no state or matrix, so what is flushed here depends entirely on what the base
		/// implementation left in lastNode.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddEndClip()
		{
			base.AddEndClip();
			tileRenderer.RenderNodes(lastNode, rendererSettings);
			lastNode = firstNode;
		}

		/// <summary>
		/// The clipPath and softMask flags are read only by the base implementation; this override
		/// treats every shading fill the same way.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddFillShading(GraphicShading shading, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool clipPath, bool softMask)
		{
			base.AddFillShading(shading, gstate, ctm, clipPath, softMask);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddFillImage(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddFillImage(image, gstate, ctm);
			this.tileRenderer.RenderNodes(lastNode, rendererSettings);
			lastNode = this.firstNode;
		}

    /// <summary>
    /// Image masks used for clipping get the same flush as image fills, so the four image methods
    /// differ only in which base method they call.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal override void AddClipImageMask(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddClipImageMask(image, gstate, ctm);
      this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
      lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddFillImageWithMask(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddFillImageWithMask(image, gstate, ctm);
			this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddFillImageMask(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			 base.AddFillImageMask(image, gstate, ctm);
			this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = this.firstNode;
		}

		/// <summary>
		/// Both ends of a pattern tile flush, so the beginning and the end of the tile reach the
		/// renderer as separate calls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddBeginPatternTile(GraphicPattern pattern, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.AddBeginPatternTile(pattern, gstate, ctm);
			this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddEndPatternTile(GraphicPattern pattern)
		{
			base.AddEndPatternTile(pattern);
			tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddRenderPattern(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool stroke)
		{
			base.AddRenderPattern(path, gstate, ctm, stroke);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddBeginSoftMask(double[] color, PdfRenderingGraphicsState gstate)
		{     
			// Colour changes are only forwarded when EditXmlFile is set; otherwise neither the
			// base call nor the flush happens and lastNode keeps its old value.
			if (gstate.EditXmlFile != null)
			{
				base.AddBeginSoftMask(color, gstate);
				this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
				lastNode = firstNode;
			}        
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddEndSoftMask(PdfRenderingGraphicsState gstate)
		{
			// Same guard as AddBeginSoftMask: without EditXmlFile the call is dropped entirely.
			if (gstate.EditXmlFile != null)
			{
				base.AddEndSoftMask(gstate);
				tileRenderer.RenderNodes(lastNode, rendererSettings);
				lastNode = firstNode;
			}
		}

		/// <summary>
		/// Unlike the begin and end soft-mask methods, this has no EditXmlFile guard and always
		/// flushes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddSetSoftMask(PdfRenderingGraphicsState gstate)
		{
			base.AddSetSoftMask(gstate);
			tileRenderer.RenderNodes(lastNode, rendererSettings);
			lastNode = firstNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddBeginGroup(double[] color, PdfRenderingGraphicsState gstate)
		{     
			base.AddBeginGroup(color, gstate);
			// Reference comparison through object skips the flush when the base call left
			// lastNode unchanged, so repeated colour settings do not hand the same value
			// over again.
			if ((object)lastNode != (object)firstNode)
			{
				this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
				lastNode = firstNode;
			}              
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddEndGroup(PdfRenderingGraphicsState gstate)
		{
			base.AddEndGroup(gstate);
			// Same reference check as AddBeginGroup: only a changed value is flushed.
			if ((object)lastNode != (object)firstNode)
			{
				tileRenderer.RenderNodes(lastNode, rendererSettings);
				lastNode = firstNode;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddBeginTransparencyGroup(double[] color1, double[] color2, PdfRenderingGraphicsState gstate, PdfMatrix gstateCtm, PdfTransparencyGroup softMaskGroup)
		{
			// Unlike AddBeginGroup and AddEndGroup, this always flushes, even when
			// lastNode did not change.
			base.AddBeginTransparencyGroup(color1, color2, gstate, gstateCtm, softMaskGroup);
			this.tileRenderer.RenderNodes(this.lastNode, this.rendererSettings);
			this.lastNode = this.firstNode;
		}

		/// <summary>
		/// Always flushes, matching AddBeginTransparencyGroup and not the conditional AddEndGroup.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void AddEndTransparencyGroup(PdfRenderingGraphicsState gstate, PdfTransparencyGroup transparencyGroup)
		{
			base.AddEndTransparencyGroup(gstate, transparencyGroup);
			this.tileRenderer.RenderNodes(lastNode, this.rendererSettings);
			lastNode = firstNode;
		}
	}
}
