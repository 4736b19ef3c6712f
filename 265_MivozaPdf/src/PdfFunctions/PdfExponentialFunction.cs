/*
 * Evaluates a PDF exponential interpolation function, type 2, whose C0, C1 and N entries live in
 * the wrapped COS dictionary. Calculate clamps the first input to Domain, raises it to N and
 * blends C0 towards C1 for each output, then clamps each output to Range; OutputDimension decides
 * how many outputs there are.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.PdfFunctions
{
	public class PdfExponentialFunction : PdfFunction
	{
		#region constructors

		/// <summary>
		/// Wraps a dictionary read from a document without changing its entries.
		/// </summary>
		internal PdfExponentialFunction(PdfCosDictionary cosFunction)
			: base(cosFunction)
		{
		}

		public PdfExponentialFunction()
		{
			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
		}

		/// <summary>
		/// Defaults to domain 0 to 1, four output components each clamped to 0 to 1, exponent 1 and
		/// C0 all zero. C1 is left unset and reads as ones in Calculate.
		/// </summary>
		internal PdfExponentialFunction(bool isNew)
			: this()
		{
			//set default function attributes
			this.Domain = new double[] {0, 1};
			this.Range = new double[] {0, 1, 0, 1, 0, 1, 0, 1}; //minimum of four componemnts: r,g,b,a

			//set default exponential function values
			this.Exponent = 1;
			this.C0 = new double[4];

			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
		}

		/// <summary>
		/// Sets C0, C1, N and the function type but no Domain, so Calculate then uses the input
		/// unclamped.
		/// </summary>
		public PdfExponentialFunction(double[] c0, double[] c1, int exponent)
		{
			this.C0 = c0;
			this.C1 = c1;
			this.Exponent = exponent;

			this.CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
		}

		#endregion constructors

		#region exponential function properties

		public double[] C0
		{
			get
			{
				double[] result = null;

				PdfCosArray cosArray = this.CosDictionary[PdfNames.C0] as PdfCosArray;

				if (cosArray != null)
				{
					result = cosArray.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				if (value != null)
				{
					this.CosDictionary[PdfNames.C0] = new PdfCosArray(value);
				}
				else
				{
					this.CosDictionary[PdfNames.C0] = null;
				}
			}
		}

		public double[] C1
		{
			get
			{
				double[] result = null;

				PdfCosArray cosArray = this.CosDictionary[PdfNames.C1] as PdfCosArray;

				if (cosArray != null)
				{
					result = cosArray.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				if (value != null)
				{
					this.CosDictionary[PdfNames.C1] = new PdfCosArray(value);
				}
				else
				{
					this.CosDictionary[PdfNames.C1] = null;
				}
			}
		}

		public double Exponent
		{
			// Reads /N with 0 passed as the fallback; an exponent of 0 makes the power 1, so each
			// output equals C1 before clamping.
			get { return this.CosDictionary.ToggleOptions("/N", 0); }
			set { this.CosDictionary[PdfNames.N] = new PdfCosNumber(value); }
		}

		#endregion exponential function properties

		#region properities

		internal override int OutputDimension
		{
			get
			{
				// Range pairs decide first; without Range, C0's length, then C1's length, decide,
				// and 1 is the fallback.
				int result = base.OutputDimension; //get range dimensionality

				if (result == 0)
				{
					double[] c0 = this.C0;
					double[] c1 = this.C1;

					if (c0 != null)
					{
						result = c0.Length;
					}
					else if (c1 != null)
					{
						result = c1.Length;
					}
					else
					{
						result = 1;
					}
				}

				return result;
			}
		}

		#endregion properties

		#region methods
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double[] Calculate(double[] input)
		{
			// A missing C0 is treated as zeros, a missing C1 as ones, and a missing Range as 0 to 1
			// for each output.
			int N = this.OutputDimension;

			double[] c0 = this.C0;
			if (c0 == null)
			{
				c0 = new double[N];
			}

			double[] c1 = this.C1;
			if (c1 == null)
			{
				c1 = new double[N];
				for (int i = 0; i < c1.Length; i++)
				{
					c1[i] = 1;
				}
			}

			double[] range = this.Range;
			if (range == null)
			{
				range = new double[2 * N];

				for (int i = 0; i < range.Length; i = i + 2)
				{
					range[i] = 0;
					range[i + 1] = 1;
				}
			}

			double[] domain = this.Domain;
			double exponent = this.Exponent;

			// Only the first input is used, and only the first Domain pair clamps it.
			double x = input[0];
			if (domain != null && domain.Length >= 2)
			{
				x = x > domain[1] ? domain[1] : (x < domain[0]) ? domain[0] : x;
			}

			double d = Math.Pow(x, exponent);

			double[] result = new double[N];

			for (int i = 0; i < N; i++)
			{
				// Entries past the end of a shorter C0 or C1 count as 0, whereas a missing C1
				// counts as all ones.
				double c0Value = i < c0.Length ? c0[i] : 0;
				double c1Value = i < c1.Length ? c1[i] : 0;

				// With C0 [0], C1 [1], N 2 and input 0.5, d is 0.25 and the output is 0 + 0.25 ×
				// (1 − 0) = 0.25.
				result[i] = c0Value + (d * (c1Value - c0Value));

				// Outputs with no Range pair left in the array stay unclamped.
				if (2 * i + 1 < range.Length)
				{
					result[i] = (result[i] > (range[2 * i + 1])) ? (range[2 * i + 1]) : ((result[i] < (range[2 * i])) ? (range[2 * i]) : result[i]);
				}
			}

			return result;
		}

		#endregion methods
	}
}
