using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System.ComponentModel;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Forwards every drawing operation to the base device, then flushes the pending value to the
	/// tile renderer and records the current one, so each call leaves previousValues equal to
	/// activeSyncObject.
	/// </summary>
	internal class IconManager : ServerService
	{
		private PdfRendererSettings rendererSettings;
		private PdfTileRenderer tileRenderer;

		/// <summary>
		/// Both arguments are stored as given and used on every forwarded call; neither is checked
		/// for null here.
		/// </summary>
		internal IconManager(PdfTileRenderer tileRenderer, PdfRendererSettings 
			rendererSettings)
		{
			this.tileRenderer = tileRenderer;

			this.rendererSettings = rendererSettings;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void DisconnectOutline(PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.DisconnectOutline(gstate, ctm);
			// The flush must follow the base call, since the base call may change
			// activeSyncObject, and the value handed over is the one recorded before this
			// operation.
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			// Recording after the flush means the next operation hands over this operation's
			// value.
			this.previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void SortGroup(PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.SortGroup(gstate, ctm);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void DeployDatabase(PdfRenderingGraphicsState gstate)
		{
			base.DeployDatabase(gstate);
			tileRenderer.RenderNodes(previousValues, rendererSettings);
			previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void EnableBookmark(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool close)
		{
			base.EnableBookmark(path, gstate, ctm, close);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void DisconnectDomain(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, PdfFillMode fillMode, bool stroke)
		{     
			base.DisconnectDomain(path, gstate, ctm, fillMode, stroke);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void OpenMemory(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, PdfFillMode fillMode, bool stroke)
		{
			base.OpenMemory(path, gstate, ctm, fillMode, stroke);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void RemovePlugin(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.RemovePlugin(path, gstate, ctm);
			this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void ConnectDatabase()
		{
			base.ConnectDatabase();
			tileRenderer.RenderNodes(previousValues, rendererSettings);
			previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void NavigateWindow(GraphicShading shading, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool clipPath, bool softMask)
		{
			base.NavigateWindow(shading, gstate, ctm, clipPath, softMask);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void UncheckTreeNode(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.UncheckTreeNode(image, gstate, ctm);
			this.tileRenderer.RenderNodes(previousValues, rendererSettings);
			previousValues = this.activeSyncObject;
		}

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal override void DisposeAddin(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.DisposeAddin(image, gstate, ctm);
      this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
      previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void SortAspect(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.SortAspect(image, gstate, ctm);
			this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void CleanDrive(GraphicImage image, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			 base.CleanDrive(image, gstate, ctm);
			this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void ResolveOptions(GraphicPattern pattern, PdfRenderingGraphicsState gstate, PdfMatrix ctm)
		{
			base.ResolveOptions(pattern, gstate, ctm);
			this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void ConnectProcess(GraphicPattern pattern)
		{
			base.ConnectProcess(pattern);
			tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void OrderTemplate(GraphicPath path, PdfRenderingGraphicsState gstate, PdfMatrix ctm, bool stroke)
		{
			base.OrderTemplate(path, gstate, ctm, stroke);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void ShowAddin(double[] color, PdfRenderingGraphicsState gstate)
		{     
			// Colour changes are only forwarded when EditXmlFile is set; otherwise neither the
			// base call nor the flush happens and previousValues keeps its old value.
			if (gstate.EditXmlFile != null)
			{
				base.ShowAddin(color, gstate);
				this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
				previousValues = activeSyncObject;
			}        
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void SortDrive(PdfRenderingGraphicsState gstate)
		{
			// Same guard as ShowAddin: without EditXmlFile the call is dropped entirely.
			if (gstate.EditXmlFile != null)
			{
				base.SortDrive(gstate);
				tileRenderer.RenderNodes(previousValues, rendererSettings);
				previousValues = activeSyncObject;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void OrderDockingPane(PdfRenderingGraphicsState gstate)
		{
			base.OrderDockingPane(gstate);
			tileRenderer.RenderNodes(previousValues, rendererSettings);
			previousValues = activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void OrderForm(double[] color, PdfRenderingGraphicsState gstate)
		{     
			base.OrderForm(color, gstate);
			// Reference comparison through object skips the flush when the base call left
			// activeSyncObject unchanged, so repeated colour settings do not hand the same value
			// over again.
			if ((object)previousValues != (object)activeSyncObject)
			{
				this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
				previousValues = activeSyncObject;
			}              
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void RebuildCondition(PdfRenderingGraphicsState gstate)
		{
			base.RebuildCondition(gstate);
			// Same reference check as OrderForm: only a changed value is flushed.
			if ((object)previousValues != (object)activeSyncObject)
			{
				tileRenderer.RenderNodes(previousValues, rendererSettings);
				previousValues = activeSyncObject;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void BuildStream(double[] color1, double[] color2, PdfRenderingGraphicsState gstate, PdfMatrix gstateCtm, PdfTransparencyGroup softMaskGroup)
		{
			// Unlike OrderForm and RebuildCondition, this always flushes, even when
			// activeSyncObject did not change.
			base.BuildStream(color1, color2, gstate, gstateCtm, softMaskGroup);
			this.tileRenderer.RenderNodes(this.previousValues, this.rendererSettings);
			this.previousValues = this.activeSyncObject;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void ConnectPackage(PdfRenderingGraphicsState gstate, PdfTransparencyGroup transparencyGroup)
		{
			base.ConnectPackage(gstate, transparencyGroup);
			this.tileRenderer.RenderNodes(previousValues, this.rendererSettings);
			previousValues = activeSyncObject;
		}
	}
}
