/*
 * Holds one rendering command together with the drawing state it needs and a bounding box, and
 * links to the following node through Next. The second constructor copies an existing node.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Rendering.Core
{
	/// <summary>
	/// The debugger shows each node by its Command value.
	/// </summary>
	[DebuggerDisplay("{Command}")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfRenderNode
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderCommand Command;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object DisplayItem;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfMatrix RenderingMatrix;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfMatrix CTM;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfColorSpace ColorSpace;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] Color;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double Alpha;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicPattern Pattern;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public StrokeContext StrokeCtx;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfBlendMode BlendMode;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicSoftMask SoftMask;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public uint Flags;

		/// <summary>
		/// LLX, LLY, URX and URY form the box. The constructor sets them to ±999999, so a new
		/// node's box covers everything until it is narrowed, the reverse of the inverted seeds
		/// that GraphicPath.GetBounds starts from.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public double LLX;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double LLY;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double URX;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double URY;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderNode Next;

		/// <summary>
		/// Apart from the box and Command, every field keeps its default, with Flags explicitly
		/// zero.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderNode(PdfRenderCommand command)
		{
			Command = command;
			Flags = 0x0000;
			LLX = -999999;
			LLY = -999999;
			URX = 999999;
			URY = 999999;
		}

		/// <summary>
		/// Copies every field except Next, so the copy is unlinked. The Color array and any other
		/// reference-typed fields are shared with source rather than cloned.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderNode(PdfRenderNode source)
		{
			Command = source.Command;
			DisplayItem = source.DisplayItem;
			RenderingMatrix = source.RenderingMatrix;
			CTM = source.CTM;
			ColorSpace = source.ColorSpace;
			Color = source.Color;
			Alpha = source.Alpha;
			Pattern = source.Pattern;
			StrokeCtx = source.StrokeCtx;
			BlendMode = source.BlendMode;
			SoftMask = source.SoftMask;
			Flags = source.Flags;
			LLX = source.LLX;
			LLY = source.LLY;
			URX = source.URX;
			URY = source.URY;
		}
	}
}
