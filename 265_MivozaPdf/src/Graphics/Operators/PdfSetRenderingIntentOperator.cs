/*
 * Represents the operator that sets a rendering intent given as a name. The name is written before
 * the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRenderingIntentOperator : PdfContentStreamOperator
	{
		public PdfSetRenderingIntentOperator()
			: base(PdfContentStreamOperatorType.SetRenderingIntent)
		{

		}
		/// <summary>
		/// Stores the name as given. The null check in the RenderingIntent setter applies only to
		/// later assignments.
		/// </summary>
		public PdfSetRenderingIntentOperator(PdfCosName renderingIntent)
			: base(PdfContentStreamOperatorType.SetRenderingIntent)
		{
			this.intent = renderingIntent;
		}

		public PdfCosName RenderingIntent
		{
			get
			{
				return intent;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("RenderingIntent");
				}

				intent = value;
			}
		}

		PdfCosName intent;

		internal override void Write(Stream os)
		{
			// If the intent is null, neither the name nor the operator is written.
			if (intent != null)
			{
				BookmarkHelper.WriteText(os, intent.Value);
				os.WriteByte((byte)' ');
				base.Write(os);
			}
		}
	}
}
