/*
 * Draws PDF render nodes onto a raster PdfRenderingSurface, passing the drawing work for paths,
 * clips, shadings, images, patterns, soft masks and transparency groups to a ToolbarLoader. Init
 * must run before any drawing call: it creates the ToolbarLoader for the target surface and builds
 * envMatrix, the base matrix from page space to surface pixels. Pattern tiles, soft masks and
 * transparency groups push the current ToolbarLoader and surface onto two parallel stacks, draw
 * into an offscreen surface under a shifted copy of envMatrix, and the matching End call pops both
 * and takes envMatrix back from the restored ToolbarLoader's BaseMatrix. Finished soft masks are
 * stored in the shared softMaskCache when one was given, and on the GraphicSoftMask itself
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;

using Mivoza.Pdf.Render.NETStandard;

using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard { 
	internal class IconInvoker : IGraphicRenderer {

        /// <summary>
        /// Supplied by the caller and may be null. Per GraphicSoftMask it first holds an object[]
        /// of {surface, device bounds} written by BeginSoftMask, and then the finished
        /// IMaskRenderingSurface written by EndSoftMask. When it is null, the same data is kept on
        /// the GraphicSoftMask's SoftMaskSurface and SoftMaskBounds instead.
        /// </summary>
        private Dictionary<object, object> softMaskCache;
		private int rotation;
		private double scaleX;
		private double scaleY;
		private PdfStandardRectangle pageBox;
		/// <summary>
		/// Current drawing target. Between each Begin/End pair it is an offscreen ToolbarLoader,
		/// and the parent comes back from renderingCache.
		/// </summary>
		private ToolbarLoader renderer;
		private PdfRenderingSurface renderingSurface;
		/// <summary>
		/// Parallel stacks: each Begin pushes onto both and each End pops both. Pattern tiles, soft
		/// masks and transparency groups must therefore nest strictly, or an End restores the wrong
		/// parent.
		/// </summary>
		private Stack<ToolbarLoader> renderingCache;
		private Stack<PdfRenderingSurface> renderingSurfaceCache;
		/// <summary>
		/// Base matrix of the current renderer, from page space to pixels of the current surface.
		/// Offscreen surfaces get a copy with TX/TY reduced by their device origin, so the parent's
		/// matrix object is never shifted.
		/// </summary>
		private PdfMatrix envMatrix;
		/// <summary>
		/// Copy of the envMatrix built in Init. It is the pattern matrix for the page renderer, for
		/// pattern tiles and for transparency groups; soft masks use their own shifted envMatrix
		/// instead.
		/// </summary>
		private PdfMatrix pageTransformMatrix;
		/// <summary>
		/// Scratch RGBA color: ConvertToRgb writes bytes 0 to 2 and the callers put alpha in byte
		/// 3. It is allocated in Init, so StrokePath, FillPath and RenderImageMask need Init to
		/// have run.
		/// </summary>
		private byte[] staticBuffer;
		/// <summary>
		/// When true, FillPath tests whether the filled path is an axis-aligned rectangle in device
		/// space and passes the result to the renderer.
		/// </summary>
		private bool snapRectanglesToGrid;
		private Dictionary<string, string> capabilities;


		/// <summary>
		/// Only sets up the stacks and a one-entry capabilities table. The renderer stays null
		/// until Init.
		/// </summary>
		internal IconInvoker(Dictionary<object, object> softMaskCache) {
            capabilities = new Dictionary<string, string>();
			capabilities["Quadrifoglio"] = "true";

			renderingCache = new Stack<ToolbarLoader>();
			renderingSurfaceCache = new Stack<PdfRenderingSurface>();

			this.softMaskCache = softMaskCache;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Dictionary<string, string> Capabilities {
			get {
				return capabilities;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfMatrix GetRenderingMatrix(double llx, double lly, double urx, double ury, int rotation) {
			double scaleX = 1, scaleY = 1;

			PdfMatrix renderingMatrix = new PdfMatrix();

            switch (rotation) {
                case -270:
                case 90:
                    renderingMatrix.Rotate(90);
                    renderingMatrix.Scale(scaleX, -scaleY);
                    renderingMatrix.Translate(-llx, -lly);
                    break;

                case -180:
                case 180:
                    renderingMatrix.Scale(-scaleX, scaleY);
                    renderingMatrix.Translate(-urx, -lly);
                    break;

                case -90:
                case 270:
                    renderingMatrix.Rotate(-90);
                    renderingMatrix.Scale(scaleX, -scaleY);
                    renderingMatrix.Translate(-urx, -ury);
                    break;

                case 0:
                    renderingMatrix.Translate(-llx, -ury);
                    renderingMatrix.Multiply(PdfMatrix.ScaledMatrix(scaleX, -scaleY), true);
                    break;
            }

			return renderingMatrix;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface CreatePreferredSurface(int x, int y, int width, int height) {
			// Allocates width * height ints. For 100 x 50 that is 5000 entries, and the product
			// overflows int for very large sizes.
			int[] surface = new int[width * height];

			return CreatePreferredSurface(surface, x, y, width, height);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface CreatePreferredSurface(int[] surface, int x, int y, int width, int height) {
			// The new ARGB surface is sized from width and height alone; x, y and the array do not
			// affect it.
			return new PdfArgbIntRenderingSurface(width, height);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Init(PdfRenderingSurface renderingSurface, PdfMatrix renderingMatrix, BoundingBox pageImageBounds, PdfStandardRectangle pageBox, int rotation,
			double sx, double sy, bool snapRectanglesToGrid) {
			this.renderingSurface = renderingSurface;
			this.pageBox = pageBox;

			renderer = new ToolbarLoader(renderingSurface);

			renderer.ClipRectangle(renderingSurface.Bounds.X1, renderingSurface.Bounds.Y1, renderingSurface.Bounds.Width, renderingSurface.Bounds.Height);

			envMatrix = new PdfMatrix(renderingMatrix);
			envMatrix.Multiply(PdfMatrix.ScaledMatrix(sx, sy), true);

			pageTransformMatrix = new PdfMatrix(envMatrix);

			renderer.SetBaseMatrix(envMatrix);
			renderer.SetPatternMatrix(pageTransformMatrix);

			this.snapRectanglesToGrid = snapRectanglesToGrid;

			this.rotation = rotation;

			scaleX = sx;
			scaleY = sy;

			// Only the first four bytes are used by the color conversions below.
			staticBuffer = new byte[65536];
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Release() {
			renderingSurface.PostRender();
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SaveGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix) {
			// The display item is passed only if it is a string; for any other type the renderer
			// receives null.
			renderer.SaveState(node.DisplayItem as string);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RestoreGraphicsState(PdfRenderNode node, PdfMatrix renderingMatrix) {
			renderer.RestoreState(node.DisplayItem as string);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBlendMode(PdfRenderNode node) {
			renderer.SetBlendMode(node.BlendMode);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] ComputePathBounds(GraphicPath path, PdfGraphicsState gs, PdfMatrix renderingMatrix, bool isStroke) {
			return null;
		}


        [EditorBrowsable(EditorBrowsableState.Never)]
        public void StrokePath(PdfRenderNode node, PdfMatrix renderingMatrix) {
			// The color converts into bytes 0 to 2. Alpha is truncated, so an alpha of 0.5 gives
			// 127.
			node.ColorSpace.ConvertToRgb(node.Color, 0, staticBuffer, 0);
			staticBuffer[3] = (byte)(node.Alpha * 255);

			renderer.SetMatrix(node.CTM);
			// Bit 1 of Flags is passed to the stroke call as a boolean. FillPath reads bit 2 for
			// its fill rule.
			renderer.StrokePath(node.DisplayItem as GraphicPath, node.StrokeCtx, (node.Flags & 1) == 1, staticBuffer);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClipStrokePath(PdfRenderNode node, PdfMatrix renderingMatrix) {
			renderer.SetMatrix(node.CTM);
			// Clips to the stroked outline using the stroke context, always with the nonzero rule.
			renderer.ClipPath(node.DisplayItem as GraphicPath, node.StrokeCtx, PdfFillMode.NonZeroWinding, false);
		}
		/// <summary>
		/// Recognises a path made of one move-to (command 1) followed by exactly three line-tos
		/// (command 2). Each of those line-tos must be strictly horizontal or strictly vertical; a
		/// zero-length or diagonal segment rejects the path. It returns the bounds of the first
		/// four points. Example: move (0,0), lines to (100,0), (100,50) and (0,50), then close
		/// gives true with bounds 0,0 to 100,50. The sentinel start values are replaced by the
		/// first point whenever its coordinates lie within plus or minus 999999.
		/// </summary>
		private bool TryGetRectangleBounds(GraphicPath path, out double minX, out double minY, out double maxX, out double maxY) { 
			minX = minY = 999999;
			maxX = maxY = -999999;

            GraphicPathItem currentSubPath = path.Start;

            if (currentSubPath.ItemCommand != 1) {
                return false;
            }

			double sx = currentSubPath.Points[0];
			double sy = currentSubPath.Points[1];

			//first point
			if (sx < minX)
				minX = sx;

			if (sy < minY)
				minY = sy;

			if (sx > maxX)
				maxX = sx;

			if (sy > maxY)
				maxY = sy;

			double x1 = sx;
			double y1 = sy;

			double x2 = 0;
			double y2 = 0;

			int cnt = 0;

            // cnt counts accepted edges. The loop stops after the third one, leaving
            // currentSubPath on the item that has to close the rectangle.
            currentSubPath = currentSubPath.Next;

            while (currentSubPath != null) {
                if (currentSubPath.ItemCommand != 2) {
                    return false;
                }

                x2 = currentSubPath.Points[0];
                y2 = currentSubPath.Points[1];

                if (x2 < minX)
                    minX = x2;

                if (y2 < minY)
                    minY = y2;

                if (x2 > maxX)
                    maxX = x2;

                if (y2 > maxY)
                    maxY = y2;


                if ((x1 == x2 && y1 != y2) || (x1 != x2 && y1 == y2)) {
					x1 = x2;
					y1 = y2;
					cnt++;
				} else {
					return false;
				}

                currentSubPath = currentSubPath.Next;

				if (cnt == 3)
					break;
			} // while

			// A path that ends, or breaks off, before three edges is not a rectangle.
			if (cnt != 3)
				return false;

            if (currentSubPath == null) {
                return false;
            }

            // A close (command 6) counts only if the implied fourth edge, from the last point back
            // to the start, is also horizontal or vertical. Only these endings are accepted after
            // it: nothing, a second close, a lone move-to, or a move-to followed by a close.
            if (currentSubPath.ItemCommand == 6) {
                if ((x1 == sx && y1 != sy) || (x1 != sx && y1 == sy)) {
                    bool end = currentSubPath.Next == null;
                    bool end1 = false;
                    bool end2 = false;
                    bool end3 = false;

                    if (!end) {
                        end1 = currentSubPath.Next.ItemCommand == 6 && currentSubPath.Next.Next == null;
                        end2 = currentSubPath.Next.ItemCommand == 1 && currentSubPath.Next.Next == null;

                        if (currentSubPath.Next.Next != null) {
                            end3 = currentSubPath.Next.ItemCommand == 1 && currentSubPath.Next.Next.ItemCommand == 6 && currentSubPath.Next.Next.Next == null;
                        }
                    }

                    return end | end1 | end2 | end3;
                }
            } else if (currentSubPath.ItemCommand == 2) {
                if (currentSubPath.Points[0] != sx) {
                    return false;
                }

                if (currentSubPath.Points[1] != sy) {
                    return false;
                }

                return (currentSubPath.Next == null || ((currentSubPath.Next.ItemCommand == 6) && currentSubPath.Next.Next == null));
            }
			
			return false;
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FillPath(PdfRenderNode node, PdfMatrix renderingMatrix) {
			// The renderer matrix is set before the fill, so path coordinates are taken in user
			// space through the node's CTM.
			renderer.SetMatrix(node.CTM);

			node.ColorSpace.ConvertToRgb(node.Color, 0, staticBuffer, 0);
			staticBuffer[3] = (byte)(node.Alpha * 255);

			double minX = 0;
			double minY = 0;
			double maxX = 0;
			double maxY = 0;

			bool aa = false;

			if (snapRectanglesToGrid) {
				// The rectangle test works in path coordinates. The three corners are then mapped
				// to device space through envMatrix combined with the CTM, which overrides the
				// renderingMatrix argument only inside this method.
				aa = TryGetRectangleBounds(node.DisplayItem as GraphicPath, out minX, out minY, out maxX, out maxY);
                if (aa) {
                    renderingMatrix = new PdfMatrix(envMatrix);
                    renderingMatrix.Multiply(node.CTM);
                    
                    PdfPoint p1 = renderingMatrix.TransformPoint(new PdfPoint(minX, minY));
                    PdfPoint p2 = renderingMatrix.TransformPoint(new PdfPoint(minX, maxY));
                    PdfPoint p3 = renderingMatrix.TransformPoint(new PdfPoint(maxX, maxY));

                    // Exact equality: the corners must still form horizontal and vertical device
                    // edges, either unrotated or turned by 90 degrees. Any skew or fractional
                    // rotation leaves the flag false.
                    aa = p1.Y == p2.Y && p2.X == p3.X || p1.X == p2.X && p2.Y == p3.Y;
                }
            }

            // Bit 2 of Flags selects the even-odd rule; otherwise nonzero winding is used.
            renderer.FillPath(node.DisplayItem as GraphicPath, (node.Flags & 2) == 2 ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding, aa, staticBuffer);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClipPath(PdfRenderNode node, PdfMatrix renderingMatrix) {
            // Bit 1 of Flags decides whether the rectangle shortcut may be tried, and is also
            // passed as the last argument of the general ClipPath call. Bit 2 chooses the fill
            // rule.
            var evenOdd = ((node.Flags & 1) != 0);

			double minX = 0;
			double minY = 0;
			double maxX = 0;
			double maxY = 0;

			bool aa = false;

            if (!evenOdd) {
				aa = TryGetRectangleBounds(node.DisplayItem as GraphicPath, out minX, out minY, out maxX, out maxY);
			}

            if (aa) { 
				renderingMatrix = new PdfMatrix(envMatrix);
		
				renderingMatrix.Multiply(node.CTM);
                    
				PdfPoint p1 = renderingMatrix.TransformPoint(new PdfPoint(minX, minY));
				PdfPoint p2 = renderingMatrix.TransformPoint(new PdfPoint(minX, maxY));
				PdfPoint p3 = renderingMatrix.TransformPoint(new PdfPoint(maxX, maxY));
				PdfPoint p4 = renderingMatrix.TransformPoint(new PdfPoint(maxX, minY));

                // Tolerant test: the mapped left edge, (minX,minY) to (minX,maxY), must be
                // vertical within 0.00001 or horizontal within 0.0001. If so, the device bounds
                // are taken over all four mapped corners.
                aa = ((Math.Abs(p1.X - p2.X) < 0.00001) ||  (Math.Abs(p1.Y - p2.Y) < 0.0001));
                if (aa) {
					minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
					minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
					maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
					maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));
                }
            }

            if (aa) {
				// Width and height are rounded and never fall below 1. Example: minX 10.4 and maxX
				// 10.6 give width 0.2, which rounds to 0 and becomes 1, with x = (int)10.9 = 10.
				int w = (int)((maxX - minX) + 0.5) == 0 ? 1 : (int)((maxX - minX) + 0.5);
				int h = (int)((maxY - minY) + 0.5) == 0 ? 1 : (int)((maxY - minY) + 0.5);

				// The device rectangle is clipped directly, so no CTM is set on this path. The
				// general path below sets the CTM first.
				renderer.ClipRectangle((int)(minX + 0.5), (int)(minY + 0.5), w, h);
            } else {
				renderer.SetMatrix(node.CTM);
				renderer.ClipPath(node.DisplayItem as GraphicPath, null, ((node.Flags & 2) == 2) ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding, evenOdd);
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
		public void ApplyClipPath() {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillShading(PdfRenderNode node, PdfMatrix renderingMatrix) {
			GraphicShading shading = node.DisplayItem as GraphicShading;

			if (shading.ColorSpace == null) {
				return;
			}

			PdfMatrix matrix = new PdfMatrix(envMatrix);

			matrix.Multiply(shading.CTM);

			int cx = 0, cy = 0, cw = 0, ch = 0;
			// GetClipBounds returns x, y, width and height. An empty clip draws nothing.
			renderer.GetClipBounds(ref cx, ref cy, ref cw, ref ch);

			if (cw == 0 || ch == 0) {
				return;
			}

			BoundingBox shadingBounds = new BoundingBox(cx, cy, (cx + cw), (cy + ch));

			byte[] shadingBackground = null;

			// The background color is converted into three bytes and later fills the shading
			// surface opaquely.
			if (shading.UseBackground) {
				shadingBackground = new byte[3];

				shading.ColorSpace.ConvertToRgb(shading.Background, 0, shadingBackground, 0);
			}

			// A shading BBox is applied only when it has positive width and height. Its device
			// rectangle is intersected with the clip, and an empty intersection draws nothing.
			if ((shading.Bbox[0] < shading.Bbox[2]) && (shading.Bbox[1] < shading.Bbox[3])) {
				var bboxXY = matrix.TransformRectangle(shading.Bbox[0], shading.Bbox[1], shading.Bbox[2], shading.Bbox[3]);

				var shadingViewBBox = new BoundingBox(bboxXY[0], bboxXY[1], bboxXY[2], bboxXY[3]);

				shadingBounds = BoundingBox.Intersect(shadingBounds, shadingViewBBox);

				if (shadingBounds.Width == 0 || shadingBounds.Height == 0) {
					return;
				}
			}

			// The shading is drawn on its own surface whose origin is the top-left of
			// shadingBounds. For example, bounds starting at (120, 40) map to (0, 0) on that
			// surface, and DrawSurface later puts it back at (120, 40).
			PdfMatrix surfaceMatrix = PdfMatrix.TranslatedMatrix(-shadingBounds.X1, -shadingBounds.Y1);
			double[] surfaceBounds = surfaceMatrix.TransformRectangle(shadingBounds.X1, shadingBounds.Y1, shadingBounds.X2, shadingBounds.Y2);

			BoundingBox shadingSurfaceBounds = new BoundingBox(surfaceBounds[0], surfaceBounds[1], surfaceBounds[2], surfaceBounds[3]);



			PdfRenderingSurface shadingSurface = null;
			bool gray = false;

			// Gray targets get a temporary RGBA byte surface: a strip surface for the strip kinds
			// and a plain byte surface for the others. Once drawn, it is turned into a
			// gray-plus-alpha surface so its format matches the target.
			if (renderingSurface is PdfGray8StripRenderingSurface || renderingSurface is MemoryList) {
				gray = true;

				shadingSurface = new PdfRgbaStripRenderingSurface<byte>(0, 0, shadingSurfaceBounds.Width, shadingSurfaceBounds.Height);
			} else if (renderingSurface is PdfGray8RenderingSurface || renderingSurface is ProcessLayout) {
				gray = true;

				shadingSurface = new PdfRgbaByteRenderingSurface(0, 0, shadingSurfaceBounds.Width, shadingSurfaceBounds.Height);
			} else {
				shadingSurface = renderingSurface.CreateCompatibleSurface(0, 0, shadingSurfaceBounds.Width, shadingSurfaceBounds.Height);
			}

			// surfaceMatrix now combines the shift to the surface origin with envMatrix and the
			// shading's CTM. The shading routines draw through it.
			surfaceMatrix.Multiply(matrix);

			if (shadingBackground != null) {
				shadingSurface.Clear(shadingBackground[0], shadingBackground[1], shadingBackground[2], 255);
			}

			// ShadingType is read from the shading dictionary with a default of 0. Types 6 and 7,
			// 0 and any other value draw nothing onto the surface, but the surface, which may hold
			// only the background, is still composited below.
			int sht = (int)shading.CosShading.GetKeyValueAsNumber(PdfNames.ShadingType, 0);

            // Strip surfaces are dispatched by pixel type, int or byte, to the typed overloads.
            // Every other surface takes the general overloads. Alpha is rounded, so 0.5 becomes
            // 128.
            if (shadingSurface is PdfStripRenderingSurface<int> || shadingSurface is PdfStripRenderingSurface<byte>) {
                switch (sht) {
                    case 1:
                        if (shadingSurface is PdfStripRenderingSurface<int>) {
                            OutlineEventArgs.RenderFunctionShading(shading, (shadingSurface as PdfStripRenderingSurface<int>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        } else {
                            OutlineEventArgs.RenderFunctionShading(shading, (shadingSurface as PdfStripRenderingSurface<byte>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        }
                        break;

                    case 2:
                        if (shadingSurface is PdfStripRenderingSurface<int>) {
                            OutlineEventArgs.RenderAxialShading(shading, (shadingSurface as PdfStripRenderingSurface<int>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        } else {
                            OutlineEventArgs.RenderAxialShading(shading, (shadingSurface as PdfStripRenderingSurface<byte>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        }
                        break;

                    case 3:
                        if (shadingSurface is PdfStripRenderingSurface<int>) {
                            OutlineEventArgs.RenderRadialShading(shading, (shadingSurface as PdfStripRenderingSurface<int>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        } else {
                            OutlineEventArgs.RenderRadialShading(shading, (shadingSurface as PdfStripRenderingSurface<byte>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        }
                        break;

                    case 4:
                        if (shadingSurface is PdfStripRenderingSurface<int>) {
                            OutlineEventArgs.RenderFreeFormShading(shading, (shadingSurface as PdfStripRenderingSurface<int>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        } else {
                            OutlineEventArgs.RenderFreeFormShading(shading, (shadingSurface as PdfStripRenderingSurface<byte>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        }
                        break;

                    case 5:
                        if (shadingSurface is PdfStripRenderingSurface<int>) {
                            OutlineEventArgs.RenderLatticeShading(shading, (shadingSurface as PdfStripRenderingSurface<int>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        } else {
                            OutlineEventArgs.RenderLatticeShading(shading, (shadingSurface as PdfStripRenderingSurface<byte>), surfaceMatrix, (int)(node.Alpha * 255 + 0.5));
                        }
                        break;

                    case 6:
                    case 7:
						break;
                }
            } else { 
                switch (sht) {
                    case 1:
                        OutlineEventArgs.RenderFunctionShading(shading, shadingSurface, surfaceMatrix, (int)(node.Alpha * 255 + 0.5)); 
                        break;

                    case 2:
                        OutlineEventArgs.RenderAxialShading(shading, shadingSurface, surfaceMatrix, (int)(node.Alpha * 255 + 0.5)); 
                        break;

                    case 3:
                        OutlineEventArgs.RenderRadialShading(shading, shadingSurface, surfaceMatrix, (int)(node.Alpha * 255 + 0.5)); 
                        break;

                    case 4:
                        OutlineEventArgs.RenderFreeFormShading(shading, shadingSurface, surfaceMatrix, (int)(node.Alpha * 255 + 0.5)); 
                        break;

                    case 5:
                        OutlineEventArgs.RenderLatticeShading(shading, shadingSurface, surfaceMatrix, (int)(node.Alpha * 255 + 0.5)); 
                        break;

                    case 6:
                    case 7:
						break;
                }
            }


            if (gray) {
				if (shadingSurface is PdfRgbaStripRenderingSurface<byte>) {
					shadingSurface = (shadingSurface as PdfRgbaStripRenderingSurface<byte>).ToGrayAlphaSurface();
				} else { 
					shadingSurface = (shadingSurface as PdfRgbaByteRenderingSurface).ToGrayAlphaSurface();
				}
			}


            // The finished surface is composited at the top-left of shadingBounds through the
            // renderer's current mask.
            IMaskRenderingSurface args = renderer.GetMask();
			
			renderer.DrawSurface(shadingSurface, 0, 0, shadingSurface.surfaceWidth, shadingSurface.surfaceHeight, shadingBounds.X1, shadingBounds.Y1, args, 0);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleImage(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
			// Returns the node's image unchanged; RenderImage draws it through the CTM.
			return (node.DisplayItem as GraphicImage);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImage(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
            bool ctmLine = true;

			var imageSurface = img.Image as ImageRenderingSurface;
			var imageStream = imageSurface.PixelProvider.Image.ImageStream as PdfImageStream;

			renderer.SetMatrix(node.CTM);

			// The tests run in a fixed order. A first strip holding 4 bytes per pixel (400 bytes
			// for a 10 x 10 image) selects the masked-image path even when a palette exists. Next,
			// images without a palette are drawn directly, then 8-bit palettes are drawn. 1-, 2-
			// and 4-bit palettes come after that. Any other bit depth draws nothing.
			if (imageStream.Strips[0].Length == (imageSurface.Width * imageSurface.Height * 4)) { 
				renderer.DrawMaskedImage(imageSurface.PixelProvider.Image, node.Alpha, ctmLine);
				return;
			}

			if (imageSurface.PixelProvider.Image.Palette == null) {
				renderer.DrawImage(imageSurface.PixelProvider.Image, node.Alpha, ctmLine);
                return;
            }

			if (imageSurface.PixelProvider.Image.BitsPerComponent == 8) {
				renderer.Draw8BitPaletteImage(imageSurface.PixelProvider.Image, node.Alpha, ctmLine);
                return;
            }


            int bpc = imageSurface.PixelProvider.Image.BitsPerComponent;
            if (bpc == 1 || bpc == 2 || bpc == 4) {
 				renderer.DrawPaletteImage(imageSurface.PixelProvider.Image, imageSurface.PixelProvider.Image.Palette, node.Alpha, false);
			}
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleClipImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
			return (node.DisplayItem as GraphicImage);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderClipImageMask(PdfRenderNode node, GraphicImage imgMask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImageWithMask(PdfRenderNode node, GraphicImage image, GraphicImage mask, PdfMatrix renderingMatrix, PdfMatrix imageMatrix, PdfMatrix maskMatrix) {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicImage ScaleImageMask(PdfRenderNode node, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
			return (node.DisplayItem as GraphicImage);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderImageMask(PdfRenderNode node, GraphicImage img, PdfMatrix renderingMatrix, PdfMatrix imageMatrix) {
			node.ColorSpace.ConvertToRgb(node.Color, 0, staticBuffer, 0);

			// A two-entry RGBA palette: entry 0 is white with alpha 0, so those samples stay
			// transparent, and entry 1 is the node color, fully opaque. The node's alpha is passed
			// separately to DrawPaletteImage.
			byte[] palleete = new byte[8];
			palleete[0] = 255;
			palleete[1] = 255; 
			palleete[2] = 255; 
			palleete[3] = 0; 
			palleete[4] = staticBuffer[0];
			palleete[5] = staticBuffer[1];
			palleete[6] = staticBuffer[2]; 
			palleete[7] = 255;

			renderer.SetMatrix(node.CTM);

			ImageRenderingSurface imageSurface = img.Image as ImageRenderingSurface;
			renderer.DrawPaletteImage(imageSurface.PixelProvider.Image, palleete, node.Alpha, false);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UncheckTreeNode(PdfRenderNode node, PdfMatrix renderingMatrix) {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginPatternTile(PdfRenderNode node, PdfMatrix renderingMatrix) {
			// Saves the current renderer and surface; EndPatternTile must pop them.
			renderingCache.Push(renderer);
			renderingSurfaceCache.Push(renderingSurface);

			GraphicPattern pattern = node.DisplayItem as GraphicPattern;

			bool bboxClipped = false;

			double[] bbox = pattern.Bbox;
			// The pattern BBox is mapped to page space through the pattern matrix. If it reaches
			// beyond the upper-right of the page box, the page-clipped BBox is used instead, here
			// and for the tile size below.
			bbox = pattern.Matrix.TransformRectangle(bbox[0], bbox[1], bbox[2], bbox[3]);

			if (bbox[2] > pageBox.URX || bbox[3] > pageBox.URY) { 
				bbox = pattern.GetBboxClippedByPage(pageBox);
				bbox = pattern.Matrix.TransformRectangle(bbox[0], bbox[1], bbox[2], bbox[3]);
				bboxClipped = true;
			}

			bbox = envMatrix.TransformRectangle(bbox[0], bbox[1], bbox[2], bbox[3]);

			PdfMatrix tileMatrix = new PdfMatrix(envMatrix);
			
			tileMatrix.Multiply(pattern.Matrix);

			
			double[] patternBBox = pattern.Bbox;

			if (bboxClipped) {
				patternBBox = pattern.GetBboxClippedByPage(pageBox);
			}

			// The tile's device rectangle is moved to the origin. Example: (120,40,220,90) becomes
			// (0,0,100,50), giving a 100 x 50 tile.
			double[] utileMatrix = tileMatrix.TransformRectangle(patternBBox[0], patternBBox[1], patternBBox[2], patternBBox[3]);

			utileMatrix[2] -= utileMatrix[0];
			utileMatrix[0] = 0;
			utileMatrix[3] -= utileMatrix[1];
			utileMatrix[1] = 0;

			// tMatrix maps the device BBox onto that tile rectangle and is combined with
			// envMatrix. It becomes both the tile renderer's base matrix and the new envMatrix, so
			// drawing until EndPatternTile lands in tile pixels.
			PdfMatrix tMatrix = GetBoxMappingMatrix(bbox, utileMatrix);
			tMatrix.Multiply(envMatrix);

			int w = (int)(utileMatrix[2] - utileMatrix[0] + 0.5); 
			int h = (int)(utileMatrix[3] - utileMatrix[1] + 0.5);

			renderingSurface = renderingSurface.CreateCompatibleSurface(0, 0, w, h);
			renderer = new ToolbarLoader(renderingSurface);

			renderer.ClipRectangle(0, 0, w, h);
			renderer.SetPatternMatrix(pageTransformMatrix);
			
			renderer.SetBaseMatrix(tMatrix);
			// The tile starts fully transparent.
			renderer.Clear(255, 255, 255, 0);

			envMatrix = tMatrix;
		}


		/// <summary>
		/// Builds a scale-and-translate matrix, with no rotation or skew, that sends source corner
		/// (x1,y1) to target corner (x1,y1) and (x2,y2) to (x2,y2). A source span under 0.001 keeps
		/// a scale of 1. Example: source (120,40,220,90) and target (0,0,100,50) give M11 =
		/// (0-100)/(120-220) = 1, TX = 0 - 120 = -120, M22 = 1 and TY = -40.
		/// </summary>
		private PdfMatrix GetBoxMappingMatrix(double[] source, double[] target) {
			int x1 = 0;
			int y1 = 1;
			int x2 = 2;
			int y2 = 3;

			PdfMatrix matrix = new PdfMatrix();

			double deltaX = source[x1] - source[x2];

			matrix.M11 = ((Math.Abs(deltaX) < 0.001f) ? 1 : ((target[x1] - target[x2]) / deltaX));
        
			double deltaY = source[y1] - source[y2];

			matrix.M22 = ((Math.Abs(deltaY) < 0.001f) ? 1 : ((target[y1] - target[y2]) / deltaY));

			matrix.TX = target[x1] - (source[x1] * matrix.M11);
			matrix.TY = target[y1] - (source[y1] * matrix.M22);

			matrix.M12 = 0;
			matrix.M21 = 0;

			return matrix;
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndPatternTile(PdfRenderNode node, Dictionary<object, object> renderingCache) {
			GraphicPattern pattern = node.DisplayItem as GraphicPattern;
			// The finished tile is recorded on the pattern and also in the caller's dictionary
			// under the pattern as key.
			pattern.Tile = renderingSurface;

			renderingCache[pattern] = renderingSurface;

			renderingSurface = renderingSurfaceCache.Pop();
			renderer = this.renderingCache.Pop();

			// envMatrix comes back from the restored renderer, whose BaseMatrix is the matrix it
			// was given before the tile began.
			envMatrix = renderer.BaseMatrix;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderPattern(PdfRenderNode node, PdfMatrix renderingMatrix, Dictionary<object, object> renderingCache) {
			// The display item is an object array whose second element is the pattern. A pattern
			// with no tile, meaning EndPatternTile has not run for it, is skipped.
			object[] resource = node.DisplayItem as object[];

			GraphicPattern pattern = resource[1] as GraphicPattern;

			if (pattern == null) {
				return;
			}

			if (pattern.Tile == null) {
				return;
			}

			renderer.DrawPattern(pattern, node.Alpha);
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginSoftMask(PdfRenderNode node, double sx, double sy) {
			// Saves the parent renderer and surface; EndSoftMask pops them.
			renderingSurfaceCache.Push(renderingSurface);
			renderingCache.Push(renderer);

			object[] m = node.DisplayItem as object[];

			GraphicSoftMask softMask = m[0] as GraphicSoftMask;

			double[] bbox = m[1] as double[];

			// The BBox is normalised to min/max order. Its four corners are then mapped through
			// the CTM and envMatrix, and the device bounds are the box around them, so rotated
			// masks get an axis-aligned area.
			double bbox0 = Math.Min(bbox[0], bbox[2]);
			double bbox2 = Math.Max(bbox[0], bbox[2]);
			double bbox1 = Math.Min(bbox[1], bbox[3]);
			double bbox3 = Math.Max(bbox[1], bbox[3]);

			PdfPoint p1 = new PdfPoint(bbox0, bbox1);
			PdfPoint p2 = new PdfPoint(bbox2, bbox1);
			PdfPoint p3 = new PdfPoint(bbox0, bbox3);
			PdfPoint p4 = new PdfPoint(bbox2, bbox3);

			p1 = node.CTM.TransformPoint(p1);
			p2 = node.CTM.TransformPoint(p2);
			p3 = node.CTM.TransformPoint(p3);
			p4 = node.CTM.TransformPoint(p4);

			p1 = envMatrix.TransformPoint(p1);
			p2 = envMatrix.TransformPoint(p2);
			p3 = envMatrix.TransformPoint(p3);
			p4 = envMatrix.TransformPoint(p4);

            double minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            double minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            double maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            double maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));

			BoundingBox maskBounds = new BoundingBox(minX, minY, maxX, maxY);
			BoundingBox clipRect = new BoundingBox(); 

			// As in FillShading, the clip comes back as x, y, width and height, and is converted
			// to edges below.
			renderer.GetClipBounds(ref clipRect.X1, ref clipRect.Y1, ref clipRect.X2, ref clipRect.Y2);

			// GetClipBounds returns x, y, width and height, so X2 and Y2 become right and bottom
			// edges here. For example, x = 10 and width = 50 gives X2 = 60.
			clipRect.X2 = clipRect.X1 + clipRect.X2;
			clipRect.Y2 = clipRect.Y1 + clipRect.Y2;

			maskBounds = BoundingBox.Intersect(maskBounds, clipRect);

			// A copy, so shifting TX/TY below leaves the parent renderer's base matrix untouched.
			envMatrix = new PdfMatrix(envMatrix);

			// With an empty area, a zero-size surface takes the drawing and nothing is recorded
			// for this mask.
			if (maskBounds.Width <= 0 || maskBounds.Height <= 0) {
				renderingSurface = renderingSurface.CreateCompatibleSurface(0, 0, 0, 0);
				renderer = new ToolbarLoader(renderingSurface);
			} else { 
				PdfRenderingSurface maskSurface = renderingSurface.CreateArgbSurface(0, 0, maskBounds.Width, maskBounds.Height);
				renderingSurface = maskSurface;
				renderer = new ToolbarLoader(renderingSurface);

				// Shifting by the mask's device origin puts device point (X1, Y1) at pixel (0, 0)
				// of the mask surface.
				envMatrix.TX -= maskBounds.X1;
				envMatrix.TY -= maskBounds.Y1;

				renderer.SetBaseMatrix(envMatrix);
				renderer.SetPatternMatrix(envMatrix);
				renderer.ClipRectangle(0, 0, maskBounds.Width, maskBounds.Height);
			
				softMask.SoftMaskSurface = maskSurface;
				softMask.SoftMaskBounds = maskBounds;

				if (softMaskCache != null) {
					// Stored as an object[] pair {surface, bounds}; EndSoftMask reads it and
					// replaces it with the finished mask.
					softMaskCache[softMask] = new object[] { maskSurface, maskBounds };
				}
			}
			
			// Luminosity masks start opaque in the backdrop color, converted through the group's
			// color space, or through gray when the group has none.
			if (softMask.Luminosity) { 
				PdfColorSpace cs = (softMask.Mask.TransparencyGroup as PdfTransparencyGroup).ColorSpace;

				if (cs == null) {
					cs = new PdfGrayColorSpace();
				}

				byte[] backgroundColor = new byte[3];

				cs.ConvertToRgb(softMask.BackdropColor, 0, backgroundColor, 0);

				renderer.Clear(backgroundColor[0], backgroundColor[1], backgroundColor[2], (byte)255);
			}
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndSoftMask(PdfRenderNode node) {
			GraphicSoftMask softMask = node.DisplayItem as GraphicSoftMask;

			// Pops the parent renderer and surface pushed by BeginSoftMask.
			ToolbarLoader maskRenderingSurfaceCache = renderingCache.Pop();
			PdfRenderingSurface maskParentSurface = renderingSurfaceCache.Pop();

			PdfRenderingSurface maskSurface = null;
			BoundingBox maskBounds = null;

			if (softMaskCache != null) {
				if (softMaskCache.ContainsKey(softMask)) {
					object[] pair = softMaskCache[softMask] as object[];
					
					maskSurface = pair[0] as PdfRenderingSurface;
					maskBounds = pair[1] as BoundingBox;
				}
			} else {
				maskSurface = softMask.SoftMaskSurface;
				maskBounds = softMask.SoftMaskBounds;
			}

			if (maskSurface != null) {
				// The drawn surface becomes a mask based on luminosity or alpha, and is given the
				// device bounds recorded in BeginSoftMask.
				IMaskRenderingSurface maskRenderingSurface = maskSurface.ConvertToSoftMask(softMask.Luminosity);

				(maskRenderingSurface as PdfRenderingSurface).Bounds = maskBounds;

				if (softMask.TransferFunction != null) {
					BoundingBox transferBounds = new BoundingBox();

					// The parent's clip comes back as x, y, width and height, is turned into
					// edges, and the mask is expanded to it before the transfer function runs.
					maskRenderingSurfaceCache.GetClipBounds(ref transferBounds.X1, ref transferBounds.Y1, ref transferBounds.X2, ref transferBounds.Y2);

					transferBounds.X2 = transferBounds.X1 + transferBounds.X2;
					transferBounds.Y2 = transferBounds.Y1 + transferBounds.Y2;

					maskRenderingSurface = maskRenderingSurface.Expand(transferBounds);
					maskRenderingSurface.ApplyTransferFunction(softMask.TransferFunction);
				}

				if (softMaskCache != null) {
					// The cache entry is overwritten with the finished mask, which is the form
					// SetSoftMask reads.
					softMaskCache[softMask] = maskRenderingSurface;
				}

				softMask.SoftMaskSurface = maskRenderingSurface as PdfRenderingSurface;
			}
			
			renderer = maskRenderingSurfaceCache;
			renderingSurface = maskParentSurface;

			envMatrix = renderer.BaseMatrix;
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSoftMask(PdfRenderNode node) {
			// With no soft mask, or no cache entry for it, null is passed to the renderer as the
			// mask.
			IMaskRenderingSurface maskRenderingSurface = null;

			GraphicSoftMask softMask = node.DisplayItem as GraphicSoftMask;

			if (softMask != null) {
				if (softMaskCache != null) {
					if (softMaskCache.ContainsKey(softMask)) {
						maskRenderingSurface = softMaskCache[softMask] as IMaskRenderingSurface;
					}
				} else { 
					maskRenderingSurface = softMask.SoftMaskSurface as IMaskRenderingSurface;
				}
			}

			renderer.SetSoftMask(maskRenderingSurface);
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(PdfRenderNode node, double sx, double sy) {
			double[] bbox = node.DisplayItem as double[];

			// The display item is taken as the group's bounding box.
			BeginGroup(bbox, node.SoftMask, node.BlendMode, sx, sy);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode) {
			BeginGroup(bbox, softMask, blendMode, 1, 1);
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginGroup(double[] bbox, GraphicSoftMask softMask, PdfBlendMode blendMode, double sx, double sy) {
		} 


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndGroup(GraphicSoftMask softMask, PdfBlendMode blendMode) {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginTransparencyGroup(PdfRenderNode node, double sx, double sy) { 
			// Saves the parent renderer and surface; EndTransparencyGroup pops them.
			renderingSurfaceCache.Push(renderingSurface);
			renderingCache.Push(renderer);

			// The display item is an object array whose first element is the group and whose third
			// is its BBox. The device bounds are built from the BBox corners the same way as in
			// BeginSoftMask.
			object[] pair = node.DisplayItem as object[];
			
			PdfTransparencyGroup group = pair[0] as PdfTransparencyGroup;
			
			double[] bbox = pair[2] as double[];

			double bbox0 = Math.Min(bbox[0], bbox[2]);
			double bbox2 = Math.Max(bbox[0], bbox[2]);
			double bbox1 = Math.Min(bbox[1], bbox[3]);
			double bbox3 = Math.Max(bbox[1], bbox[3]);

			PdfPoint p1 = new PdfPoint(bbox0, bbox1);
			PdfPoint p2 = new PdfPoint(bbox2, bbox1);
			PdfPoint p3 = new PdfPoint(bbox0, bbox3);
			PdfPoint p4 = new PdfPoint(bbox2, bbox3);

			p1 = node.CTM.TransformPoint(p1);
			p2 = node.CTM.TransformPoint(p2);
			p3 = node.CTM.TransformPoint(p3);
			p4 = node.CTM.TransformPoint(p4);

			p1 = envMatrix.TransformPoint(p1);
			p2 = envMatrix.TransformPoint(p2);
			p3 = envMatrix.TransformPoint(p3);
			p4 = envMatrix.TransformPoint(p4);

            double minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            double minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            double maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            double maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));

			BoundingBox transparencyGroupBounds = new BoundingBox(minX, minY, maxX, maxY);

			BoundingBox clipRect = new BoundingBox();

			renderer.GetClipBounds(ref clipRect.X1, ref clipRect.Y1, ref clipRect.X2, ref clipRect.Y2);

			clipRect.X2 = clipRect.X1 + clipRect.X2;
			clipRect.Y2 = clipRect.Y1 + clipRect.Y2;

			transparencyGroupBounds = BoundingBox.Intersect(transparencyGroupBounds, clipRect);

			envMatrix = new PdfMatrix(envMatrix);

			if (transparencyGroupBounds.Width <= 0 || transparencyGroupBounds.Height <= 0) { 
				renderingSurface = renderingSurface.CreateCompatibleSurface(0, 0, 0, 0);
				renderer = new ToolbarLoader(renderingSurface);
			} else {
				// The final argument is true only for a non-isolated group while the parent blend
				// mode is Normal. The surface is created at the group's device position and then
				// relocated to (0, 0), matching the TX/TY shift below.
				renderingSurface = renderingSurface.CreateCompatibleSurface(transparencyGroupBounds.X1, transparencyGroupBounds.Y1, transparencyGroupBounds.Width, transparencyGroupBounds.Height, !group.Isolated && (renderer.GetBlendMode() == PdfBlendMode.Normal));
				renderingSurface.SetLocation(0, 0);

				renderer = new ToolbarLoader(renderingSurface);

				envMatrix.TX -= transparencyGroupBounds.X1;
				envMatrix.TY -= transparencyGroupBounds.Y1;

				renderer.SetBaseMatrix(envMatrix);
				renderer.SetPatternMatrix(pageTransformMatrix);
				renderer.ClipRectangle(0, 0, transparencyGroupBounds.Width, transparencyGroupBounds.Height);
			}

			// The device bounds, possibly empty, are kept in State for EndTransparencyGroup. The
			// group renderer must still be current there.
			renderer.State = transparencyGroupBounds; 
		}



		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndTransparencyGroup(PdfRenderNode node) {
			// Reads the bounds stored by BeginTransparencyGroup from the renderer that is current
			// now, before the stacks are popped.
			BoundingBox transparencyGroupBounds = renderer.State as BoundingBox;

			ToolbarLoader transparnecyRenderingSurfaceCache = renderingCache.Pop();
			PdfRenderingSurface transparencyParentSurface = renderingSurfaceCache.Pop();

			IMaskRenderingSurface maskRenderingSurface = null;

			// When the parent has a mask, only the part covering the group bounds is extracted and
			// used when compositing.
			IMaskRenderingSurface parentRenderingSurface = transparnecyRenderingSurfaceCache.GetMask();

			if (parentRenderingSurface != null) {
				maskRenderingSurface = parentRenderingSurface.Extract(transparencyGroupBounds);
			}

			if (node.Alpha != 1) { 
				// The group opacity is applied to the whole group surface before compositing. An
				// alpha of 0.5 gives (byte)128.
				renderingSurface.AdjustAlpha((byte)((node.Alpha * 255) + 0.5));
			}

			// The group surface is drawn into the parent at the group's device origin, which
			// undoes the shift applied in BeginTransparencyGroup.
			transparnecyRenderingSurfaceCache.DrawSurface(renderingSurface, 0, 0, renderingSurface.surfaceWidth, renderingSurface.surfaceHeight, transparencyGroupBounds.X1, transparencyGroupBounds.Y1, maskRenderingSurface, 0);
			
			renderer = transparnecyRenderingSurfaceCache;
			renderingSurface = transparencyParentSurface;

			envMatrix = renderer.BaseMatrix;
		}




		public void RenderType3Text(PdfRenderNode node, PdfMatrix renderingMatrix) {
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public int BeginType3Glyph(PdfRenderNode node, double sx, double sy) {
			return 0;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndType3Glyph(PdfRenderNode node) {
        }


		public void PrepareImage(GraphicImage img) {
		}
	}
}
