/*
 * Draws paths, images, other surfaces and tiled patterns onto one PdfRenderingSurface, under a
 * stack of saved states that each hold a clip and a blend mode. The path and image methods rewind
 * the shared pathStorage and feed their path through BuilderStream and a QueueScope bounded by the
 * top state's clip box. They attach that state's clip mask when one is present, and hand the
 * result to SymbolDesigner together with a surface renderer whose pixelBlender is picked from
 * blenders by blend mode. SetBaseMatrix and SetMatrix set the transform every draw uses. SaveState
 * and RestoreState push and pop states, while ClipPath, ClipRectangle and SetSoftMask change only
 * the top one.
 */
using BitmapManager = Mivoza.Pdf.Render.NETStandard.BitmapManager;
namespace Mivoza.Pdf.Render.NetStandard
{
	using GroupToken = Mivoza.Pdf.Render.NETStandard.GroupToken;
using System;
	using System.Collections.Generic;
	using Mivoza.Pdf.Content;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Render.NetStandard;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.RenderingSurfaces;

	internal class ViewInvoker
	{
		
		/// <summary>
		/// Opaque object stored and returned by State; nothing else here reads it.
		/// </summary>
		private object tag;
		
		/// <summary>
		/// Transform every draw uses; SetMatrix rebuilds it as the base matrix combined with the
		/// given one.
		/// </summary>
		private PdfMatrix transform;
		
		private PdfMatrix baseTransform;
		
		/// <summary>
		/// Only DrawPattern reads it, combining it with each pattern's own matrix.
		/// </summary>
		private PdfMatrix patternTransform;
		
		/// <summary>
		/// The constructor pushes a first entry and RestoreState never pops the last one, so every
		/// Peek call finds a state.
		/// </summary>
		private Stack<ActionOptions> stateStack;
		
		/// <summary>
		/// Indexed by (int)PdfBlendMode to pick the pixelBlender for each draw, so the mode value
		/// must fall in 0 to 15.
		/// </summary>
		private ConfigManager[] blenders;
		
		/// <summary>
		/// Shared across draws: its mask slot is reassigned on every draw, and its flag is set per
		/// call and cleared after use.
		/// </summary>
		private ImageList renderOptions;
		
		/// <summary>
		/// Reused buffer that receives a copy of the top state's clip mask over the clip box region
		/// before each draw that needs it.
		/// </summary>
		private BitmapInfo clipMask;
		
		/// <summary>
		/// Shared path storage; every method that builds a QueueScope over it rewinds it first, so
		/// earlier geometry is not mixed in.
		/// </summary>
		private DeploymentProvider pathStorage;
		
		private PdfRenderingSurface surface;

		internal ViewInvoker(PdfRenderingSurface surface)
		{
			this.surface = surface;
			this.transform = new PdfMatrix();
			this.baseTransform = new PdfMatrix();
			this.patternTransform = new PdfMatrix();
			this.renderOptions = new ImageList();
			this.pathStorage = new DeploymentProvider();
			this.clipMask = new BitmapInfo();
			this.stateStack = new Stack<ActionOptions>();
			// The initial clip sets both boxes to the whole surface bounds, so drawing is bounded
			// only by the surface until a clip is applied.
			SelectionScope selectionScope = new SelectionScope();
			selectionScope.userDataCollection = new BoundingBox(surface.Bounds);
			selectionScope.captionHandle = new BoundingBox(surface.Bounds);
			ActionOptions graphicsProxy = new ActionOptions();
			graphicsProxy.clip = selectionScope;
			this.stateStack.Push(graphicsProxy);
			// Index 0 must stay a DeploymentHelper, because the draw methods cast it to toggle
			// captionHandle; slots 12 to 15 get separate DeploymentHelper instances of their own.
			this.blenders = new ConfigManager[16];
			this.blenders[0] = new DeploymentHelper();
			this.blenders[1] = new WindowSerializer();
			this.blenders[2] = new MemoryScope();
			this.blenders[3] = new PcitureFactory();
			this.blenders[4] = new ProcessContext();
			this.blenders[5] = new NetworkResolver();
			this.blenders[6] = new ProjectTree();
			this.blenders[7] = new PageType();
			this.blenders[8] = new ActivityAttribute();
			this.blenders[9] = new ActivatorEditor();
			this.blenders[10] = new AssistantStream();
			this.blenders[11] = new SolutionEventArgs();
			this.blenders[12] = new DeploymentHelper();
			this.blenders[13] = new DeploymentHelper();
			this.blenders[14] = new DeploymentHelper();
			this.blenders[15] = new DeploymentHelper();
		}

		internal object State
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		internal PdfMatrix BaseMatrix
		{
			get
			{
				return this.baseTransform;
			}
		}

		internal PdfRenderingSurface Surface
		{
			get
			{
				return this.surface;
			}
		}

