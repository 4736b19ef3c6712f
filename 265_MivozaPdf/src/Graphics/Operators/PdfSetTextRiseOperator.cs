using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
	public class PdfSetTextRiseOperator : PdfContentStreamOperator
	{
        double textRise;

        /// <exclude/>
        public PdfSetTextRiseOperator()
			: base(PdfContentStreamOperatorType.SetTextRise)
		{
		}

        /// <exclude/>
        public PdfSetTextRiseOperator(double textRise)
            : base(PdfContentStreamOperatorType.SetTextRise)
		{
			this.textRise = textRise;
		}

		/// <summary>
		/// This property reads and writes the rise value, even though its name is TextRendering.
		/// </summary>
		public double TextRendering
		{
			get
			{
				return textRise;
			}
			set
			{
				textRise = value;
			}
		}

		/// <summary>
		/// The single rise operand is written first, and then base.Write is called.
		/// </summary>
		internal override void Write(Stream stream)
		{
			NETStandard.BookmarkHelper.WriteNumbers(stream, this.textRise);
			base.Write(stream);
		}
	}
}
