/*
 * Rasterizes paths, images and tiling patterns onto a PdfRenderingSurface, keeping a stack of
 * SymbolQueue states that carry the clip and blend mode. Each drawing call rewinds the shared
 * edgeBuffer and flattens a path with DeviceHelper. It then rasterizes the result with
 * BitmapConverter inside the top clip's rectangle, picks the pixel blender by blend-mode index,
 * and attaches the clip mask through maskContext and paintContext before PluginOptions runs the
 * fill. currentMatrix is rebuilt from baseMatrix each time SetMatrix runs, so SetBaseMatrix takes
 * effect only at the next SetMatrix. The stack's bottom entry, made in the constructor, is never
 * popped.
 */
using PluginOptions = Mivoza.Pdf.Render.NetStandard.PluginOptions;
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ToolbarLoader
	{
		private object state;
		/// <summary>
		/// Transform used for paths and images; it is set only by SetMatrix as baseMatrix
		/// multiplied by the given matrix.
		/// </summary>
		private PdfMatrix currentMatrix;
		private PdfMatrix baseMatrix;
		/// <summary>
		/// Read only by DrawPattern, where it is multiplied by each pattern's own matrix.
		/// </summary>
		private PdfMatrix patternMatrix;
		private Stack<SymbolQueue> stateStack;
		/// <summary>
		/// Pixel blenders indexed by (int)PdfBlendMode, so blend-mode values used here must lie in
		/// 0..15.
		/// </summary>
		private ConfigSerializer[] blendModes;
		private PageDesigner paintContext;
		private ContextDesigner maskContext;
		/// <summary>
		/// One cell buffer shared by every rasterizer this class creates; each operation rewinds it
		/// before use.
		/// </summary>
		private DeviceStack edgeBuffer;
		private PdfRenderingSurface surface;
		internal ToolbarLoader(PdfRenderingSurface surface) {
			this.surface = surface;
			currentMatrix = new PdfMatrix();
			baseMatrix = new PdfMatrix();
			patternMatrix = new PdfMatrix();
			paintContext = new PageDesigner();
			edgeBuffer = new DeviceStack();
			maskContext = new ContextDesigner();
			stateStack = new Stack<SymbolQueue>();
			// The bottom state clips to the whole surface; RestoreState never pops it.
			ConditionSite clip = new ConditionSite();
			clip.previousValues = new BoundingBox(surface.Bounds);
			clip.addressPosition = new BoundingBox(surface.Bounds);
			SymbolQueue initialState = new SymbolQueue();
			initialState.clip = clip;
			stateStack.Push(initialState);
			blendModes = new ConfigSerializer[16];
			blendModes[0] = new ConnectionInfo();
			blendModes[1] = new FileLayout();
			blendModes[2] = new ActivityLoader();
			blendModes[3] = new MemoryInvoker();
			blendModes[4] = new SymbolSet();
			blendModes[5] = new PaneInfo();
			blendModes[6] = new CommandSettings();
			blendModes[7] = new GroupTable();
			blendModes[8] = new ActionCollection();
			blendModes[9] = new MenuToken();
			blendModes[10] = new ServerStack();
			blendModes[11] = new ViewTree();
			// Indexes 12 to 15 get the same blender type as index 0.
			blendModes[12] = new ConnectionInfo();
			blendModes[13] = new ConnectionInfo();
			blendModes[14] = new ConnectionInfo();
			blendModes[15] = new ConnectionInfo();
		}
		internal object State {
			get {
				return state;
			}
			set {
				state = value;
			}
		}
		internal PdfMatrix BaseMatrix {
			get {
				return baseMatrix;
			}
		}
		internal PdfRenderingSurface Surface {
			get {
				return surface;
			}
		}
		internal IMaskRenderingSurface GetMask() {
			return stateStack.Peek().clip.activeWrapper;
		}
		/// <summary>
		/// Replaces rather than accumulates: calling this twice keeps only the second matrix, each
		/// time prefixed by baseMatrix.
		/// </summary>
		internal void SetMatrix(PdfMatrix matrix) {
			currentMatrix = new PdfMatrix(baseMatrix);
			currentMatrix.Multiply(matrix);
		}
		internal void SetBaseMatrix(PdfMatrix matrix) {
			baseMatrix = new PdfMatrix(matrix);
		}
		internal void SetPatternMatrix(PdfMatrix matrix) {
			patternMatrix = new PdfMatrix(matrix);
		}
		/// <summary>
		/// Reports the top state's clip rectangle, not the surface bounds, although the two are
		/// equal until a clip is pushed.
		/// </summary>
		internal void GetClipBounds(ref int x, ref int y, ref int width, ref int height) {
			SymbolQueue top = stateStack.Peek();
			x = top.clip.addressPosition.X1;
			y = top.clip.addressPosition.Y1;
			width = top.clip.addressPosition.Width;
			height = top.clip.addressPosition.Height;
		}
		internal void Clear(byte red, byte green, byte blue, byte alpha) {
			surface.Clear(red, green, blue, alpha);
		}
		internal void SaveState(string name) {
			// The new state copies the clip and blend mode of the top, tagged with the name so
			// RestoreState can pop back to it.
			SymbolQueue newState = new SymbolQueue(stateStack.Peek());
			newState.name = name;
			stateStack.Push(newState);
		}
		internal void SetBlendMode(PdfBlendMode blendMode) {
			stateStack.Peek().blendMode = blendMode;
		}
		internal PdfBlendMode GetBlendMode() {
			return stateStack.Peek().blendMode;
		}
		/// <summary>
		/// With a name, states are popped until the popped one carries that name; with [base, A, B,
		/// C] and "B", C and B are popped, leaving [base, A]. An unknown name empties everything
		/// above the bottom entry. A null name pops exactly one, and a stack of one is left alone.
		/// </summary>
		internal void RestoreState(string name) {
			if (stateStack.Count > 1) {
				if (name != null) {
					SymbolQueue popped = stateStack.Pop();
					while (popped.name != name) {
						if (stateStack.Count <= 1) {
							return;
						}
						popped = stateStack.Pop();
					}
				} else {
					stateStack.Pop();
				}
			}
		}
		internal void StrokePath(GraphicPath path, StrokeContext stroke, bool antialias, byte[] color) {
			edgeBuffer.Rewind();
			// The flattener gets the matrix's Expansion, raised to at least 1.
			double expansion = currentMatrix.Expansion;
			if (expansion < 1) {
				expansion = 1;
			}
			DeviceHelper flattener = new DeviceHelper(expansion);
			// The path is flattened untransformed (identity matrix); currentMatrix is applied by
			// SortContext, with the stroke parameters, instead.
			flattener.ShowAddin(path.Start, new PdfMatrix(), false);
			SymbolQueue top = stateStack.Peek();
			BitmapConverter rasterizer = new BitmapConverter(edgeBuffer);
			rasterizer.ResolveOptions(top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.X2, top.clip.addressPosition.Y2);
			rasterizer.SortContext(flattener, stroke, currentMatrix, 1, false, antialias);
			// color is in R,G,B,A order and is packed as 0xAARRGGBB; {255,0,0,128} gives
			// 0x80FF0000, which is a negative int when alpha exceeds 127, with the same bit
			// pattern.
			int argb = (color [3] << 24) + (color[0] << 16) + (color[1] << 8) + color[2];
			EmulatorEventArgs renderer = surface.GetScanlineRenderer(argb);
			renderer.pixelBlender = blendModes[(int)top.blendMode];
			// paintContext is shared between calls, so windowCache is reset to null when the top
			// clip has no mask; otherwise a mask from an earlier call would still apply.
			if (top.clip.activeWrapper != null) {
				maskContext.DeployDatabase(top.clip.activeWrapper, top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.Width, top.clip.addressPosition.Height);
				paintContext.windowCache = maskContext;
			} else {
				paintContext.windowCache = null;
			}
			PluginOptions filler = new PluginOptions();
			filler.SortCommand(rasterizer, paintContext, renderer, false);
		}
		internal void FillPath(GraphicPath path, PdfFillMode fillMode, bool antialias, byte[] color) {
			edgeBuffer.Rewind();
			DeviceHelper flattener = new DeviceHelper(1);
			// Filling flattens through currentMatrix directly, unlike StrokePath.
			flattener.ShowAddin(path.Start, currentMatrix, true);
			SymbolQueue top = stateStack.Peek();
			BitmapConverter rasterizer = new BitmapConverter(edgeBuffer);
			rasterizer.ResolveOptions(top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.X2, top.clip.addressPosition.Y2);
			rasterizer.ConnectPackage(flattener, 0);
			rasterizer.SortAspect(fillMode);
			int argb = (color [3] << 24) + (color[0] << 16) + (color[1] << 8) + color[2];
			EmulatorEventArgs renderer = surface.GetScanlineRenderer(argb);
			// Antialiasing for fills travels on the shared paintContext and is set back to false
			// afterwards. StrokePath passes its flag to SortContext instead.
			paintContext.optionsList = antialias;
			renderer.pixelBlender = blendModes[(int)top.blendMode];
			if (top.clip.activeWrapper != null) {
				maskContext.DeployDatabase(top.clip.activeWrapper, top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.Width, top.clip.addressPosition.Height);
				paintContext.windowCache = maskContext;
			} else {
				paintContext.windowCache = null;
			}
			PluginOptions filler = new PluginOptions();
			filler.SortCommand(rasterizer, paintContext, renderer, false);
			paintContext.optionsList = false;
		}
		/// <summary>
		/// A non-null stroke clips to the stroke's outline; otherwise the path's interior clips
		/// under fillMode. The result is merged into the top clip by SortGroup, with combine passed
		/// through.
		/// </summary>
		internal void ClipPath(GraphicPath path, StrokeContext stroke, PdfFillMode fillMode, bool combine) {
			edgeBuffer.Rewind();
			DeviceHelper flattener = new DeviceHelper(1);
			if (stroke != null) {
				flattener.ShowAddin(path.Start, new PdfMatrix(), false);
			} else {
				flattener.ShowAddin(path.Start, currentMatrix, true);
			}
			SymbolQueue top = stateStack.Peek();
			BitmapConverter rasterizer = new BitmapConverter(edgeBuffer);
			// When the clip's outputCache flag and combine are both set, the rasterizer is bounded
			// only by ±999999. The new box is then neither cut to the old clip nor filtered by the
			// old mask, so the merge is left to SortGroup. The & on two bools gives the same
			// result as &&.
			if (top.clip.outputCache & combine) {
				rasterizer.ResolveOptions(-999999, -999999, 999999, 999999);
			} else {
				rasterizer.ResolveOptions(top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.X2, top.clip.addressPosition.Y2);
			}
			if (stroke != null) {
				// Stroke scale comes from M11, or from M12 when M11 is near zero; a 90° rotation
				// scaled by 2 has M11 = 0 and M12 = 2, so the scale is 2.
				double scale = System.Math.Abs(currentMatrix.M11);
				if (scale < 0.0001) {
					scale = System.Math.Abs(currentMatrix.M12);
				}
				rasterizer.SortContext(flattener, stroke, currentMatrix, scale, false, false);
			} else {
				rasterizer.ConnectPackage(flattener, 0);
				rasterizer.SortAspect(fillMode);
			}
			IMaskRenderingSurface mask = null;
			// The box spans the rasterized cells, with the maximum made exclusive by +1; cells
			// 10..19 give X1 = 10, X2 = 20. No cells gives an empty box.
			BoundingBox clipBox = rasterizer.rootLine.HasCells ? new BoundingBox(rasterizer.rootLine.minX, rasterizer.rootLine.minY, rasterizer.rootLine.maxX + 1, rasterizer.rootLine.maxY + 1) : new BoundingBox();
			if (!(top.clip.outputCache & combine)) {
				if (clipBox.X2 > top.clip.addressPosition.X2) {
					clipBox.X2 = top.clip.addressPosition.X2;
				}
				if (clipBox.Y2 > top.clip.addressPosition.Y2) {
					clipBox.Y2 = top.clip.addressPosition.Y2;
				}
			}
			// A mask surface is created and filled only for a non-empty box; otherwise SortGroup
			// gets a null mask with the degenerate box.
			if (clipBox.X2 > clipBox.X1 && clipBox.Y2 > clipBox.Y1) {
				mask = surface.CreateMaskSurface(clipBox.X1, clipBox.Y1, clipBox.Width, clipBox.Height);
				EmulatorEventArgs maskRenderer = mask.GetMaskRenderer() as EmulatorEventArgs;
				if (top.clip.activeWrapper != null) {
					if (!top.clip.outputCache || !combine) {
						maskContext.DeployDatabase(top.clip.activeWrapper, top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.Width, top.clip.addressPosition.Height);
						paintContext.windowCache = maskContext;
					} else {
						paintContext.windowCache = null;
					}
				} else {
					paintContext.windowCache = null;
				}
				PluginOptions filler = new PluginOptions();
				filler.SortCommand(rasterizer, paintContext, maskRenderer, false);
			}
			top.clip.SortGroup(mask, clipBox, combine);
		}
		/// <summary>
		/// The rectangle is intersected with the current clip. If the clip holds an
		/// activeSyncObject, the part of it under the new box becomes the mask. Otherwise the mask
		/// is null and only the box narrows.
		/// </summary>
		internal void ClipRectangle(int x, int y, int width, int height) {
			SymbolQueue top = stateStack.Peek();
			BoundingBox box = new BoundingBox(x, y, x + width, y + height);
			box = BoundingBox.Intersect(box, top.clip.addressPosition);
			IMaskRenderingSurface mask = null;
			if (top.clip.activeSyncObject != null) {
				mask = top.clip.activeSyncObject.Extract(box);
			}
			top.clip.SortGroup(mask, box, false);
		}
		internal void SetSoftMask(IMaskRenderingSurface mask) {
			stateStack.Peek().clip.DeployDatabase(mask);
		}
		/// <summary>
		/// Draws an image as the unit square transformed by currentMatrix. Its sources sample
		/// pixels through the inverse of currentMatrix combined with a 1/width, 1/height scale,
		/// which maps device points back to image pixel coordinates. For a 200×100 image, the unit
		/// square's corner (1,1) corresponds to pixel (200,100).
		/// </summary>
		internal void DrawImageSource(ConnectionContext image, ConnectionContext mask, bool antialias) {
			PdfMatrix imageMatrix = new PdfMatrix(currentMatrix);
			imageMatrix.Multiply(PdfMatrix.ScaledMatrix(1.0 / image.Image.Width, 1.0 / image.Image.Height));
			imageMatrix.Invert();
			image.Scanner = new AddinOptions(imageMatrix);
			if (mask != null) {
				PdfMatrix maskMatrix = new PdfMatrix(currentMatrix);
				maskMatrix.Multiply(PdfMatrix.ScaledMatrix(1.0 / mask.Image.Width, 1.0 / mask.Image.Height));
				maskMatrix.Invert();
				// The mask gets its own inverse matrix from its own size, so a mask with a
				// different resolution from the image still lines up with it.
				mask.Scanner = new AddinOptions(maskMatrix);
				mask.Prepare();
			}
			edgeBuffer.Rewind();
			GraphicPath unitSquare = new GraphicPath();
			unitSquare.SortAspect(0, 0);
			unitSquare.ResolveOptions(1, 0);
			unitSquare.ResolveOptions(1, 1);
			unitSquare.ResolveOptions(0, 1);
			unitSquare.NavigateWindow();
			DeviceHelper flattener = new DeviceHelper(1);
			flattener.ShowAddin(unitSquare.Start, currentMatrix, false);
			SymbolQueue top = stateStack.Peek();
			BitmapConverter rasterizer = new BitmapConverter(edgeBuffer);
			rasterizer.ResolveOptions(top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.X2, top.clip.addressPosition.Y2);
			rasterizer.ConnectPackage(flattener, 0);
			// Colour 0 is passed because BatchBuildIcon takes its pixels from the image source.
			EmulatorEventArgs renderer = surface.GetScanlineRenderer(0);
			renderer.pixelBlender = blendModes[(int)top.blendMode];
			if (top.clip.activeWrapper != null) {
				maskContext.DeployDatabase(top.clip.activeWrapper, top.clip.addressPosition.X1, top.clip.addressPosition.Y1, top.clip.addressPosition.Width, top.clip.addressPosition.Height);
				paintContext.windowCache = maskContext;
			} else {
				paintContext.windowCache = null;
			}
			PluginOptions filler = new PluginOptions();
			paintContext.optionsList = antialias;
			filler.BatchBuildIcon(rasterizer, paintContext, renderer, image);
			paintContext.optionsList = false;
		}
		/// <summary>
		/// Measures the device lengths of the unit square's bottom edge and right edge, rounded to
		/// the nearest integer. A matrix that scales x by 300 and y by 150 gives 300×150.
		/// </summary>
		private void GetImageDeviceSize(out int width, out int height) {
			PdfPoint origin = currentMatrix.TransformPoint(0, 0);
			PdfPoint right = currentMatrix.TransformPoint(1, 0);
			PdfPoint corner = currentMatrix.TransformPoint(1, 1);
			width = (int)(System.Math.Sqrt((right.X - origin.X) * (right.X - origin.X) + (right.Y - origin.Y) * (right.Y - origin.Y)) + 0.5);
			height = (int)(System.Math.Sqrt((corner.X - right.X) * (corner.X - right.X) + (corner.Y - right.Y) * (corner.Y - right.Y)) + 0.5);
		}
		internal void DrawImage(PdfVisualImage image, double opacity, bool antialias) {
			int width, height;
			GetImageDeviceSize(out width, out height);
			ConnectionContext source;
			// When the device size does not exceed the image in either direction, or Interpolate
			// is set, TreeNodeDesigner is used; otherwise ViewType is used. A 100×100 image drawn
			// at 300×300 without interpolation uses ViewType. Opacity 0.5 becomes byte 128 (127.5
			// + 0.5, truncated).
			if (width <= image.Width && height <= image.Height || image.Interpolate) {
				source = new TreeNodeDesigner(image, null, (byte)(opacity * 255 + 0.5));
			} else {
				source = new ViewType(image, null, (byte)(opacity * 255 + 0.5));
			}
			DrawImageSource(source, null, antialias);
		}
		internal void DrawMaskedImage(PdfVisualImage image, double opacity, bool antialias) {
			int width, height;
			GetImageDeviceSize(out width, out height);
			ConnectionContext source;
			ConnectionContext maskSource = null;
			if (image.Mask != null) {
				// 1-bit masks use the colors table with palette-style sources, and 8-bit masks use
				// the same sources as 8-bit images. Any other depth leaves maskSource null, so the
				// image is drawn unmasked.
				switch (image.Mask.BitsPerComponent) {
				case 1:
					byte[] colors = new byte[]
					{
						0,
						0,
						0,
						255,
						255,
						255,
						255,
						255
					};
					// The same size test is made against the mask's own dimensions, so image and
					// mask can take different branches.
					if (width <= image.Mask.Width && height <= image.Mask.Height || image.Mask.Interpolate) {
						ControlService filter = new ControlService();
						filter.UncheckTreeNode(new AspectToken(), true);
						maskSource = new ToolboxToken(image.Mask, null, filter, colors, (byte)(opacity * 255 + 0.5));
					} else {
						maskSource = new PathScope(image.Mask, null, colors, (byte)(opacity * 255 + 0.5));
					}
					break;
				case 8:
					if (width <= image.Mask.Width && height <= image.Mask.Height || image.Mask.Interpolate) {
						ControlService filter = new ControlService();
						filter.UncheckTreeNode(new AspectToken(), true);
						maskSource = new TemplateConverter(image.Mask, null, filter, (byte)(opacity * 255 + 0.5));
					} else {
						maskSource = new GroupQueue(image.Mask, null, (byte)(opacity * 255 + 0.5));
					}
					break;
				}
			}
			// The mask source goes both into the image source and to DrawImageSource, which gives
			// it its inverse matrix and prepares it.
			source = new XmlFileService(image, null, (byte)(opacity * 255 + 0.5), maskSource);
			DrawImageSource(source, maskSource, antialias);
		}
		internal void Draw8BitPaletteImage(PdfVisualImage image, double opacity, bool antialias) 		{
			int width, height;
			GetImageDeviceSize(out width, out height);
			ConnectionContext source;
			// Same size test as DrawImage; the filtered branch builds a ControlService set up with
			// an AspectToken.
			if (width <= image.Width && height <= image.Height || image.Interpolate) {
				ControlService filter = new ControlService();
				filter.UncheckTreeNode(new AspectToken(), true);
				source = new TemplateConverter(image, null, filter, (byte)(opacity * 255 + 0.5));
			} else {
				source = new GroupQueue(image, null, (byte)(opacity * 255 + 0.5));
			}
			DrawImageSource(source, null, antialias);
		}
		internal void DrawPaletteImage(PdfVisualImage image, byte[] colors, double opacity, bool antialias) {
			int width, height;
			GetImageDeviceSize(out width, out height);
			ConnectionContext source;
			if (width <= image.Width && height <= image.Height || image.Interpolate) {
				ControlService filter = new ControlService();
				filter.UncheckTreeNode(new AspectToken(), true);
				source = new ToolboxToken(image, null, filter, colors, (byte)(opacity * 255 + 0.5));
			} else {
				source = new PathScope(image, null, colors, (byte)(opacity * 255 + 0.5));
			}
			DrawImageSource(source, null, antialias);
		}
		/// <summary>
		/// Copies the whole source at (x, y) with no mask and options 0.
		/// </summary>
		internal void DrawSurface(PdfRenderingSurface source, int x, int y) {
			DrawSurface(source, source.Bounds.X1, source.Bounds.Y1, source.surfaceWidth, source.surfaceHeight, x, y, null, 0);
		}
		/// <summary>
		/// Only the top state's blend mode is applied here; the caller supplies any mask
		/// explicitly.
		/// </summary>
		internal void DrawSurface(PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int destX, int destY, IMaskRenderingSurface mask, int options) {
			EmulatorEventArgs renderer = surface.GetScanlineRenderer(0);
			SymbolQueue top = stateStack.Peek();
			renderer.pixelBlender = blendModes[(int)top.blendMode];
			renderer.BlendSurface(source, sourceX, sourceY, width, height, destX, destY, mask, options);
		}
		/// <summary>
		/// Tiles the pattern's prerendered tile over the top clip area on a clip-sized off-screen
		/// canvas. It then blends that canvas at the clip's origin through the clip mask. An empty
		/// clip draws nothing.
		/// </summary>
		internal void DrawPattern(GraphicPattern pattern, double opacity) {
			SymbolQueue top = stateStack.Peek();
			if (top.clip.addressPosition.Width == 0 || top.clip.addressPosition.Height == 0) {
				return;
			}
			BoundingBox clip = top.clip.addressPosition;
			PdfRenderingSurface tile = pattern.Tile;
			PdfMatrix matrix = new PdfMatrix(patternMatrix);
			matrix.Multiply(pattern.Matrix);
			bool aligned;
			// Aligned means the bbox is exactly one step cell at the origin and the matrix only
			// scales or rotates by 90°, so tiles fall on an integer device grid.
			if (pattern.Bbox[0] == 0 && pattern.Bbox[1] == 0 && pattern.Bbox[2] == pattern.XStep && pattern.Bbox[3] == pattern.YStep && (matrix.IsScaled() || matrix.Is90Rotated())) {
				aligned = true;
			} else {
				aligned = false;
			}
			double[] tileRect = matrix.TransformRectangle(pattern.Bbox[0], pattern.Bbox[1], pattern.Bbox[2], pattern.Bbox[3]);
			double tileWidth = tileRect[2] - tileRect[0];
			double tileHeight = tileRect[3] - tileRect[1];
			// Steps are truncated to whole pixels and kept at least 1, because they divide below.
			int stepX = (int)tileWidth;
			int stepY = (int)tileHeight;
			if (stepX == 0) {
				stepX = 1;
			}
			if (stepY == 0) {
				stepY = 1;
			}
			PdfMatrix inverse = new PdfMatrix(matrix);
			inverse.Invert();
			// The clip is mapped into pattern space to find every cell whose bbox can touch it.
			// With XStep 10, bbox 0..10 and x from 25 to 47, columns run from floor(15/10) = 1 to
			// ceil(47/10) = 5.
			double[] area = inverse.TransformRectangle(clip.X1, clip.Y1, clip.X2, clip.Y2);
			int firstColumn = (int)System.Math.Floor((area[0] - pattern.Bbox[2]) / pattern.XStep);
			int lastColumn = (int)System.Math.Ceiling((area[2] - pattern.Bbox[0]) / pattern.XStep);
			int firstRow = (int)System.Math.Floor((area[1] - pattern.Bbox[3]) / pattern.YStep);
			int lastRow = (int)System.Math.Ceiling((area[3] - pattern.Bbox[1]) / pattern.YStep);
			if (aligned) {
				int originX = (int)(matrix.TX + 0.5);
				int originY = (int)(matrix.TY + 0.5);
				// Integer division truncates toward zero, so one is subtracted when the clip lies
				// left of the origin to get a floor. With X1 = -5, origin 0 and step 10, -5/10 = 0
				// becomes -1. The device-space range only ever widens the pattern-space one.
				int startColumn = (clip.X1 - originX) / stepX;
				if (clip.X1 < originX) {
					startColumn--;
				}
				if (startColumn < firstColumn) {
					firstColumn = startColumn;
				}
				int endColumn = (clip.X2 - originX) / stepX;
				// The same correction is made for the right edge, where an edge exactly on the
				// origin also counts as left of it.
				if (clip.X2 <= originX) {
					endColumn--;
				}
				if (endColumn > lastColumn) {
					lastColumn = endColumn;
				}
				int startRow = (clip.Y1 - originY) / stepY;
				if (clip.Y1 < originY) {
					startRow--;
				}
				if (startRow < firstRow) {
					firstRow = startRow;
				}
				int endRow = (clip.Y2 - originY) / stepY;
				if (clip.Y2 <= originY) {
					endRow--;
				}
				if (endRow > lastRow) {
					lastRow = endRow;
				}
			}
			// This is the offset from the pattern origin to the tile rectangle's corner, used only
			// in the non-aligned loop.
			double offsetX = tileRect[0] - matrix.TX;
			double offsetY = tileRect[1] - matrix.TY;
			PdfRenderingSurface canvas = surface.CreateCompatibleSurface(0, 0, clip.Width, clip.Height);
			// A separate loader draws onto the canvas, so tiles are blended with Normal mode and
			// ignore this loader's state.
			ToolbarLoader canvasLoader = new ToolbarLoader(canvas);
			if (pattern.ArgbFill != 0) {
				tile.SetColorForOpaquePixels(pattern.ArgbFill);
			}
			// If the first tile's left edge lands inside the canvas, a strip at the left would
			// stay empty, so one more column is started before it. The same is done for rows.
			int tileX = (int)(matrix.TX + firstColumn * tileWidth - clip.X1 + 0.5);
			if (tileX > 0) {
				firstColumn--;
			}
			int tileY = (int)(matrix.TY + firstRow * tileHeight - clip.Y1 + 0.5);
			if (tileY > 0) {
				firstRow--;
			}
			IMaskRenderingSurface mask = top.clip.activeWrapper;
			if (aligned) {
				for (int column = firstColumn; column <= lastColumn; column++) {
					tileX = (int)(matrix.TX + column * tileWidth - clip.X1 + 0.5);
					// Tiles wholly left of or at/after the canvas edges are skipped. Partly
					// visible ones are cropped: tileX = -30 with a 100-wide tile gives sourceX 30,
					// destX 0 and width 70, then width is cut to the canvas.
					if (tileX + pattern.Tile.Bounds.Width >= 0) {
						if (tileX < clip.Width) {
							int sourceX;
							int destX;
							int width;
							if (tileX < 0) {
								sourceX = -tileX;
								destX = 0;
								width = pattern.Tile.Bounds.Width + tileX;
							} else {
								sourceX = 0;
								destX = tileX;
								width = pattern.Tile.Bounds.Width;
							}
							if (destX + width > clip.Width) {
								width = clip.Width - destX;
							}
							for (int row = firstRow; row <= lastRow; row++) {
								tileY = (int)(matrix.TY + row * tileHeight - clip.Y1 + 0.5);
								if (tileY + pattern.Tile.Bounds.Height >= 0) {
									if (tileY < clip.Height) {
										int sourceY;
										int destY;
										int height;
										if (tileY < 0) {
											sourceY = -tileY;
											destY = 0;
											// Same as width above: Height - sourceY equals Height
											// + tileY.
											height = pattern.Tile.Bounds.Height - sourceY;
										} else {
											sourceY = 0;
											destY = tileY;
											height = pattern.Tile.Bounds.Height;
										}
										if (destY + height > clip.Height) {
											height = clip.Height - destY;
										}
										canvasLoader.DrawSurface(tile, sourceX, sourceY, width, height, destX, destY, null, 0);
									}
								}
							}
						}
					}
				}
			} else {
				for (int column = firstColumn; column <= lastColumn; column++) {
					for (int row = firstRow; row <= lastRow; row++) {
						// Each cell's origin (column*XStep, row*YStep) is transformed, shifted to
						// the tile corner, rounded and made relative to the canvas; surfaceWidth
						// and surfaceHeight bound the crop here.
						double pointX = column * pattern.XStep;
						double pointY = row * pattern.YStep;
						matrix.TransformPoint(ref pointX, ref pointY);
						int left = (int)(pointX + offsetX + 0.5) - clip.X1;
						if (left + pattern.Tile.surfaceWidth >= 0 && left < clip.Width) {
							int upper = (int)(pointY + offsetY + 0.5) - clip.Y1;
							if (upper + pattern.Tile.surfaceHeight >= 0) {
								if (upper < clip.Height) {
									int sourceX;
									int destX;
									int width;
									if (left < 0) {
										sourceX = -left;
										destX = 0;
										width = pattern.Tile.surfaceWidth + left;
									} else {
										sourceX = 0;
										destX = left;
										width = pattern.Tile.surfaceWidth;
									}
									if (destX + width > clip.Width) {
										width = clip.Width - destX;
									}
									int sourceY;
									int destY;
									int height;
									if (upper < 0) {
										sourceY = -upper;
										destY = 0;
										height = pattern.Tile.surfaceHeight - sourceY;
									} else {
										sourceY = 0;
										destY = upper;
										height = pattern.Tile.surfaceHeight;
									}
									if (destY + height > clip.Height) {
										height = clip.Height - destY;
									}
									canvasLoader.DrawSurface(tile, sourceX, sourceY, width, height, destX, destY, null, 0);
								}
							}
						}
					}
				}
			}
			// Opacity reaches the final blend only through Adjust on the clip mask, as a byte (0.5
			// gives 128).
			if (mask != null) {
				mask.Adjust((byte)(255 * opacity + 0.5));
			}
			// The canvas is in clip-relative coordinates, so it is placed back at the clip's
			// top-left corner.
			DrawSurface(canvas, 0, 0, canvas.surfaceWidth, canvas.surfaceHeight, clip.X1, clip.Y1, mask, 0);
		}
	}
}
