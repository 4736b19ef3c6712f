/*
 * Builds a display list of rendering commands for a PDF page, plus one helper that flattens a path
 * into an array of doubles. Most Add methods turn one drawing operation and the current graphics
 * state into a PdfRenderNode and append it to the chain that starts at FirstNode. Each node
 * captures colour, alpha, blend mode, soft mask and matrices as they are at the moment of the
 * call. Several recorders also write back into the state they receive: clip recorders raise
 * ClipDepth, and the transparency-group start resets alpha, blend mode and soft mask. Begin and
 * End recorders are separate calls, so the caller must pair them, and some of them skip appending
 * depending on the state.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Records drawing steps as a singly linked chain. firstNode is a fixed empty head node,
    /// and lastNode is the tail. Every recorder appends by linking from the tail and then moving
    /// the tail, so steps keep the order in which they were called.
    /// </summary>
    internal class MethodSettings
    {
        protected PdfRenderNode firstNode;
        protected PdfRenderNode lastNode;
        protected bool filterSet;

        internal MethodSettings()
        {
            // The head node only anchors the chain: recorded steps start at firstNode.Next, and
            // the head carries command None and a RenderingMatrix so code walking from FirstNode
            // always has a node to start from.
            firstNode = new PdfRenderNode(PdfRenderCommand.None);
            firstNode.RenderingMatrix = new PdfMatrix();
            // Head and tail start as the same node, so the first recorder writes its node into the
            // head's Next.
            lastNode = firstNode;
            filterSet = false;
        }

        internal PdfRenderNode FirstNode => firstNode;

        internal PdfRenderNode LastNode => lastNode;

        /// <summary>
        /// ClearMenu only reports filterSet; within this class the constructor is the only place
        /// that assigns it, to false.
        /// </summary>
        internal bool ClearMenu => filterSet;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal double[] FlattenPath(GraphicPath path, PdfGraphicsState state, PdfMatrix matrix, bool stroke)
        {
            // The tolerance is 0.3 divided by the matrix scale, so it stays fixed at 0.3 after
            // scaling; for example, a scale of 4 gives 0.075 in path units.
            double scale = SolutionContext.ScaleFactor(matrix);
            double tolerance = 0.3 / scale;

            ConnectionQueue builder = new ConnectionQueue();

            // The builder gets a box reaching plus or minus 999999 on both axes, so ordinary page
            // coordinates fall inside it.
            builder.IncreaseQueue(new BoundingBox(-999999, -999999, 999999, 999999));

            if (stroke)
            {
                double lineWidth = state.LineWidth;

                // Thin strokes are widened to one scaled unit. With scale 2 and width 0.1, 0.1 × 2
                // = 0.2 is below 0.3, so the width becomes 1/2 = 0.5, which is 1 after scaling; a
                // zero width is widened the same way.
                if (lineWidth * scale < 0.3)
                {
                    lineWidth = (1.0 / scale);
                }

                // Null and empty dash arrays both go to CloneDevice, and any dash entry sends the
                // path to QuoteOutline. Both calls receive the possibly widened width, not
                // state.LineWidth.
                if (state.DashPattern == null || state.DashPattern.Length == 0)
                {
                    builder.CloneDevice(path.Start, state, matrix, tolerance, lineWidth);
                }
                else
                {
                    builder.QuoteOutline(path.Start, state, matrix, tolerance, lineWidth);
                }
            }
            else
            {
                // Filling ignores line width and dashes, so only the matrix and the tolerance are
                // passed.
                builder.IncreaseControl(path.Start, matrix, tolerance);
            }

            // RemoveFunction runs after every branch and before DisconnectDeployment is read; keep
            // that order when adding branches.
            builder.RemoveFunction();

            return builder.DisconnectDeployment.ToArray();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddSaveGraphicsState(PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            // Only the stroke side of the state (colour space, colour, alpha, pattern) goes on the
            // node; fill colour and fill alpha are not recorded here.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.SaveGraphicsState);
            node.DisplayItem = state.ResolveCommand;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;
            node.ColorSpace = state.StrokeColorSpace;
            node.Color = state.StrokeColor;
            node.Alpha = state.StrokeAlpha;
            node.Pattern = state.StrokePattern;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;
            // Link first, then move the tail. Swapping these two lines would set the new node's
            // Next to itself and leave the old tail unlinked. Every recorder below follows this
            // order.
            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddRestoreGraphicsState(PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            // Builds the same fields as AddSaveGraphicsState, so the command value is the only
            // thing that tells a restore node from a save node.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.RestoreGraphicsState);
            node.DisplayItem = state.ResolveCommand;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;
            node.ColorSpace = state.StrokeColorSpace;
            node.Color = state.StrokeColor;
            node.Alpha = state.StrokeAlpha;
            node.Pattern = state.StrokePattern;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;
            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddSetBlendMode(PdfRenderingGraphicsState state)
        {
            // Only CTM and BlendMode are set; the node has no RenderingMatrix, colour or soft mask
            // from this call.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.SetBlendMode);
            node.CTM = new PdfMatrix(state.CTM);
            node.BlendMode = state.BlendMode;

            lastNode.Next = node;
            lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddStrokePath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix, bool flagged)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.StrokePath);

            // CloneAssistant fills the node's four bound fields through ref, in path coordinates
            // before any transform.
            path.CloneAssistant(ref node.LLX, ref node.LLY, ref node.URX, ref node.URY);

            // Half the line width, in untransformed units, is added on each side. For example,
            // bounds 0..10 with width 2 become -1..11 on both axes.
            double halfWidth = (state.LineWidth / 2);

            node.LLX -= halfWidth;
            node.LLY -= halfWidth;
            node.URX += halfWidth;
            node.URY += halfWidth;

            // Only the two corners are transformed, and the Min/Max below reorders them. With a
            // CTM that flips y, (-1,-1) maps to (-1,1) and (11,11) to (11,-11), which gives LLY
            // -11 and URY 1.
            PdfPoint lowerLeft = state.CTM.TransformPoint(node.LLX, node.LLY);
            PdfPoint upperRight = state.CTM.TransformPoint(node.URX, node.URY);

            node.LLX = Math.Min(lowerLeft.X, upperRight.X);
            node.LLY = Math.Min(lowerLeft.Y, upperRight.Y);
            node.URX = Math.Max(lowerLeft.X, upperRight.X);
            node.URY = Math.Max(lowerLeft.Y, upperRight.Y);

            node.DisplayItem = path;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;

            // A flagged stroke sets Flags to 1; otherwise Flags keeps the value the node was
            // constructed with.
            if (flagged)
            {
                node.Flags = 1;
            }

            node.ColorSpace = state.StrokeColorSpace;
            node.Color = state.StrokeColor;
            node.Alpha = state.StrokeAlpha;
            node.Pattern = state.StrokePattern;

            // The stroke context takes its Ctm from the matrix argument rather than state.CTM, and
            // its counters and toggles start at zero or false for each node.
            StrokeContext strokeContext = new StrokeContext();

            strokeContext.Ctm = matrix;
            strokeContext.LineJoin = state.LineJoin;
            strokeContext.LineCap = state.LineCap;
            strokeContext.LineWidth = state.LineWidth;
            strokeContext.MiterLimit = state.MiterLimit;
            strokeContext.Sn = 0;
            strokeContext.Bn = 0;
            strokeContext.IsDot = false;
            strokeContext.DashPattern = state.DashPattern;
            strokeContext.DashPhase = state.DashPhase;
            strokeContext.Toggle = false;
            strokeContext.Offset = 0;
            strokeContext.Phase = 0;
            node.StrokeCtx = strokeContext;

            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddFillPath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix, PdfFillMode fillMode, bool flagged)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.FillPath);

            // The fill bounds come from the path the same way as for strokes, but are not widened
            // by any line width.
            path.CloneAssistant(ref node.LLX, ref node.LLY, ref node.URX, ref node.URY);

            PdfPoint lowerLeft = state.CTM.TransformPoint(node.LLX, node.LLY);
            PdfPoint upperRight = state.CTM.TransformPoint(node.URX, node.URY);

            node.LLX = Math.Min(lowerLeft.X, upperRight.X);
            node.LLY = Math.Min(lowerLeft.Y, upperRight.Y);
            node.URX = Math.Max(lowerLeft.X, upperRight.X);
            node.URY = Math.Max(lowerLeft.Y, upperRight.Y);

            node.DisplayItem = path;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;
            node.ColorSpace = state.FillColorSpace;
            node.Color = state.FillColor;
            node.Alpha = state.FillAlpha;
            node.Pattern = state.FillPattern;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            // Flags is cleared before the bits are added: flagged adds 1 and even-odd adds 2, so a
            // flagged even-odd fill gives 3, and any other fill mode adds nothing.
            node.Flags = 0;

            if (flagged)
            {
                ++node.Flags;
            }

            if (fillMode == PdfFillMode.EvenOdd)
            {
                node.Flags += 2;
            }

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void ClearQueue(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix, PdfFillMode fillMode, bool flagged)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddClipPath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix, PdfFillMode fillMode, bool flagged)
        {
            // The caller's ClipDepth goes up by one for each clip recorded; AddEndClip does not
            // touch it.
            ++state.ClipDepth;

            // Clip nodes get no bounds here, so LLX through URY keep their constructed values.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.ClipPath);

            node.DisplayItem = path;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;
            node.ColorSpace = state.FillColorSpace;
            node.Color = state.FillColor;
            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            node.Flags = 0;

            if (fillMode == PdfFillMode.EvenOdd)
            {
                node.Flags += 2;
            }

            // Bit 2 is even-odd and bit 1 is flagged, as in AddFillPath, but a flagged clip also
            // puts the low byte of ExtractDomain in the top byte.
            if (flagged)
            {
                ++node.Flags;

                uint domain = ((uint)(state.ExtractDomain & 0xFF));

                // For example, ExtractDomain 0x1A5 masks to 0xA5 and shifts to 0xA5000000; with
                // even-odd and flagged, Flags becomes 0xA5000003.
                node.Flags += (domain << 24);
            }

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddClipStrokePath(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            // Raises ClipDepth just as AddClipPath does.
            ++state.ClipDepth;

            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.ClipStrokePath);

            node.DisplayItem = path;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;
            // A stroke clip takes the stroke colour, but unlike AddStrokePath it sets no Pattern
            // and computes no bounds.
            node.ColorSpace = state.StrokeColorSpace;
            node.Color = state.StrokeColor;
            node.Alpha = state.StrokeAlpha;

            StrokeContext strokeContext = new StrokeContext();

            strokeContext.Ctm = matrix;
            strokeContext.LineJoin = state.LineJoin;
            strokeContext.LineCap = state.LineCap;
            strokeContext.LineWidth = state.LineWidth;
            strokeContext.MiterLimit = state.MiterLimit;
            strokeContext.Sn = 0;
            strokeContext.Bn = 0;
            strokeContext.IsDot = false;
            strokeContext.DashPattern = state.DashPattern;
            strokeContext.DashPhase = state.DashPhase;
            strokeContext.Toggle = false;
            strokeContext.Offset = 0;
            strokeContext.Phase = 0;
            node.StrokeCtx = strokeContext;

            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndClip()
        {
            // An end-clip node carries only a fresh RenderingMatrix and no state.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndClip);
            node.RenderingMatrix = new PdfMatrix();

            lastNode.Next = node;
            lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddFillShading(GraphicShading shading, PdfRenderingGraphicsState state, PdfMatrix matrix, bool flagged, bool useStrokeAlpha)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.FillShading);
            node.DisplayItem = shading;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;

            // useStrokeAlpha picks which alpha the shading is painted with; fill alpha is the
            // default path.
            node.Alpha = (useStrokeAlpha ? state.StrokeAlpha : state.FillAlpha);
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;
            if (flagged)
            {
                // Adds 4 to whatever Flags held at construction, without clearing it first as
                // AddFillPath does.
                node.Flags += 4;
            }

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddFillImage(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.FillImage);
            node.DisplayItem = image;
            // For images, CTM holds the image matrix and RenderingMatrix holds state.CTM, the
            // reverse of the path recorders; the consumer must read them that way.
            node.CTM = new PdfMatrix(matrix);

            // These are the unit square's corners as x,y pairs; the array is read back after
            // TransformPoints, which relies on the call writing its results into it.
            double[] corners = new double[8] { 0.0, 0.0, 1.0, 0.0, 1.0, 1.0, 0.0, 1.0 };

            matrix.TransformPoints(corners);

            // All four corners are used, so rotated images still get a covering box. For example,
            // a matrix scaling by 100 and 50 and moving to (10,20) yields LLX 10, LLY 20, URX 110,
            // URY 70.
            node.LLX = Math.Min(Math.Min(corners[0], corners[2]), Math.Min(corners[4], corners[6]));
            node.LLY = Math.Min(Math.Min(corners[1], corners[3]), Math.Min(corners[5], corners[7]));
            node.URX = Math.Max(Math.Max(corners[0], corners[2]), Math.Max(corners[4], corners[6]));
            node.URY = Math.Max(Math.Max(corners[1], corners[3]), Math.Max(corners[5], corners[7]));

            node.RenderingMatrix = new PdfMatrix(state.CTM);
            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;
            // OR sets bit 0x10 and keeps any bits already set.
            node.Flags |= 0x10u;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddClipImageMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.ClipImageMask);
            node.DisplayItem = image;
            // Same matrix swap as AddFillImage, with no bounds computed.
            node.CTM = new PdfMatrix(matrix);
            node.RenderingMatrix = new PdfMatrix(state.CTM);
            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddFillImageWithMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            // If image.Image is not an ImageRenderingSurface, the as cast yields null and reading
            // PixelProvider throws NullReferenceException.
            ImageRenderingSurface maskSurface = new ImageRenderingSurface((image.Image as ImageRenderingSurface).PixelProvider.Image.Mask, true);

            GraphicImage maskImage = new GraphicImage(maskSurface);

            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.FillImageWithMask);
            // The pair is ordered image first, then mask; the consumer reads them by that
            // position.
            node.DisplayItem = new object[] { image, maskImage };
            node.CTM = new PdfMatrix(matrix);
            node.RenderingMatrix = new PdfMatrix(state.CTM);
            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddFillImageMask(GraphicImage image, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.FillImageMask);
            node.DisplayItem = image;
            node.CTM = new PdfMatrix(matrix);
            node.RenderingMatrix = new PdfMatrix(state.CTM);
            // The mask is painted with the fill colour space, colour and pattern, so these must be
            // set on the node along with the image.
            node.ColorSpace = state.FillColorSpace;
            node.Color = state.FillColor;
            node.Alpha = state.FillAlpha;
            node.Pattern = state.FillPattern;
            node.BlendMode = state.BlendMode;
            node.SoftMask = state.CopyDevice;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddBeginPatternTile(GraphicPattern pattern, PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            // The tile start records the pattern and both matrices; the drawing inside the tile is
            // appended by the other recorders until AddEndPatternTile.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.BeginPatternTile);
            node.DisplayItem = pattern;
            node.CTM = new PdfMatrix(state.CTM);
            node.RenderingMatrix = matrix;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndPatternTile(GraphicPattern pattern)
        {
            // The end node carries the same pattern object, which lets a consumer match it to its
            // start, and fresh matrices instead of state.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndPatternTile);
            node.RenderingMatrix = new PdfMatrix();
            node.DisplayItem = pattern;
            node.CTM = new PdfMatrix();

            lastNode.Next = node;
            lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddRenderPattern(GraphicPath path, PdfRenderingGraphicsState state, PdfMatrix matrix, bool stroke)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.RenderPattern);
            // Position 0 is the path and position 1 is the fill or stroke pattern, chosen by the
            // stroke argument.
            node.DisplayItem = new object[2] { path, (stroke == false ? state.FillPattern : state.StrokePattern) };
            node.RenderingMatrix = matrix;
            node.CTM = new PdfMatrix(state.CTM);

            // Plain assignment here: 8 marks a stroke, 0 a fill, and no other bit survives.
            node.Flags = (stroke ? 8u : 0u);

            // Only width and miter limit are copied; join, cap and dash keep the StrokeContext
            // defaults.
            node.StrokeCtx = new StrokeContext();
            node.StrokeCtx.LineWidth = state.LineWidth;
            node.StrokeCtx.MiterLimit = state.MiterLimit;

            node.Alpha = (stroke ? state.StrokeAlpha : state.FillAlpha);

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddBeginSoftMask(double[] bounds, PdfRenderingGraphicsState state)
        {
            // Without a soft mask nothing is appended, so the chain gets no empty begin node.
            if (state.CopyDevice != null)
            {
                PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.BeginSoftMask);
                node.RenderingMatrix = new PdfMatrix();
                // Position 0 is the soft mask and position 1 is the bounds array.
                node.DisplayItem = new object[] { state.CopyDevice, bounds };
                node.CTM = new PdfMatrix(state.CTM);

                this.lastNode.Next = node;
                this.lastNode = node;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndSoftMask(PdfRenderingGraphicsState state)
        {
            // Uses the same test as AddBeginSoftMask, so the two pair up only if CopyDevice is
            // null or non-null at both calls.
            if (state.CopyDevice != null)
            {
                PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndSoftMask);
                node.RenderingMatrix = new PdfMatrix();
                node.DisplayItem = state.CopyDevice;
                node.CTM = new PdfMatrix(state.CTM);

                lastNode.Next = node;
                lastNode = node;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddSetSoftMask(PdfRenderingGraphicsState state)
        {
            // Unlike begin and end, this appends even when CopyDevice is null, storing null as the
            // item.
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.SetSoftMask);
            node.RenderingMatrix = new PdfMatrix();
            node.DisplayItem = state.CopyDevice;
            node.CTM = new PdfMatrix(state.CTM);

            lastNode.Next = node;
            lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddBeginGroup(double[] bounds, PdfRenderingGraphicsState state)
        {
            // The node is always built but appended only if the state has a soft mask or a real
            // blend mode.
            bool needed = false;

            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.BeginGroup);
            node.RenderingMatrix = new PdfMatrix();
            node.CTM = new PdfMatrix(state.CTM);
            node.DisplayItem = bounds;

            if (state.CopyDevice != null)
            {
                node.SoftMask = state.CopyDevice;
                needed = true;
            }

            // Both the default value and Unknown count as no blend mode.
            if (state.BlendMode != default(PdfBlendMode) && state.BlendMode != PdfBlendMode.Unknown)
            {
                node.BlendMode = state.BlendMode;
                needed = true;
            }

            if (needed)
            {
                this.lastNode.Next = node;
                this.lastNode = node;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndGroup(PdfRenderingGraphicsState state)
        {
            // The end node decides on its own from the state at this call, so a matching begin and
            // end are recorded only if both calls see the same answer.
            bool needed = false;

            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndGroup);
            node.RenderingMatrix = new PdfMatrix();
            node.CTM = new PdfMatrix(state.CTM);

            if (state.CopyDevice != null)
            {
                node.SoftMask = state.CopyDevice;
                needed = true;
            }

            if (state.BlendMode != default(PdfBlendMode) && state.BlendMode != PdfBlendMode.Unknown)
            {
                node.BlendMode = state.BlendMode;
                needed = true;
            }

            if (needed)
            {
                lastNode.Next = node;
                lastNode = node;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddBeginTransparencyGroup(double[] firstValues, double[] secondValues, PdfRenderingGraphicsState state, PdfMatrix matrix, PdfTransparencyGroup group)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.BeginTransparencyGroup);
            // The array stores secondValues before firstValues, the reverse of the parameter
            // order.
            node.DisplayItem = new object[] { group, secondValues, firstValues };
            node.RenderingMatrix = matrix;
            node.CTM = new PdfMatrix(state.CTM);

            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;

            this.lastNode.Next = node;
            this.lastNode = node;

            // After the node holds the group's alpha and blend mode, the state is reset to full
            // alpha, the default blend mode and no soft mask. This keeps the group's content from
            // being recorded with the group's effects again. StrokeAlpha and the soft mask are
            // cleared even though the node does not store them.
            state.FillAlpha = 1.0;
            state.StrokeAlpha = 1.0;
            state.BlendMode = default(PdfBlendMode);
            state.CopyDevice = null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndTransparencyGroup(PdfRenderingGraphicsState state, PdfTransparencyGroup group)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndTransparencyGroup);
            node.DisplayItem = group;
            node.RenderingMatrix = new PdfMatrix();
            node.CTM = new PdfMatrix();

            // Alpha and blend mode are read from the state as it is at the end call, which may
            // differ from what the begin node stored.
            node.Alpha = state.FillAlpha;
            node.BlendMode = state.BlendMode;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        internal virtual void AddRenderType3Text(PdfRenderingGraphicsState state, PdfMatrix matrix)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.RenderType3Text);
            node.RenderingMatrix = matrix;
            node.CTM = new PdfMatrix(state.CTM);
            // Needs state.Font and its FontProgram to be non-null; the item holds three values in
            // a fixed order.
            node.DisplayItem = new object[] { state.Font.FontProgram.IncreaseQueue, state.CheckProcess, state.RegisterView };
            node.ColorSpace = state.FillColorSpace;
            node.Color = state.FillColor;
            node.Alpha = state.FillAlpha;

            this.lastNode.Next = node;
            this.lastNode = node;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual int AddBeginType3Glyph(PdfStream glyphStream, PdfRenderingGraphicsState state, PdfMatrix matrix, PdfMatrix glyphMatrix)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.BeginType3Glyph);
            node.RenderingMatrix = matrix;
            node.CTM = new PdfMatrix(state.CTM);
            // Position 0 is the glyph stream, position 1 the font dictionary and position 2 the
            // glyph matrix.
            node.DisplayItem = new object[] { glyphStream, state.FontDictionary, glyphMatrix };
            node.ColorSpace = state.FillColorSpace;
            node.Color = state.FillColor;
            node.Alpha = state.FillAlpha;

            this.lastNode.Next = node;
            this.lastNode = node;

            // Returns 0 on every call, whatever the input.
            return 0;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual void AddEndType3Glyph(GlyphDisplayContext context)
        {
            PdfRenderNode node = new PdfRenderNode(Mivoza.Pdf.Rendering.Core.PdfRenderCommand.EndType3Glyph);
            node.RenderingMatrix = new PdfMatrix();
            node.CTM = new PdfMatrix();
            // The end node carries only the glyph context and fresh matrices, none of the state.
            node.DisplayItem = context;

            lastNode.Next = node;
            lastNode = node;
        }
    }
}
