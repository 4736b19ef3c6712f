/*
 * Builds a singly linked list of PdfRenderNode drawing commands from a rendering graphics state.
 * Each Add method creates one node for its command, copies onto it only the state fields that
 * command uses, and links it after lastNode, which then moves to the new node. Nodes are only
 * appended, so walking Next from FirstNode yields commands in call order, and begin/end pairs
 * (clips, pattern tiles, soft masks, groups, transparency groups) are balanced only by the order
 * in which callers make the calls. Some methods also change the caller's state: the path clip
 * methods raise ClipDepth, and AddBeginTransparencyGroup resets alpha, blend mode and soft mask.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ServerService
	{
		protected PdfRenderNode firstNode;

		/// <summary>
		/// Tail of the list. Every Add method sets lastNode.Next to its new node and then advances
		/// lastNode, so an append needs no traversal.
		/// </summary>
		protected PdfRenderNode lastNode;

		/// <summary>
		/// Set to false in the constructor and read through AttachMenu; no method here changes it.
		/// </summary>
		protected bool handlerLength;

		internal ServerService()
		{
			// The list starts with a node of command None, so the tail is never null and appends
			// need no empty-list case. The head is exposed through FirstNode.
			firstNode = new PdfRenderNode(PdfRenderCommand.None);
			// Gives the head node a RenderingMatrix of its own instead of leaving it unset.
			firstNode.RenderingMatrix = new PdfMatrix();
			lastNode = firstNode;
			handlerLength = false;
		}

		internal PdfRenderNode FirstNode => firstNode;
		internal PdfRenderNode LastNode => lastNode;
		internal bool AttachMenu => handlerLength;

		/// <summary>
		/// Records a save marker holding state.SaveSolution, a new PdfMatrix built from state.CTM,
		/// and the stroke-side color, alpha and pattern. The fill-side values are not stored.
		/// renderingMatrix is stored as the reference that was passed in, while the CTM is stored
		/// as a newly constructed matrix.
		/// </summary>
		internal virtual void AddSaveGraphicsState(PdfRenderingGraphicsState state, PdfMatrix renderingMatrix)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.SaveGraphicsState);
			pdfRenderNode.DisplayItem = state.SaveSolution;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.ColorSpace = state.StrokeColorSpace;
			pdfRenderNode.Color = state.StrokeColor;
			pdfRenderNode.Alpha = state.StrokeAlpha;
			pdfRenderNode.Pattern = state.StrokePattern;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Stores the same fields as AddSaveGraphicsState, so the stroke values recorded here are
		/// the ones current at the time of the restore call, not the ones saved earlier.
		/// </summary>
		internal virtual void AddRestoreGraphicsState(PdfRenderingGraphicsState state, PdfMatrix renderingMatrix)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.RestoreGraphicsState);
			pdfRenderNode.DisplayItem = state.SaveSolution;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.ColorSpace = state.StrokeColorSpace;
			pdfRenderNode.Color = state.StrokeColor;
			pdfRenderNode.Alpha = state.StrokeAlpha;
			pdfRenderNode.Pattern = state.StrokePattern;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Carries only a CTM and the blend mode; RenderingMatrix, color and mask are left as the
		/// constructor sets them.
		/// </summary>
		internal virtual void AddSetBlendMode(PdfRenderingGraphicsState state)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.SetBlendMode);
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.BlendMode = state.BlendMode;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddStrokePath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, bool strokeFlag)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.StrokePath);
			// DeployDatabase writes the path's bounding box straight into the node's four bound
			// fields through the ref arguments.
			path.DeployDatabase(ref pdfRenderNode.LLX, ref pdfRenderNode.LLY, ref pdfRenderNode.URX, ref pdfRenderNode.URY);
			// A stroke reaches half the line width beyond the path on each side, so the box grows
			// by that amount. Example: x from 10 to 20 with LineWidth 4 becomes 8 to 22.
			double num = state.LineWidth / 2.0;
			pdfRenderNode.LLX -= num;
			pdfRenderNode.LLY -= num;
			pdfRenderNode.URX += num;
			pdfRenderNode.URY += num;
			// The two corners are mapped through the CTM and then sorted with Min/Max, so LL stays
			// below UR even when the matrix reverses an axis. Example: if y maps to 30 − y, then 8
			// and 22 become 22 and 8, and sorting still gives LLY 8 and URY 22.
			PdfPoint pdfPoint = state.CTM.TransformPoint(pdfRenderNode.LLX, pdfRenderNode.LLY);
			PdfPoint pdfPoint2 = state.CTM.TransformPoint(pdfRenderNode.URX, pdfRenderNode.URY);
			pdfRenderNode.LLX = Math.Min(pdfPoint.X, pdfPoint2.X);
			pdfRenderNode.LLY = Math.Min(pdfPoint.Y, pdfPoint2.Y);
			pdfRenderNode.URX = Math.Max(pdfPoint.X, pdfPoint2.X);
			pdfRenderNode.URY = Math.Max(pdfPoint.Y, pdfPoint2.Y);
			pdfRenderNode.DisplayItem = path;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			// strokeFlag sets Flags to 1. When it is false, Flags keeps the value the constructor
			// gave it.
			if (strokeFlag)
			{
				pdfRenderNode.Flags = 1u;
			}
			pdfRenderNode.ColorSpace = state.StrokeColorSpace;
			pdfRenderNode.Color = state.StrokeColor;
			pdfRenderNode.Alpha = state.StrokeAlpha;
			pdfRenderNode.Pattern = state.StrokePattern;
			// The stroke context takes its line style from the state but uses renderingMatrix, not
			// the CTM, as its Ctm. The remaining counters and toggles start at zero or false on
			// every new node.
			pdfRenderNode.StrokeCtx = new StrokeContext();
			pdfRenderNode.StrokeCtx.Ctm = renderingMatrix;
			pdfRenderNode.StrokeCtx.LineJoin = state.LineJoin;
			pdfRenderNode.StrokeCtx.LineCap = state.LineCap;
			pdfRenderNode.StrokeCtx.LineWidth = state.LineWidth;
			pdfRenderNode.StrokeCtx.MiterLimit = state.MiterLimit;
			pdfRenderNode.StrokeCtx.Sn = 0;
			pdfRenderNode.StrokeCtx.Bn = 0;
			pdfRenderNode.StrokeCtx.IsDot = false;
			pdfRenderNode.StrokeCtx.DashPattern = state.DashPattern;
			pdfRenderNode.StrokeCtx.DashPhase = state.DashPhase;
			pdfRenderNode.StrokeCtx.Toggle = false;
			pdfRenderNode.StrokeCtx.Offset = 0;
			pdfRenderNode.StrokeCtx.Phase = 0.0;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
		}

		internal virtual void AddFillPath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, PdfFillMode fillMode, bool fillFlag)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.FillPath);
			// Unlike AddStrokePath, the box gets no line-width padding; it is mapped through the
			// CTM and sorted in the same way.
			path.DeployDatabase(ref pdfRenderNode.LLX, ref pdfRenderNode.LLY, ref pdfRenderNode.URX, ref pdfRenderNode.URY);
			PdfPoint pdfPoint = state.CTM.TransformPoint(pdfRenderNode.LLX, pdfRenderNode.LLY);
			PdfPoint pdfPoint2 = state.CTM.TransformPoint(pdfRenderNode.URX, pdfRenderNode.URY);
			pdfRenderNode.LLX = Math.Min(pdfPoint.X, pdfPoint2.X);
			pdfRenderNode.LLY = Math.Min(pdfPoint.Y, pdfPoint2.Y);
			pdfRenderNode.URX = Math.Max(pdfPoint.X, pdfPoint2.X);
			pdfRenderNode.URY = Math.Max(pdfPoint.Y, pdfPoint2.Y);
			pdfRenderNode.DisplayItem = path;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.ColorSpace = state.FillColorSpace;
			pdfRenderNode.Color = state.FillColor;
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.Pattern = state.FillPattern;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			// Flags packs bit 0 for fillFlag and value 2 for WindingNumber. Example: fillFlag true
			// with WindingNumber gives 3, and fillFlag false with any other mode gives 0.
			pdfRenderNode.Flags = 0u;
			if (fillFlag)
			{
				pdfRenderNode.Flags++;
			}
			if (fillMode == PdfFillMode.WindingNumber)
			{
				pdfRenderNode.Flags += 2u;
			}
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Takes the same arguments as AddFillPath, but this base version has an empty body and
		/// appends nothing.
		/// </summary>
		internal virtual void SearchIcon(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, PdfFillMode fillMode, bool fillFlag)
		{
		}

		internal virtual void AddClipPath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, PdfFillMode fillMode, bool useToggle)
		{
			// Each clip raises ClipDepth by one. Nothing in this class lowers it again;
			// AddEndClip only appends an EndClip node.
			state.ClipDepth++;
			// No bounding box is computed for clip nodes; the fill-side color settings are stored.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.ClipPath);
			pdfRenderNode.DisplayItem = path;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.ColorSpace = state.FillColorSpace;
			pdfRenderNode.Color = state.FillColor;
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			// Flags gets value 2 for WindingNumber, plus 1 when useToggle is set, plus the low
			// byte of state.ToggleFunction shifted into bits 24–31. Example: WindingNumber with
			// useToggle and ToggleFunction 0x105 gives 0x105 & 0xFF = 5, so Flags is 0x05000003.
			pdfRenderNode.Flags = 0u;
			if (fillMode == PdfFillMode.WindingNumber)
			{
				pdfRenderNode.Flags += 2u;
			}
			if (useToggle)
			{
				pdfRenderNode.Flags++;
				uint num = (uint)(state.ToggleFunction & 0xFF);
				pdfRenderNode.Flags += num << 24;
			}
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Raises ClipDepth like AddClipPath and copies the same stroke style as AddStrokePath. It
		/// stores no pattern, no bounds and no flags.
		/// </summary>
		internal virtual void AddClipStrokePath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix)
		{
			state.ClipDepth++;
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.ClipStrokePath);
			pdfRenderNode.DisplayItem = path;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.ColorSpace = state.StrokeColorSpace;
			pdfRenderNode.Color = state.StrokeColor;
			pdfRenderNode.Alpha = state.StrokeAlpha;
			pdfRenderNode.StrokeCtx = new StrokeContext();
			pdfRenderNode.StrokeCtx.Ctm = renderingMatrix;
			pdfRenderNode.StrokeCtx.LineJoin = state.LineJoin;
			pdfRenderNode.StrokeCtx.LineCap = state.LineCap;
			pdfRenderNode.StrokeCtx.LineWidth = state.LineWidth;
			pdfRenderNode.StrokeCtx.MiterLimit = state.MiterLimit;
			pdfRenderNode.StrokeCtx.Sn = 0;
			pdfRenderNode.StrokeCtx.Bn = 0;
			pdfRenderNode.StrokeCtx.IsDot = false;
			pdfRenderNode.StrokeCtx.DashPattern = state.DashPattern;
			pdfRenderNode.StrokeCtx.DashPhase = state.DashPhase;
			pdfRenderNode.StrokeCtx.Toggle = false;
			pdfRenderNode.StrokeCtx.Offset = 0;
			pdfRenderNode.StrokeCtx.Phase = 0.0;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Reads no state, so the EndClip node carries no CTM, color or mask. It relates to an
		/// earlier clip only through its position in the list.
		/// </summary>
		internal virtual void AddEndClip()
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.EndClip);
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		/// <summary>
		/// Stores no color or bounds. The alpha comes from the stroke or fill side depending on
		/// useStrokeAlpha.
		/// </summary>
		internal virtual void AddFillShading(GraphicShading shading, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, bool shadingFlag, bool useStrokeAlpha)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.FillShading);
			pdfRenderNode.DisplayItem = shading;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.Alpha = (useStrokeAlpha ? state.StrokeAlpha : state.FillAlpha);
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			if (shadingFlag)
			{
				// shadingFlag adds 4 to the constructor's Flags value.
				pdfRenderNode.Flags += 4u;
			}
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
		}

		internal virtual void AddFillImage(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix imageMatrix)
		{
			// Image nodes reverse the matrix roles used by path nodes: the image matrix goes into
			// CTM and state.CTM goes into RenderingMatrix.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.FillImage);
			pdfRenderNode.DisplayItem = image;
			pdfRenderNode.CTM = new PdfMatrix(imageMatrix);
			// The corners of the unit square are stored as x,y pairs: (0,0), (1,0), (1,1), (0,1).
			// All four are mapped, so a rotated or skewed image still gets a box that encloses it.
			double[] array = new double[8]
			{
				0.0,
				0.0,
				1.0,
				0.0,
				1.0,
				1.0,
				0.0,
				1.0
			};
			imageMatrix.TransformPoints(array);
			// Example: a matrix that scales by 100 by 50 and translates by (10,20) maps the
			// corners to (10,20), (110,20), (110,70) and (10,70). That gives LLX 10, LLY 20, URX
			// 110 and URY 70.
			pdfRenderNode.LLX = Math.Min(Math.Min(array[0], array[2]), Math.Min(array[4], array[6]));
			pdfRenderNode.LLY = Math.Min(Math.Min(array[1], array[3]), Math.Min(array[5], array[7]));
			pdfRenderNode.URX = Math.Max(Math.Max(array[0], array[2]), Math.Max(array[4], array[6]));
			pdfRenderNode.URY = Math.Max(Math.Max(array[1], array[3]), Math.Max(array[5], array[7]));
			pdfRenderNode.RenderingMatrix = new PdfMatrix(state.CTM);
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			// Sets bit 4 and leaves any other bits the constructor set.
			pdfRenderNode.Flags |= 16u;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddClipImageMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix imageMatrix)
		{
			// Unlike the path clip methods, this does not raise state.ClipDepth and stores neither
			// color nor bounds.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.ClipImageMask);
			pdfRenderNode.DisplayItem = image;
			pdfRenderNode.CTM = new PdfMatrix(imageMatrix);
			pdfRenderNode.RenderingMatrix = new PdfMatrix(state.CTM);
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddFillImageWithMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix imageMatrix)
		{
			// image.Image must be an ImageRenderingSurface with a PixelProvider. Otherwise the
			// as-cast yields null and the member access throws. The mask of the underlying image
			// is wrapped as a second GraphicImage.
			GraphicImage graphicImage = new GraphicImage(new ImageRenderingSurface((image.Image as ImageRenderingSurface).PixelProvider.Image.Mask, true));
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.FillImageWithMask);
			// DisplayItem holds the image at index 0 and its mask image at index 1.
			pdfRenderNode.DisplayItem = new object[2]
			{
				image,
				graphicImage
			};
			pdfRenderNode.CTM = new PdfMatrix(imageMatrix);
			pdfRenderNode.RenderingMatrix = new PdfMatrix(state.CTM);
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddFillImageMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix imageMatrix)
		{
			// Unlike AddFillImage, this stores the fill color space, color and pattern, which the
			// image mask is painted with.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.FillImageMask);
			pdfRenderNode.DisplayItem = image;
			pdfRenderNode.CTM = new PdfMatrix(imageMatrix);
			pdfRenderNode.RenderingMatrix = new PdfMatrix(state.CTM);
			pdfRenderNode.ColorSpace = state.FillColorSpace;
			pdfRenderNode.Color = state.FillColor;
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.Pattern = state.FillPattern;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddBeginPatternTile(GraphicPattern pattern, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix)
		{
			// Stores the pattern, the matrices and the soft mask, but no color, alpha or blend
			// mode.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.BeginPatternTile);
			pdfRenderNode.DisplayItem = pattern;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddEndPatternTile(GraphicPattern pattern)
		{
			// Reads no state; both matrices are freshly constructed, and only the pattern links
			// the node to its begin node.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.EndPatternTile);
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			pdfRenderNode.DisplayItem = pattern;
			pdfRenderNode.CTM = new PdfMatrix();
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddRenderPattern(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, bool stroke)
		{
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.RenderPattern);
			// Index 0 holds the path and index 1 holds the stroke pattern or the fill pattern,
			// depending on stroke.
			pdfRenderNode.DisplayItem = new object[2]
			{
				path,
				(!stroke) ? state.FillPattern : state.StrokePattern
			};
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			// Flags is set outright to 8 for stroke or 0 for fill, replacing any earlier value.
			// Only LineWidth and MiterLimit go into the stroke context, even when the node is a
			// fill.
			pdfRenderNode.Flags = (uint)(stroke ? 8 : 0);
			pdfRenderNode.StrokeCtx = new StrokeContext();
			pdfRenderNode.StrokeCtx.LineWidth = state.LineWidth;
			pdfRenderNode.StrokeCtx.MiterLimit = state.MiterLimit;
			pdfRenderNode.Alpha = (stroke ? state.StrokeAlpha : state.FillAlpha);
			pdfRenderNode.SoftMask = state.EditXmlFile;
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
		}

		internal virtual void AddBeginSoftMask(double[] bounds, PdfRenderingGraphicsState state)
		{
			// Without a soft mask in the state, no node is emitted. AddEndSoftMask follows the same
			// rule, so begin and end stay paired as long as the mask does not change between the
			// two calls.
			if (state.EditXmlFile != null)
			{
				PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.BeginSoftMask);
				pdfRenderNode.RenderingMatrix = new PdfMatrix();
				pdfRenderNode.DisplayItem = new object[2]
				{
					state.EditXmlFile,
					bounds
				};
				pdfRenderNode.SoftMask = state.EditXmlFile;
				pdfRenderNode.CTM = new PdfMatrix(state.CTM);
				lastNode.Next = pdfRenderNode;
				lastNode = pdfRenderNode;
			}
		}

		internal virtual void AddEndSoftMask(PdfRenderingGraphicsState state)
		{
			if (state.EditXmlFile != null)
			{
				PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.EndSoftMask);
				pdfRenderNode.RenderingMatrix = new PdfMatrix();
				// The end node's DisplayItem is the mask alone, while the begin node stores the
				// mask together with the bounds.
				pdfRenderNode.DisplayItem = state.EditXmlFile;
				pdfRenderNode.SoftMask = state.EditXmlFile;
				pdfRenderNode.CTM = new PdfMatrix(state.CTM);
				lastNode.Next = pdfRenderNode;
				lastNode = pdfRenderNode;
			}
		}

		internal virtual void AddSetSoftMask(PdfRenderingGraphicsState state)
		{
			// Unlike begin and end, this node is always emitted, so its DisplayItem and SoftMask
			// are null when the state has no soft mask.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.SetSoftMask);
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			pdfRenderNode.DisplayItem = state.EditXmlFile;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}

		internal virtual void AddBeginGroup(double[] bounds, PdfRenderingGraphicsState state)
		{
			// The node is appended only if the state has a soft mask or a blend mode other than
			// Normal and Undefined. Example: Multiply with no mask is appended with BlendMode set,
			// while Normal with no mask is built and then discarded. DisplayItem holds the bounds.
			bool flag = false;
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.BeginGroup);
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.SoftMask = state.EditXmlFile;
			pdfRenderNode.DisplayItem = bounds;
			if (state.EditXmlFile != null)
			{
				pdfRenderNode.SoftMask = state.EditXmlFile;
				flag = true;
			}
			if (state.BlendMode != PdfBlendMode.Normal && state.BlendMode != PdfBlendMode.Undefined)
			{
				pdfRenderNode.BlendMode = state.BlendMode;
				flag = true;
			}
			if (flag)
			{
				lastNode.Next = pdfRenderNode;
				lastNode = pdfRenderNode;
			}
		}

		internal virtual void AddEndGroup(PdfRenderingGraphicsState state)
		{
			bool flag = false;
			// Uses the same condition as AddBeginGroup. The end is emitted only if the state at this
			// point still meets it, so a state change between the two calls can leave the pair
			// unbalanced.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.EndGroup);
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			pdfRenderNode.SoftMask = state.EditXmlFile;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			if (state.EditXmlFile != null)
			{
				pdfRenderNode.SoftMask = state.EditXmlFile;
				flag = true;
			}
			if (state.BlendMode != PdfBlendMode.Normal && state.BlendMode != PdfBlendMode.Undefined)
			{
				pdfRenderNode.BlendMode = state.BlendMode;
				flag = true;
			}
			if (flag)
			{
				lastNode.Next = pdfRenderNode;
				lastNode = pdfRenderNode;
			}
		}

		internal virtual void AddBeginTransparencyGroup(double[] bounds, double[] values, PdfRenderingGraphicsState state, PdfMatrix renderingMatrix, PdfTransparencyGroup group)
		{
			// Always appended. DisplayItem holds the group at index 0, values at index 1 and
			// bounds at index 2.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.BeginTransparencyGroup);
			pdfRenderNode.DisplayItem = new object[3]
			{
				group,
				values,
				bounds
			};
			pdfRenderNode.RenderingMatrix = renderingMatrix;
			pdfRenderNode.CTM = new PdfMatrix(state.CTM);
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			this.lastNode.Next = pdfRenderNode;
			this.lastNode = pdfRenderNode;
			// Once the node has recorded the outer alpha, blend mode and soft mask, the caller's
			// state is reset so that nodes added for the group's contents do not carry those
			// settings again. This method does not restore them later.
			state.FillAlpha = 1.0;
			state.StrokeAlpha = 1.0;
			state.BlendMode = PdfBlendMode.Normal;
			state.EditXmlFile = null;
		}

		internal virtual void AddEndTransparencyGroup(PdfRenderingGraphicsState state, PdfTransparencyGroup group)
		{
			// Reads alpha, blend mode and mask from the state as it is at the time of this call.
			// That is 1, Normal and null after the begin call, unless the caller has changed them
			// since.
			PdfRenderNode pdfRenderNode = new PdfRenderNode(PdfRenderCommand.EndTransparencyGroup);
			pdfRenderNode.DisplayItem = group;
			pdfRenderNode.RenderingMatrix = new PdfMatrix();
			pdfRenderNode.CTM = new PdfMatrix();
			pdfRenderNode.Alpha = state.FillAlpha;
			pdfRenderNode.BlendMode = state.BlendMode;
			pdfRenderNode.SoftMask = state.EditXmlFile;
			lastNode.Next = pdfRenderNode;
			lastNode = pdfRenderNode;
		}
	}
}
