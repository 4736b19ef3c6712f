/*
 * Represents the operator that applies a named graphics-state resource. Only the name is stored,
 * and it is written before the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGraphicsStateOperator : PdfContentStreamOperator
	{
		public PdfSetGraphicsStateOperator()
			: base(PdfContentStreamOperatorType.SetGraphicsState)
		{

		}

		/// <summary>
		/// Unlike the GraphicsStateID setter, this constructor does not reject null.
		/// </summary>
		public PdfSetGraphicsStateOperator(PdfCosName graphicsStateID)
			: base(PdfContentStreamOperatorType.SetGraphicsState)
		{
			this.graphicsStateID = graphicsStateID;
		}

		public PdfCosName GraphicsStateID
		{
			get
			{
				return graphicsStateID;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("GraphicsStateID");
				}
				graphicsStateID = value;
			}
		}

		PdfCosName graphicsStateID;

		internal override void Write(Stream os)
		{
			// A null name suppresses the whole output, including the operator.
			if (graphicsStateID != null)
			{
				BookmarkHelper.WriteText(os, graphicsStateID.Value);
				os.WriteByte((byte)' ');
				base.Write(os);
			}
		}
	}
}