		/// <summary>
		/// Returns the top state's clip mask; the draw methods treat a null here as no mask clip.
		/// </summary>
		internal IMaskRenderingSurface GetMask()
		{
			return this.stateStack.Peek().clip.lastColor;
		}

		/// <summary>
		/// Starts from a copy of baseTransform and multiplies in the given matrix, so SetBaseMatrix
		/// must come first for a new base to take effect; baseTransform itself is not altered.
		/// </summary>
		internal void SetMatrix(PdfMatrix matrix)
		{
			this.transform = new PdfMatrix(this.baseTransform);
			this.transform.Multiply(matrix);
		}

		internal void SetBaseMatrix(PdfMatrix matrix)
		{
			this.baseTransform = new PdfMatrix(matrix);
		}

		internal void SetPatternMatrix(PdfMatrix matrix)
		{
			this.patternTransform = new PdfMatrix(matrix);
		}

		/// <summary>
		/// Reports the top state's clip box (captionHandle) as an origin plus a size.
		/// </summary>
		internal void GetClipBounds(ref int x, ref int y, 
		                              ref int width, 
		                              ref int height)
		{
			ActionOptions graphicsProxy = this.stateStack.Peek();
			x = graphicsProxy.clip.captionHandle.X1;
			y = graphicsProxy.clip.captionHandle.Y1;
			width = graphicsProxy.clip.captionHandle.Width;
			height = graphicsProxy.clip.captionHandle.Height;
		}

		internal void Clear(byte red, byte green, byte blue, 
		                             byte alpha)
		{
			this.surface.Clear(red, green, blue, alpha);
		}

		/// <summary>
		/// The blend mode is copied by value and the clip through a new SelectionScope built from
		/// the current one; the name is set only afterwards.
		/// </summary>
		internal void SaveState(string name)
		{
			ActionOptions graphicsProxy = new ActionOptions(this.stateStack.Peek());
			graphicsProxy.name = name;
			this.stateStack.Push(graphicsProxy);
		}

		internal void SetBlendMode(PdfBlendMode blendMode)
		{
			this.stateStack.Peek().blendMode = blendMode;
		}

		internal PdfBlendMode GetBlendMode()
		{
			return this.stateStack.Peek().blendMode;
		}

		/// <summary>
		/// Never pops the bottom state. A null name pops one state; otherwise states are popped
		/// until the one with that name has been removed or only one remains. For [base, A, B, C],
		/// RestoreState("A") pops C, B and A, leaving [base]; an unknown name also pops down to
		/// [base].
		/// </summary>
		internal void RestoreState(string name)
		{
			if (this.stateStack.Count > 1)
			{
				if (name != null)
				{
					ActionOptions graphicsProxy = this.stateStack.Pop();
					while (graphicsProxy.name != name)
					{
						if (this.stateStack.Count <= 1)
						{
							break;
						}
						graphicsProxy = this.stateStack.Pop();
					}
				}
				else
				{
					ActionOptions graphicsProxy = this.stateStack.Pop();
				}
			}
		}

		internal void StrokePath(GraphicPath path, StrokeContext stroke, 
		                               bool renderFlag, 
		                               byte[] color)
		{
			// Rewound so only this path's geometry is rasterized.
			this.pathStorage.Rewind();
			// Clamped to at least 1, so a transform whose Expansion is 0.25 still passes 1.0 to
			// BuilderStream.
			double expansion = this.transform.Expansion;
			if (expansion < 1.0)
			{
				expansion = 1.0;
			}
			BuilderStream bitmapDataProxy = new BuilderStream(expansion);
			// Added untransformed; the transform is applied later in InsertMemory together with
			// the stroke settings.
			bitmapDataProxy.AddPath(path.Start, new PdfMatrix(), false);
			ActionOptions graphicsProxy = this.stateStack.Peek();
			QueueScope graphicsPathProxy = new QueueScope(this.pathStorage);
			// The raster area is limited to the top state's clip box.
			graphicsPathProxy.AttachContext(graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.X2, graphicsProxy.clip.captionHandle.Y2);
			graphicsPathProxy.InsertMemory(bitmapDataProxy, stroke, this.transform, 1.0, false, false);
			DeploymentHelper rasterizerProxy = this.blenders[0] as DeploymentHelper;
			// The shared blender at index 0 gets captionHandle true only when color[3] is 255; it
			// is set back to false after drawing because the same instance serves every call.
			rasterizerProxy.captionHandle = color[3] == 255;
			PaneSite clipperProxy = this.surface.RemoveFunction(color);
			clipperProxy.pixelBlender = this.blenders[(int)graphicsProxy.blendMode];
			// A state clip mask is copied into clipMask over the clip box and passed through
			// renderOptions; otherwise the slot is cleared, so a mask from an earlier draw is not
			// applied.
			if (graphicsProxy.clip.lastColor != null)
			{
				this.clipMask.CloneAssistant(graphicsProxy.clip.lastColor, graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.Width, graphicsProxy.clip.captionHandle.Height);
				this.renderOptions.lineDisposed = this.clipMask;
			}
			else
			{
				this.renderOptions.lineDisposed = null;
			}
			SymbolDesigner symbolDesignerProxy = new SymbolDesigner();
			symbolDesignerProxy.BuildDrive(graphicsPathProxy, this.renderOptions, clipperProxy, false);
			rasterizerProxy.captionHandle = false;
		}

