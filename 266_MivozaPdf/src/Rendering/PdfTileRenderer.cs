/*
 * Replays a linked list of PDF render nodes onto a rendering surface through an IGraphicRenderer.
 * RenderSurface runs BeginRendering, RenderNodes and EndRendering in that order, while RenderTile
 * sets up its own surface over an int array and calls RenderNodes directly. RenderNodes walks the
 * list through Next, scales each node's matrix by DPI over 72, skips commands that the settings
 * turn off and hands the rest to the graphic renderer. Image-like nodes are scaled once and stored
 * in renderingCache, which may be shared, so every read, write and clear locks it. CancelRendering
 * can stop the walk from another thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Render.NETStandard;
using System.ComponentModel;

namespace Mivoza.Pdf.Rendering
{
	/// <summary>
	/// Represents PDF Page tile renderer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]	public class PdfTileRenderer
	{
		private int tileId;
		/// <summary>
		/// Maps each node to its scaled result and that result to its matrix (or, for masked
		/// images, to an object array), so one dictionary serves both lookups.
		/// </summary>
		private Dictionary<object, object> renderingCache;
		/// <summary>
		/// When false, RenderNodes clears the whole cache right after each image lookup, so nothing
		/// is reused from one node to the next.
		/// </summary>
		private bool cacheEnabled;
		/// <summary>
		/// Volatile because CancelRendering may run on another thread while RenderNodes reads
		/// this flag once per node.
		/// </summary>
		private volatile bool renderingCancelled;
		/// <summary>
		/// Holds LLX, LLY, URX, URY of the visible box, in that order, and is replaced on each
		/// render.
		/// </summary>
		private double[] visibleBoxCoordinates;
		/// <summary>
		/// Created on first use by BeginRendering or RenderTile when not set, then reused by every
		/// later render on this instance.
		/// </summary>
		private IGraphicRenderer graphicRenderer;

		/// <summary>
		/// Initializes new instance of PdfTileRenderer class. Default value for enableRenderingCache is false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		public PdfTileRenderer()
		{
			// The dictionary exists even with caching off because RenderNodes always stores into
			// it before clearing it.
			cacheEnabled = false;
			renderingCache = new Dictionary<object, object>();
		}

		/// <summary>
		/// Initializes new instance of PdfTileRenderer class.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]		public PdfTileRenderer (bool enableRenderingCache)
			: this ()
		{
			// Chaining to the parameterless constructor creates the dictionary before the flag is
			// set.
			cacheEnabled = enableRenderingCache;
		}

		/// <summary>
		/// Initializes new instance of PdfTileRenderer class.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]		public PdfTileRenderer (Dictionary<object, object> renderingCache)
		{
			// Does not chain to the parameterless constructor, so cacheEnabled keeps its default
			// false and RenderNodes clears this caller-supplied dictionary after each image.
			this.renderingCache = renderingCache;			
		}

		/// <summary>
		/// A renderer set here before rendering is used instead of the one BeginRendering or
		/// RenderTile would create.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		public IGraphicRenderer GraphicRenderer
		{
			get { return graphicRenderer; }
			set { graphicRenderer = value; }
		}

		/// <summary>
		/// Order matters: BeginRendering clears the surface and initialises the renderer, the node list
		/// is drawn, then the renderer is released.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		public void RenderSurface(PdfRenderingSurface rs, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, PdfStandardRectangle visibleBox, PdfRendererSettings settings, PdfRenderList renderList, int rotation, double userUnit)
		{
			// BatchBuildIcon is the head node that RenderNodes follows through Next.
			BeginRendering(rs, pageImageBounds, pageBox, visibleBox, settings, rotation, userUnit);
			RenderNodes(renderList.BatchBuildIcon, settings);
			EndRendering();
		}

		[EditorBrowsable (EditorBrowsableState.Never)]		public void RenderTile (int tileID, int[] tileSurface, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, int pageRotation, PdfStandardRectangle visibleBox, int x, int y, int width, int height, double scale, PdfRenderList renderList, Dictionary<object, object> threadLocalStorage)
		{
			tileId = tileID;
			visibleBoxCoordinates = new double[] { visibleBox.LLX, visibleBox.LLY, visibleBox.URX, visibleBox.URY };
			new BoundingBox(x, y, x + width, y + height);
			PdfRenderingSurface surface = null;
			// With no renderer, the tile gets an ARGB int surface over tileSurface and a new
			// IconInvoker; that renderer stays set, so a second RenderTile on the same instance
			// takes the else branch and drops the rotation to 0.
			if (graphicRenderer == null) {
				surface = new PdfArgbIntRenderingSurface(tileSurface, x, y, width, height);
				graphicRenderer = new IconInvoker(new Dictionary<object, object>());
			}
			else {
				surface = graphicRenderer.CreatePreferredSurface(tileSurface, x, y, width, height);
				pageRotation = 0;
			}
			// -1 has all 32 bits set, which as ARGB is opaque white (0xFFFFFFFF).
			surface.Clear (-1);
			PdfMatrix matrix = graphicRenderer.GetRenderingMatrix(pageBox.LLX, pageBox.LLY, pageBox.URX, pageBox.URY, pageRotation);
			graphicRenderer.Init(surface, matrix, pageImageBounds, pageBox, renderList.ExtractProcess, scale, scale, true);
			// A DPI of scale times 72 makes RenderNodes's DpiX / 72 yield scale again, e.g.
			// scale 2 gives 144 DPI and factor 2.
			RenderNodes(renderList.BatchBuildIcon, new PdfRendererSettings(scale * 72.0, scale * 72.0));
			graphicRenderer.Release ();
		}

		/// <summary>
		/// Cancels rendering operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		public void CancelRendering()
		{
			// Only sets the flag; RenderNodes stops before its next node, and since nothing here
			// resets it, later renders on this instance draw no nodes.
			renderingCancelled = true;
		}

		internal void BeginRendering(PdfRenderingSurface surface, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, PdfStandardRectangle visibleBox, PdfRendererSettings settings, int rotation, double userUnit)
		{
			visibleBoxCoordinates = new double[] { visibleBox.LLX, visibleBox.LLY, visibleBox.URX, visibleBox.URY };
			surface.Clear (settings.BackgroundColor);
			surface.BlendOntoWhite = !settings.ResolveOptions;
			// Rebases the bounds to the origin while keeping the size, e.g. X1 100, X2 700 becomes
			// X1 0, X2 600; the X2 and Y2 subtractions must run before X1 and Y1 are zeroed.
			pageImageBounds.X2 = pageImageBounds.X2 - pageImageBounds.X1;
			pageImageBounds.Y2 = pageImageBounds.Y2 - pageImageBounds.Y1;
			pageImageBounds.X1 = 0;
			pageImageBounds.Y1 = 0;
			surface.Bounds = pageImageBounds;
			if (graphicRenderer == null) {
				graphicRenderer = new Mivoza.Pdf.Rendering.Core.BasicGraphicRenderer(); // IconInvoker's rasterizer back end (ToolbarLoader) is incomplete in the shipped sources
			}
			PdfMatrix matrix = graphicRenderer.GetRenderingMatrix(pageBox.LLX, pageBox.LLY, pageBox.URX, pageBox.URY, rotation);
			// The renderer scale is user unit times DPI over 72, e.g. user unit 1 at 144 DPI gives
			// 2 on that axis.
			graphicRenderer.Init(surface, matrix, pageImageBounds, pageBox, rotation, userUnit * settings.DpiX / 72.0, userUnit * settings.DpiY / 72.0, settings.SnapRectanglesToGrid);
		}

		internal void EndRendering ()
		{
			graphicRenderer.Release();
		}

		/// <summary>
		/// Walks from node through Next until the list ends or rendering is cancelled. Each node's
		/// matrix is copied and scaled by DpiX/72 on M11, M12 and TX and by DpiY/72 on M21, M22 and
		/// TY, so 144 DPI doubles them.
		/// </summary>
		internal void RenderNodes(PdfRenderNode node, PdfRendererSettings settings)
		{
			PdfMatrix matrix;
			// Declared outside the loop, so they keep values between nodes; each image branch
			// assigns the ones it uses before rendering.
			var imageMatrix = (PdfMatrix)null;
			var maskMatrix = (PdfMatrix)null;
			var scaleX = settings.DpiX / 72.0;
			var scaleY = settings.DpiY / 72.0;
			while (node != null) {
				// Checked once per node, so a node already being drawn finishes before the loop
				// stops.
				if (renderingCancelled) {
					break;
				}
				matrix = new PdfMatrix (node.RenderingMatrix);
				matrix.M11 *= scaleX;
				matrix.M12 *= scaleX;
				matrix.M21 *= scaleY;
				matrix.M22 *= scaleY;
				matrix.TX *= scaleX;
				matrix.TY *= scaleY;
				object image;
				object clipMask;
				object maskedImage;
				object mask;
				object imageMask;

				var command = node.Command;
					switch (command) {
				case PdfRenderCommand.SaveGraphicsState:
					graphicRenderer.SaveGraphicsState(node, matrix);
					break;
				case PdfRenderCommand.RestoreGraphicsState:
					graphicRenderer.RestoreGraphicsState(node, matrix);
					break;
				case PdfRenderCommand.SetBlendMode:
					graphicRenderer.SetBlendMode(node);
					break;
				case PdfRenderCommand.StrokePath:
					// Paths with flag bit 0x1 set follow RenderText; all other paths follow
					// RenderGraphics.
					if ((node.Flags & 0x1) == 0x1) {
						if (!settings.RenderText) {
							// continue skips the advance at the end of the loop, so each skipped
							// node must move to Next itself.
							node = node.Next;
							continue;
						}
					}
					else if (!settings.RenderGraphics) {
						node = node.Next;
						continue;
					}
					graphicRenderer.StrokePath(node, matrix);
					break;
				case PdfRenderCommand.FillPath:
					if ((node.Flags & 0x1) == 0x1) {
						if (!settings.RenderText) {
							node = node.Next;
							continue;
						}
					}
					else if (!settings.RenderGraphics) {
						node = node.Next;
						continue;
					}
					graphicRenderer.FillPath(node, matrix);
					break;
				// Clip, state, blend, group, mask and pattern commands are never filtered by the
				// settings.
				case PdfRenderCommand.ClipPath:
					graphicRenderer.ClipPath(node, matrix);
					break;
				case PdfRenderCommand.ClipStrokePath:
					graphicRenderer.ClipStrokePath(node, matrix);
					break;
				case PdfRenderCommand.EndClip:
					graphicRenderer.ApplyClipPath();
					break;
				case PdfRenderCommand.FillShading:
					if (!settings.RenderGraphics) {
						node = node.Next;
						continue;
					}
					graphicRenderer.FillShading (node, matrix);
					break;
				case PdfRenderCommand.FillImage:
					if (!settings.RenderImages) {
						node = node.Next;
						continue;
					}
					// The scaled image is cached under the node, and its matrix under the image
					// itself.
					image = null;
					var lockedNode = node;
					// nodeLockTaken lets the finally block release the monitor only if Enter
					// actually took it.
					var nodeLockTaken = false;
					try {
						// Locking on the node lets one thread at a time scale it; a thread that
						// waited then finds the cached result. Reads, writes and clears also lock the
						// cache because it may be shared.
						Monitor.Enter(lockedNode, ref nodeLockTaken);
						var cached = false;
						lock (renderingCache) {
							cached = renderingCache.TryGetValue(node, out image);
							if (cached)
								imageMatrix = (PdfMatrix)renderingCache[image];
						}
						if (!cached) {
							imageMatrix = new PdfMatrix(matrix);
							image = GraphicRenderer.ScaleImage(node, matrix, imageMatrix);
							lock (renderingCache) {
								renderingCache[node] = image;
								renderingCache[image] = imageMatrix;
							}
						}
						// Clears the whole dictionary, including entries other users of a shared
						// cache stored; the local image and matrix are still rendered below.
						if (!cacheEnabled)
							lock (renderingCache) renderingCache.Clear();
						// PrepareImage runs while the node lock is held, and RenderImage only
						// after it is released.
						GraphicRenderer.PrepareImage((GraphicImage)image);
					}
					finally {
						if (nodeLockTaken) Monitor.Exit(lockedNode);
					}
					graphicRenderer.RenderImage(node, (GraphicImage)image, matrix, imageMatrix);
					break;
				// Unlike the other image commands, this one ignores RenderImages; it is cached
				// like FillImage but skips PrepareImage.
				case PdfRenderCommand.ClipImageMask:
					clipMask = null;
					lockedNode = node;
					nodeLockTaken = false;
					try {
						Monitor.Enter(lockedNode, ref nodeLockTaken);
						var cached = false;
						lock (renderingCache) {
							cached = renderingCache.TryGetValue(node, out clipMask);
							if (cached)
								imageMatrix = (PdfMatrix)renderingCache[clipMask];
						}
						if (!cached) {
							imageMatrix = new PdfMatrix(matrix);
							clipMask = GraphicRenderer.ScaleClipImageMask(node, matrix, imageMatrix);
							lock (renderingCache) {
								renderingCache[node] = clipMask;
								renderingCache[clipMask] = imageMatrix;
							}
						}
						if (!cacheEnabled)
							lock (renderingCache) renderingCache.Clear();
					}
					finally {
						if (nodeLockTaken) Monitor.Exit(lockedNode);
					}
					graphicRenderer.RenderClipImageMask(node, (GraphicImage)clipMask, matrix, imageMatrix);
					break;
				case PdfRenderCommand.FillImageWithMask:
					if (!settings.RenderImages) {
						node = node.Next;
						continue;
					}
					maskedImage = null;
					mask = null;
					lockedNode = node;
					nodeLockTaken = false;
					try {
						Monitor.Enter(lockedNode, ref nodeLockTaken);
						var cached = false;
						lock (renderingCache) {
							// For masked images the cache maps the image to an object array
							// instead of a single matrix.
							cached = renderingCache.TryGetValue(node, out maskedImage);
							if (cached) {
								object[] cachedItems = (object[])renderingCache[maskedImage];
								imageMatrix = (PdfMatrix)cachedItems[0];
								maskMatrix = (PdfMatrix)cachedItems[1];
								mask = cachedItems[2];
							}
						}
						if (!cached) {
							// DisplayItem holds the image at index 0 and the mask at index 1; each
							// is scaled through a copy of the node with its command and item
							// swapped, so the single-image scaling methods can be reused.
							var displayItems = node.DisplayItem as object[];
							GraphicImage imageItem = displayItems[0] as GraphicImage;
							GraphicImage maskItem = displayItems[1] as GraphicImage;
							imageMatrix = new PdfMatrix(matrix);
							var imageNode = new PdfRenderNode (node) {
								Command = PdfRenderCommand.FillImage,
								DisplayItem = imageItem
							};
							maskedImage = GraphicRenderer.ScaleImage(imageNode, matrix, imageMatrix);
							maskMatrix = new PdfMatrix(matrix);
							var maskNode = new PdfRenderNode (node) {
								Command = PdfRenderCommand.ClipImageMask,
								DisplayItem = maskItem
							};
							mask = GraphicRenderer.ScaleClipImageMask(maskNode, matrix, maskMatrix);
							lock (renderingCache) {
								renderingCache[node] = maskedImage;
								// The order image matrix, mask matrix, mask must match the reads
								// above.
								renderingCache[maskedImage] = new object[] {
									imageMatrix,
									maskMatrix,
									mask
								};
							}
						}
						if (!cacheEnabled)
							lock (renderingCache) renderingCache.Clear();
						GraphicRenderer.PrepareImage((GraphicImage)maskedImage);
					}
					finally {
						if (nodeLockTaken) Monitor.Exit(lockedNode);
					}
					graphicRenderer.RenderImageWithMask(node, (GraphicImage)maskedImage, (GraphicImage)mask, matrix, imageMatrix, maskMatrix);
					break;
				// Uses the same node lock and two-entry cache pattern as FillImage, with
				// ScaleImageMask and no PrepareImage.
				case PdfRenderCommand.FillImageMask:
					if (!settings.RenderImages) {
						node = node.Next;
						continue;
					}
					imageMask = null;
					lockedNode = node;
					nodeLockTaken = false;
					try {
						Monitor.Enter(lockedNode, ref nodeLockTaken);
						var cached = false;
						lock (renderingCache) {
							cached = renderingCache.TryGetValue(node, out imageMask);
							if (cached)
								imageMatrix = (PdfMatrix)renderingCache[imageMask];
						}
						if (!cached) {
							imageMatrix = new PdfMatrix(matrix);
							imageMask = GraphicRenderer.ScaleImageMask(node, matrix, imageMatrix);
							lock (renderingCache) {
								renderingCache[node] = imageMask;
								renderingCache[imageMask] = imageMatrix;
							}
						}
						if (!cacheEnabled)
							lock (renderingCache) renderingCache.Clear();
					}
					finally {
						if (nodeLockTaken) Monitor.Exit(lockedNode);
					}
					graphicRenderer.RenderImageMask(node, (GraphicImage)imageMask, matrix, imageMatrix);
					break;
				case PdfRenderCommand.BeginPatternTile:
					graphicRenderer.BeginPatternTile(node, matrix);
					break;
				case PdfRenderCommand.EndPatternTile:
					// The cache itself is handed to EndPatternTile, so the call runs under the
					// cache lock.
					lock (renderingCache) graphicRenderer.EndPatternTile(node, renderingCache);
					break;
				case PdfRenderCommand.RenderPattern:
					graphicRenderer.RenderPattern(node, matrix, renderingCache);
					break;
				case PdfRenderCommand.BeginSoftMask:
					// Soft-mask, group and Type3 begin commands receive the DPI scale factors
					// rather than the scaled matrix.
					graphicRenderer.BeginSoftMask (node, scaleX, scaleY);
					break;
				case PdfRenderCommand.EndSoftMask:
					graphicRenderer.EndSoftMask (node);
					break;
				case PdfRenderCommand.SetSoftMask:
					graphicRenderer.SetSoftMask (node);
					break;
				case PdfRenderCommand.BeginTransparencyGroup:
					graphicRenderer.BeginTransparencyGroup (node, scaleX, scaleY);
					break;
				case PdfRenderCommand.EndTransparencyGroup:
					graphicRenderer.EndTransparencyGroup (node);
					break;
				case PdfRenderCommand.BeginGroup:
					graphicRenderer.BeginGroup (node, scaleX, scaleY);
					break;
				case PdfRenderCommand.EndGroup:
					// EndGroup receives only the node's soft mask and blend mode.
					graphicRenderer.EndGroup (node.SoftMask, node.BlendMode);
					break;
				case PdfRenderCommand.BeginType3Glyph:
					graphicRenderer.BeginType3Glyph(node, scaleX, scaleY);
					break;
				case PdfRenderCommand.EndType3Glyph:
					graphicRenderer.EndType3Glyph(node);
					break;
				case PdfRenderCommand.RenderType3Text:
					graphicRenderer.RenderType3Text(node, matrix);
					break;
				}
				// Commands without a case fall through to here and are passed over.
				node = node.Next;
			}
		}
	}
}
