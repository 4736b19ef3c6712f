/*
 * Represents the stroke-colour operator that takes a plain array of numeric components and writes
 * them as numbers before the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorOperator : PdfContentStreamOperator
	{
		public PdfSetStrokeColorOperator()
			: base(PdfContentStreamOperatorType.SetStrokeColor)
		{

		}

		/// <summary>
		/// Stores the array as given. The ColorComponents setter's null check applies only to later
		/// assignments.
		/// </summary>
		public PdfSetStrokeColorOperator(Double[] colorComponents)
			: base(PdfContentStreamOperatorType.SetStrokeColor)
		{
			this.components = colorComponents;
		}

		public Double[] ColorComponents
		{
			get
			{
				return components;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ColorComponents");
				}
				components = value;
			}
		}

		Double[] components;

		internal override void Write(Stream os)
		{
			BookmarkHelper.WriteNumbers(os, components);
			base.Write(os);
		}
	}
}