		internal void FillPath(GraphicPath path, PdfFillMode fillMode, 
		                            bool renderFlag, 
		                            byte[] color)
		{
			this.pathStorage.Rewind();
			BuilderStream bitmapDataProxy = new BuilderStream(1.0);
			// Unlike StrokePath, the transform is applied here at AddPath with the flag set, and
			// the fill mode goes to QuoteOutline.
			bitmapDataProxy.AddPath(path.Start, this.transform, true);
			ActionOptions graphicsProxy = this.stateStack.Peek();
			QueueScope graphicsPathProxy = new QueueScope(this.pathStorage);
			graphicsPathProxy.AttachContext(graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.X2, graphicsProxy.clip.captionHandle.Y2);
			graphicsPathProxy.OpenDirectory(bitmapDataProxy, 0);
			graphicsPathProxy.QuoteOutline(fillMode);
			DeploymentHelper rasterizerProxy = this.blenders[0] as DeploymentHelper;
			rasterizerProxy.captionHandle = color[3] == 255;
			PaneSite clipperProxy = this.surface.RemoveFunction(color);
			// renderFlag applies to this call only: it is written into the shared renderOptions
			// and cleared again after drawing.
			this.renderOptions.childWindow = renderFlag;
			clipperProxy.pixelBlender = this.blenders[(int)graphicsProxy.blendMode];
			if (graphicsProxy.clip.lastColor != null)
			{
				this.clipMask.CloneAssistant(graphicsProxy.clip.lastColor, graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.Width, graphicsProxy.clip.captionHandle.Height);
				this.renderOptions.lineDisposed = this.clipMask;
			}
			else
			{
				this.renderOptions.lineDisposed = null;
			}
			SymbolDesigner symbolDesignerProxy = new SymbolDesigner();
			symbolDesignerProxy.BuildDrive(graphicsPathProxy, this.renderOptions, clipperProxy, false);
			this.renderOptions.childWindow = false;
			rasterizerProxy.captionHandle = false;
		}

		internal void ClipPath(GraphicPath path, StrokeContext stroke, 
		                               PdfFillMode fillMode, bool combine)
		{
			this.pathStorage.Rewind();
			BuilderStream bitmapDataProxy = new BuilderStream(1.0);
			// A stroked clip keeps the path untransformed and applies the transform in
			// InsertMemory, as StrokePath does; a filled clip transforms now, as FillPath does.
			if (stroke != null)
			{
				bitmapDataProxy.AddPath(path.Start, new PdfMatrix(), false);
			}
			else
			{
				bitmapDataProxy.AddPath(path.Start, this.transform, true);
			}
			ActionOptions graphicsProxy = this.stateStack.Peek();
			QueueScope graphicsPathProxy = new QueueScope(this.pathStorage);
			// When the clip flag is set and combine is requested, the raster area opens to ±999999
			// instead of the clip box, the result box is not limited to the clip box, and the
			// existing mask is not applied below.
			if (graphicsProxy.clip.childWindow && combine)
			{
				graphicsPathProxy.AttachContext(-999999.0, -999999.0, 999999.0, 999999.0);
			}
			else
			{
				graphicsPathProxy.AttachContext(graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.X2, graphicsProxy.clip.captionHandle.Y2);
			}
			if (stroke != null)
			{
				// Line scale comes from |M11|, falling back to |M12| when M11 is near zero; M11 =
				// 0 and M12 = -2 give 2.
				double expansion = Math.Abs(this.transform.M11);
				if (expansion < 0.0001)
				{
					expansion = Math.Abs(this.transform.M12);
				}
				graphicsPathProxy.InsertMemory(bitmapDataProxy, stroke, this.transform, expansion, false, false);
			}
			else
			{
				graphicsPathProxy.OpenDirectory(bitmapDataProxy, 0);
				graphicsPathProxy.QuoteOutline(fillMode);
			}
			IMaskRenderingSurface backLayerRenderingSurface = null;
			BoundingBox boundingBox = graphicsPathProxy.previousLock.AttachXmlFile ? new BoundingBox(graphicsPathProxy.previousLock.line, graphicsPathProxy.previousLock.childWindow, graphicsPathProxy.previousLock.lineDisposed + 1, graphicsPathProxy.previousLock.syncObjectMap + 1) : new BoundingBox();
			if (!(graphicsProxy.clip.childWindow && combine))
			{
				// Here only the right and bottom edges are limited to the current clip box.
				if (boundingBox.X2 > graphicsProxy.clip.captionHandle.X2)
				{
					boundingBox.X2 = graphicsProxy.clip.captionHandle.X2;
				}
				if (boundingBox.Y2 > graphicsProxy.clip.captionHandle.Y2)
				{
					boundingBox.Y2 = graphicsProxy.clip.captionHandle.Y2;
				}
			}
			// A mask surface is opened and rendered only for a non-empty box; otherwise
			// DisconnectDeployment below receives a null surface.
			if (boundingBox.X2 > boundingBox.X1 && boundingBox.Y2 > boundingBox.Y1)
			{
				backLayerRenderingSurface = this.surface.OpenDirectory(boundingBox.X1, boundingBox.Y1, boundingBox.Width, boundingBox.Height);
				PaneSite clipperProxy = backLayerRenderingSurface.GetMaskRenderer() as PaneSite;
				if (graphicsProxy.clip.lastColor != null && !(graphicsProxy.clip.childWindow && combine))
				{
					this.clipMask.CloneAssistant(graphicsProxy.clip.lastColor, graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.Width, graphicsProxy.clip.captionHandle.Height);
					this.renderOptions.lineDisposed = this.clipMask;
				}
				else
				{
					this.renderOptions.lineDisposed = null;
				}
				SymbolDesigner symbolDesignerProxy = new SymbolDesigner();
				symbolDesignerProxy.BuildDrive(graphicsPathProxy, this.renderOptions, clipperProxy, false);
			}
			// Always reached, even for an empty box, handing the new mask, box and combine flag to
			// the top state's clip.
			graphicsProxy.clip.DisconnectDeployment(backLayerRenderingSurface, boundingBox, combine);
		}

