/*
 * Represents the shading-paint operator, which writes a shading resource name before the operator.
 * When constructed internally with a dictionary container, it can also build and expose the
 * matching PdfShading on demand.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetShadingOperator : PdfContentStreamOperator
	{
		public PdfSetShadingOperator()
			: base(PdfContentStreamOperatorType.SetShading)
		{
		}
		/// <summary>
		/// Public construction supplies no container, so Shading then always returns null.
		/// </summary>
		public PdfSetShadingOperator(PdfCosName shadingID)
			: this(shadingID, null)
		{
		}

		internal PdfSetShadingOperator(PdfCosName shadingID, PdfCosDictionaryContainer dictionaryContainer)
			: base(PdfContentStreamOperatorType.SetShading)
		{
			this.shadingID = shadingID;
			this.dictionaryContainer = dictionaryContainer;
		}

		public PdfCosName ShadingID
		{
			get
			{
				return shadingID;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ShadingID");
				}
				shadingID = value;
			}
		}

		public PdfShading Shading
		{
			get
			{
				// The built shading is cached on the first successful read. While the container is
				// null, each read returns null without building anything.
				if (shading == null)
				{
					if (dictionaryContainer != null)
					{
						shading = PdfShading.FromDictionary(dictionaryContainer);
					}
				}
				return shading;
			}
		}

		PdfCosName shadingID;
		PdfCosDictionaryContainer dictionaryContainer;
		PdfShading shading;

		internal override void Write(Stream os)
		{
			// A null shading name suppresses the whole output, operator included.
			if (shadingID != null)
			{
				BookmarkHelper.WriteText(os, shadingID.Value);
				os.WriteByte((byte)' ');
				base.Write(os);
			}
		}
	}
}