		internal void ClipRectangle(int x, int y, 
		                               int width, 
		                               int height)
		{
			ActionOptions graphicsProxy = this.stateStack.Peek();
			// Converts the size to corner form before intersecting with the clip box; x 10, y 20,
			// width 30, height 40 becomes (10, 20) to (40, 60).
			BoundingBox boundingBox = new BoundingBox(x, y, x + width, y + height);
			boundingBox = BoundingBox.Intersect(boundingBox, graphicsProxy.clip.captionHandle);
			IMaskRenderingSurface backLayerRenderingSurface = null;
			// A mask surface is made only when the clip holds a filterSet, from which the region
			// for the new box is extracted.
			if (graphicsProxy.clip.filterSet != null)
			{
				backLayerRenderingSurface = graphicsProxy.clip.filterSet.Extract(boundingBox);
			}
			graphicsProxy.clip.DisconnectDeployment(backLayerRenderingSurface, boundingBox, false);
		}

		internal void SetSoftMask(IMaskRenderingSurface mask)
		{
			// Changes only the top state's clip.
			this.stateStack.Peek().clip.CloneAssistant(mask);
		}

		internal void DrawImageSource(BitmapManager image, BitmapManager mask, 
		                               bool renderFlag)
		{
			// The transform combined with a 1/width, 1/height scale is inverted and given to the
			// image as UncheckStore, so device positions can be traced back to image pixels; a 200
			// by 100 image uses scales of 0.005 and 0.01.
			PdfMatrix pdfMatrix = new PdfMatrix(this.transform);
			pdfMatrix.Multiply(PdfMatrix.ScaledMatrix(1.0 / image.SortControl.Width, 1.0 / image.SortControl.Height));
			pdfMatrix.Invert();
			image.UncheckStore = new BookmarkSet(pdfMatrix);
			// The mask gets its own inverse matrix because its pixel size may differ from the
			// image's.
			if (mask != null)
			{
				PdfMatrix maskMatrix = new PdfMatrix(this.transform);
				maskMatrix.Multiply(PdfMatrix.ScaledMatrix(1.0 / mask.SortControl.Width, 1.0 / mask.SortControl.Height));
				maskMatrix.Invert();
				mask.UncheckStore = new BookmarkSet(maskMatrix);
				mask.OpenDirectory();
			}
			this.pathStorage.Rewind();
			// The covered area is the unit square (0,0) to (1,1) mapped through the transform, the
			// same square the image matrix above scales to the image size.
			GraphicPath graphicsPathProxy = new GraphicPath();
			graphicsPathProxy.DisableEmulator(0.0, 0.0);
			graphicsPathProxy.TestContext(1.0, 0.0);
			graphicsPathProxy.TestContext(1.0, 1.0);
			graphicsPathProxy.TestContext(0.0, 1.0);
			graphicsPathProxy.IncreaseControl();
			BuilderStream bitmapDataProxy = new BuilderStream(1.0);
			bitmapDataProxy.AddPath(graphicsPathProxy.Start, this.transform, false);
			ActionOptions graphicsProxy = this.stateStack.Peek();
			QueueScope rasterPath = new QueueScope(this.pathStorage);
			rasterPath.AttachContext(graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.X2, graphicsProxy.clip.captionHandle.Y2);
			rasterPath.OpenDirectory(bitmapDataProxy, 0);
			// No color is passed; ListStore takes its pixels from the image.
			PaneSite clipperProxy = this.surface.RemoveFunction(null);
			clipperProxy.pixelBlender = this.blenders[(int)graphicsProxy.blendMode];
			if (graphicsProxy.clip.lastColor != null)
			{
				this.clipMask.CloneAssistant(graphicsProxy.clip.lastColor, graphicsProxy.clip.captionHandle.X1, graphicsProxy.clip.captionHandle.Y1, graphicsProxy.clip.captionHandle.Width, graphicsProxy.clip.captionHandle.Height);
				this.renderOptions.lineDisposed = this.clipMask;
			}
			else
			{
				this.renderOptions.lineDisposed = null;
			}
			SymbolDesigner symbolDesignerProxy = new SymbolDesigner();
			this.renderOptions.childWindow = renderFlag;
			symbolDesignerProxy.ListStore(rasterPath, this.renderOptions, clipperProxy, image);
			this.renderOptions.childWindow = false;
		}

		/// <summary>
		/// Measures the device lengths of the transformed unit square's bottom and right edges,
		/// rounded; a transform scaling by 300 and 150 gives 300 by 150.
		/// </summary>
		private void GetImageDeviceSize(out int width, out int height)
		{
			PdfPoint origin = this.transform.TransformPoint(0.0, 0.0);
			PdfPoint right = this.transform.TransformPoint(1.0, 0.0);
			PdfPoint corner = this.transform.TransformPoint(1.0, 1.0);
			width = (int)(Math.Sqrt((right.X - origin.X) * (right.X - origin.X) + (right.Y - origin.Y) * (right.Y - origin.Y)) + 0.5);
			height = (int)(Math.Sqrt((corner.X - right.X) * (corner.X - right.X) + (corner.Y - right.Y) * (corner.Y - right.Y)) + 0.5);
		}

		internal void DrawImage(PdfVisualImage image, double opacity, bool renderFlag)
		{
			this.GetImageDeviceSize(out int targetWidth, out int targetHeight);
			BitmapManager bitmapHelpersProxy;
			// VectorOptions is used when the image is drawn no larger than its pixel size in both
			// directions, or when it asks for interpolation; upscaled images without interpolation
			// use NetworkLoader. Opacity becomes a byte, so 0.25 gives 64.
			if (targetWidth <= image.Width && targetHeight <= image.Height || image.Interpolate)
			{
				bitmapHelpersProxy = new VectorOptions(image, null, (byte)(opacity * 255.0 + 0.5));
			}
			else
			{
				bitmapHelpersProxy = new NetworkLoader(image, null, (byte)(opacity * 255.0 + 0.5));
			}
			this.DrawImageSource(bitmapHelpersProxy, null, renderFlag);
		}

		internal void DrawMaskedImage(PdfVisualImage image, double opacity, bool renderFlag)
		{
			this.GetImageDeviceSize(out int targetWidth, out int targetHeight);
			BitmapManager bitmapHelpersProxy = null;
			// Only 1-bit and 8-bit masks get a helper; any other depth, or a missing mask, leaves
			// it null, and GroupToken and DrawImageSource then receive null as the mask.
			if (image.Mask != null)
			{
				switch (image.Mask.BitsPerComponent)
				{
				case 1:
				{
					byte[] maskDecode = new byte[8] { 0, 0, 0, 255, 255, 255, 255, 255 };
					// Same size test as DrawImage, measured against the mask's own dimensions.
					if (targetWidth <= image.Mask.Width && targetHeight <= image.Mask.Height || image.Mask.Interpolate)
					{
						MethodContext maskContext = new MethodContext();
						maskContext.IncreaseControl(new ActionQueue(), true);
						bitmapHelpersProxy = new DriveSerializer(image.Mask, null, maskContext, maskDecode, (byte)(opacity * 255.0 + 0.5));
					}
					else
					{
						bitmapHelpersProxy = new PartitionEditor(image.Mask, null, maskDecode, (byte)(opacity * 255.0 + 0.5));
					}
					break;
				}
				case 8:
					if (targetWidth <= image.Mask.Width && targetHeight <= image.Mask.Height || image.Mask.Interpolate)
					{
						MethodContext maskContext = new MethodContext();
						maskContext.IncreaseControl(new ActionQueue(), true);
						bitmapHelpersProxy = new WindowTable(image.Mask, null, maskContext, (byte)(opacity * 255.0 + 0.5));
					}
					else
					{
						bitmapHelpersProxy = new ConditionInfo(image.Mask, null, (byte)(opacity * 255.0 + 0.5));
					}
					break;
				}
			}
			// The mask helper goes both to GroupToken and to DrawImageSource, which sets up the
			// mask's own matrix.
			BitmapManager imageBitmap = new GroupToken(image, null, (byte)(opacity * 255.0 + 0.5), bitmapHelpersProxy);
			this.DrawImageSource(imageBitmap, bitmapHelpersProxy, renderFlag);
		}

		internal void Draw8BitPaletteImage(PdfVisualImage image, double opacity, bool renderFlag)
		{
			this.GetImageDeviceSize(out int targetWidth, out int targetHeight);
			BitmapManager bitmapHelpersProxy;
			// Same rule as DrawImage: WindowTable with a MethodContext when the image is not
			// upscaled or is interpolated, and ConditionInfo otherwise.
			if (targetWidth <= image.Width && targetHeight <= image.Height || image.Interpolate)
			{
				MethodContext imageContext = new MethodContext();
				imageContext.IncreaseControl(new ActionQueue(), true);
				bitmapHelpersProxy = new WindowTable(image, null, imageContext, (byte)(opacity * 255.0 + 0.5));
			}
			else
			{
				bitmapHelpersProxy = new ConditionInfo(image, null, (byte)(opacity * 255.0 + 0.5));
			}
			this.DrawImageSource(bitmapHelpersProxy, null, renderFlag);
		}

		internal void DrawPaletteImage(PdfVisualImage image, byte[] decode, double opacity, bool renderFlag)
		{
			this.GetImageDeviceSize(out int targetWidth, out int targetHeight);
			BitmapManager bitmapHelpersProxy;
			// Like Draw8BitPaletteImage, but with the DriveSerializer and PartitionEditor pair,
			// both given the caller's decode array.
			if (targetWidth <= image.Width && targetHeight <= image.Height || image.Interpolate)
			{
				MethodContext imageContext = new MethodContext();
				imageContext.IncreaseControl(new ActionQueue(), true);
				bitmapHelpersProxy = new DriveSerializer(image, null, imageContext, decode, (byte)(opacity * 255.0 + 0.5));
			}
			else
			{
				bitmapHelpersProxy = new PartitionEditor(image, null, decode, (byte)(opacity * 255.0 + 0.5));
			}
			this.DrawImageSource(bitmapHelpersProxy, null, renderFlag);
		}

		internal void DrawSurface(PdfRenderingSurface source, int x, int y)
		{
			// Copies the whole source from its bounds origin, childWindow by lineDisposed in size,
			// with no mask.
			this.DrawSurface(source, source.Bounds.X1, source.Bounds.Y1, source.childWindow, source.lineDisposed, x, y, null, 0);
		}

		internal void DrawSurface(PdfRenderingSurface source, int sourceX, 
		                               int sourceY, int width, 
		                               int height, int targetX, int targetY, 
		                               IMaskRenderingSurface mask, int maskFlags)
		{
			// Only the top state's blend mode is applied here; masking comes from the mask
			// argument.
			PaneSite clipperProxy = this.surface.RemoveFunction(null);
			ActionOptions graphicsProxy = this.stateStack.Peek();
			clipperProxy.pixelBlender = this.blenders[(int)graphicsProxy.blendMode];
			clipperProxy.ClearQueue(source, sourceX, sourceY, width, height, targetX, targetY, mask, maskFlags);
		}

		internal void DrawPattern(GraphicPattern pattern, double opacity)
		{
			ActionOptions graphicsProxy = this.stateStack.Peek();
			// Nothing is drawn when the clip box is empty.
			if (graphicsProxy.clip.captionHandle.Width == 0 || graphicsProxy.clip.captionHandle.Height == 0)
			{
				return;
			}
			BoundingBox boundingBox = graphicsProxy.clip.captionHandle;
			PdfRenderingSurface tile = pattern.Tile;
			PdfMatrix pdfMatrix = new PdfMatrix(this.patternTransform);
			pdfMatrix.Multiply(pattern.Matrix);
			bool isAligned;
			// Tiles are placed by whole-pixel steps only when the tile box starts at the origin,
			// matches XStep and YStep exactly, and the matrix passes IsScaled or Is90Rotated.
			if (pattern.Bbox[0] == 0.0 && pattern.Bbox[1] == 0.0 && pattern.Bbox[2] == pattern.XStep && pattern.Bbox[3] == pattern.YStep)
			{
				isAligned = pdfMatrix.IsScaled() ? true : pdfMatrix.Is90Rotated();
			}
			else
			{
				isAligned = false;
			}
			// tileRect is the tile box in device space; its size, truncated and raised to at least
			// 1, is the pixel step for aligned placement.
			double[] tileRect = pdfMatrix.TransformRectangle(pattern.Bbox[0], pattern.Bbox[1], pattern.Bbox[2], pattern.Bbox[3]);
			double stepX = tileRect[2] - tileRect[0];
			double stepY = tileRect[3] - tileRect[1];
			int stepWidth = (int)stepX;
			int stepHeight = (int)stepY;
			if (stepWidth == 0)
			{
				stepWidth = 1;
			}
			if (stepHeight == 0)
			{
				stepHeight = 1;
			}
			PdfMatrix inverseMatrix = new PdfMatrix(pdfMatrix);
			inverseMatrix.Invert();
			// The clip box is mapped back into pattern space to find which tile columns and rows
			// can reach it; with clipRect x from 0 to 100, Bbox [0,0,10,10] and XStep 10, columns
			// run from -1 to 10.
			double[] clipRect = inverseMatrix.TransformRectangle(boundingBox.X1, boundingBox.Y1, boundingBox.X2, boundingBox.Y2);
			int firstColumn = (int)Math.Floor((clipRect[0] - pattern.Bbox[2]) / pattern.XStep);
			int lastColumn = (int)Math.Ceiling((clipRect[2] - pattern.Bbox[0]) / pattern.XStep);
			int firstRow = (int)Math.Floor((clipRect[1] - pattern.Bbox[3]) / pattern.YStep);
			int lastRow = (int)Math.Ceiling((clipRect[3] - pattern.Bbox[1]) / pattern.YStep);
			if (isAligned)
			{
				int originX = (int)(pdfMatrix.TX + 0.5);
				int originY = (int)(pdfMatrix.TY + 0.5);
				// Integer division truncates toward zero, so positions left of the origin need a
				// decrement: X1 = -5, origin 0 and step 10 give 0, then -1. These checks only ever
				// widen the range.
				int startColumn = (boundingBox.X1 - originX) / stepWidth;
				if (boundingBox.X1 < originX)
				{
					startColumn--;
				}
				if (startColumn < firstColumn)
				{
					firstColumn = startColumn;
				}
				int endColumn = (boundingBox.X2 - originX) / stepWidth;
				if (boundingBox.X2 <= originX)
				{
					endColumn--;
				}
				if (endColumn > lastColumn)
				{
					lastColumn = endColumn;
				}
				int startRow = (boundingBox.Y1 - originY) / stepHeight;
				if (boundingBox.Y1 < originY)
				{
					startRow--;
				}
				if (startRow < firstRow)
				{
					firstRow = startRow;
				}
				int endRow = (boundingBox.Y2 - originY) / stepHeight;
				if (boundingBox.Y2 <= originY)
				{
					endRow--;
				}
				if (endRow > lastRow)
				{
					lastRow = endRow;
				}
			}
			double offsetX = tileRect[0] - pdfMatrix.TX;
			double offsetY = tileRect[1] - pdfMatrix.TY;
			// Tiles are drawn into a surface the size of the clip box, in coordinates relative to
			// its top-left corner, and copied to the target once at the end.
			PdfRenderingSurface tileSurface = this.surface.CreateCompatibleSurface(0, 0, boundingBox.Width, boundingBox.Height);
			ViewInvoker tileInvoker = new ViewInvoker(tileSurface);
			// A non-zero ArgbFill is cleared into the pattern tile itself before it is copied.
			if (pattern.ArgbFill != 0)
			{
				tile.ClearQueue(pattern.ArgbFill);
			}
			int tileX = (int)(pdfMatrix.TX + (double)firstColumn * stepX - (double)boundingBox.X1 + 0.5);
			// If the first tile would start inside the box, one more column is taken on the left
			// so the box's left edge is covered; rows get the same treatment below.
			if (tileX > 0)
			{
				firstColumn--;
			}
			int tileY = (int)(pdfMatrix.TY + (double)firstRow * stepY - (double)boundingBox.Y1 + 0.5);
			if (tileY > 0)
			{
				firstRow--;
			}
			// Mask for the final copy: the top state's clip mask, replaced below when opacity is
			// under 1.
			IMaskRenderingSurface backLayerRenderingSurface = graphicsProxy.clip.lastColor;
			int sourceX;
			int sourceY;
			int targetX;
			int targetY;
			int width;
			int height;
			if (isAligned)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					// Tile origin in tile-surface coordinates, rounded; tiles lying wholly outside
					// the box are skipped.
					tileX = (int)(pdfMatrix.TX + (double)column * stepX - (double)boundingBox.X1 + 0.5);
					if (tileX + pattern.Tile.Bounds.Width < 0 || tileX >= boundingBox.Width)
					{
						continue;
					}
					// A tile hanging over the left edge is cut: tileX = -3 with width 10 gives
					// sourceX 3, targetX 0 and width 7; the right edge is then trimmed to the box
					// width.
					if (tileX < 0)
					{
						sourceX = -tileX;
						targetX = 0;
						width = pattern.Tile.Bounds.Width + tileX;
					}
					else
					{
						sourceX = 0;
						targetX = tileX;
						width = pattern.Tile.Bounds.Width;
					}
					if (targetX + width > boundingBox.Width)
					{
						width = boundingBox.Width - targetX;
					}
					for (int row = firstRow; row <= lastRow; row++)
					{
						tileY = (int)(pdfMatrix.TY + (double)row * stepY - (double)boundingBox.Y1 + 0.5);
						if (tileY + pattern.Tile.Bounds.Height < 0 || tileY >= boundingBox.Height)
						{
							continue;
						}
						if (tileY < 0)
						{
							sourceY = -tileY;
							targetY = 0;
							height = pattern.Tile.Bounds.Height - sourceY;
						}
						else
						{
							sourceY = 0;
							targetY = tileY;
							height = pattern.Tile.Bounds.Height;
						}
						if (targetY + height > boundingBox.Height)
						{
							height = boundingBox.Height - targetY;
						}
						tileInvoker.DrawSurface(tile, sourceX, sourceY, width, height, targetX, targetY, null, 0);
					}
				}
			}
			else
			{
				double pointX;
				double pointY;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					for (int row = firstRow; row <= lastRow; row++)
					{
						// In the unaligned case each cell origin goes through the full matrix, and
						// the tile box offset from the matrix translation is added before
						// rounding.
						pointX = (double)column * pattern.XStep;
						pointY = (double)row * pattern.YStep;
						pdfMatrix.TransformPoint(ref pointX, ref pointY);
						tileX = (int)(pointX + offsetX + 0.5) - boundingBox.X1;
						// The tile size here comes from the tile's childWindow and lineDisposed,
						// and the same edge cutting as in the aligned loop follows.
						if (tileX + pattern.Tile.childWindow >= 0 && tileX < boundingBox.Width)
						{
							tileY = (int)(pointY + offsetY + 0.5) - boundingBox.Y1;
							if (tileY + pattern.Tile.lineDisposed >= 0 && tileY < boundingBox.Height)
							{
								if (tileX < 0)
								{
									sourceX = -tileX;
									targetX = 0;
									width = pattern.Tile.childWindow + tileX;
								}
								else
								{
									sourceX = 0;
									targetX = tileX;
									width = pattern.Tile.childWindow;
								}
								if (targetX + width > boundingBox.Width)
								{
									width = boundingBox.Width - targetX;
								}
								if (tileY < 0)
								{
									sourceY = -tileY;
									targetY = 0;
									height = pattern.Tile.lineDisposed - sourceY;
								}
								else
								{
									sourceY = 0;
									targetY = tileY;
									height = pattern.Tile.lineDisposed;
								}
								if (targetY + height > boundingBox.Height)
								{
									height = boundingBox.Height - targetY;
								}
								tileInvoker.DrawSurface(tile, sourceX, sourceY, width, height, targetX, targetY, null, 0);
							}
						}
					}
				}
			}
			if (opacity < 1.0)
			{
				// A separate mask covering the clip is made and scaled by opacity before the
				// single final copy, so the clip of the state stays as it is; e.g. 0.5 gives 128.
				backLayerRenderingSurface = this.surface.OpenDirectory(boundingBox.X1, boundingBox.Y1, boundingBox.Width, boundingBox.Height);
				this.pathStorage.Rewind();
				GraphicPath maskPath = new GraphicPath();
				maskPath.DisableEmulator(boundingBox.X1, boundingBox.Y1);
				maskPath.TestContext(boundingBox.X2, boundingBox.Y1);
				maskPath.TestContext(boundingBox.X2, boundingBox.Y2);
				maskPath.TestContext(boundingBox.X1, boundingBox.Y2);
				maskPath.IncreaseControl();
				BuilderStream maskData = new BuilderStream(1.0);
				maskData.AddPath(maskPath.Start, new PdfMatrix(), false);
				QueueScope maskRaster = new QueueScope(this.pathStorage);
				maskRaster.AttachContext(boundingBox.X1, boundingBox.Y1, boundingBox.X2, boundingBox.Y2);
				maskRaster.OpenDirectory(maskData, 0);
				if (graphicsProxy.clip.lastColor != null)
				{
					this.clipMask.CloneAssistant(graphicsProxy.clip.lastColor, boundingBox.X1, boundingBox.Y1, boundingBox.Width, boundingBox.Height);
					this.renderOptions.lineDisposed = this.clipMask;
				}
				else
				{
					this.renderOptions.lineDisposed = null;
				}
				SymbolDesigner maskDesigner = new SymbolDesigner();
				maskDesigner.BuildDrive(maskRaster, this.renderOptions, backLayerRenderingSurface.GetMaskRenderer() as PaneSite, false);
				backLayerRenderingSurface.Adjust((byte)(255.0 * opacity + 0.5));
			}
			// One copy of the whole tile surface onto the clip box, masked by
			// backLayerRenderingSurface.
			this.DrawSurface(tileSurface, 0, 0, tileSurface.childWindow, tileSurface.lineDisposed, boundingBox.X1, boundingBox.Y1, backLayerRenderingSurface, 0);
		}
	}
}
