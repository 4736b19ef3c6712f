/*
 * Base for PDF functions that keep every attribute in a COS dictionary, so reading or writing a
 * property works on that dictionary directly. Domain and Range are stored as flat arrays of min
 * and max pairs, and the input and output counts are half their lengths. CreateFromCosFunction
 * chooses the subclass from the FunctionType entry, and Calculate returns null unless a subclass
 * overrides it.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using System.ComponentModel;

namespace Mivoza.Pdf.PdfFunctions
{
	public abstract class PdfFunction
	{
		#region members

		private PdfCosDictionary cosDictionary;

		#endregion members

		#region constructors

		internal PdfFunction(PdfCosDictionary cosFunction)
		{
			this.cosDictionary = cosFunction;
		}

		/// <summary>
		/// A new function starts with an empty dictionary container.
		/// </summary>
		public PdfFunction()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
		}

		#endregion constructors

		#region properties

		internal PdfCosDictionary CosDictionary
		{
			get { return this.cosDictionary; }
			set { this.cosDictionary = value; }
		}

		internal int InputDimension
		{
			get
			{
				if (this.Domain == null)
				{
					return 0;
				}

				// Integer division: Domain [0, 1, 0, 1] gives 2 inputs, and an odd length of 5
				// also gives 2.
				return this.Domain.Length / 2;
			}
		}

		internal virtual int OutputDimension
		{
			get
			{
				if (this.Range == null)
				{
					return 0;
				}

				return this.Range.Length / 2;
			}
		}

		#endregion properties

		#region function attributes

		public double[] Domain
		{
			get
			{
				double[] result = null;

				PdfCosArray domain = this.CosDictionary[PdfNames.Domain] as PdfCosArray;

				if (domain != null)
				{
					result = domain.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				// Unlike Range, Domain cannot be cleared; null throws instead of being stored.
				if (value == null)
				{
					throw new ArgumentNullException("Domain");
				}

				this.CosDictionary[PdfNames.Domain] = new PdfCosArray(value);
			}
		}

		public double[] Range
		{
			get
			{
				double[] result = null;

				PdfCosArray range = this.CosDictionary[PdfNames.Range] as PdfCosArray;

				if (range != null)
				{
					result = range.UnregisterDirectory();
				}

				return result;
			}
			set
			{
				if (value != null)
				{
					this.CosDictionary[PdfNames.Range] = new PdfCosArray(value);
				}
				else
				{
					this.CosDictionary[PdfNames.Range] = null;
				}
			}
		}

		#endregion function attributes

		#region methods
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PdfFunction CreateFromCosFunction(PdfCosDictionary cosFunction)
		{
			PdfFunction result = null;

			// -1 is passed as the fallback; it and any type other than 0, 2, 3 or 4 match no case,
			// so the result is null.
			switch (cosFunction.PublishAction("/FunctionType", -1))
			{
				#region sample
				case 0:
					result = new PdfSampleFunction(cosFunction);
					break;
				#endregion sample

				#region exponential interpolation
				case 2:
					result = new PdfExponentialFunction(cosFunction);
					break;
				#endregion exponential interpolation

				#region stitching
				case 3:
					result = new PdfStitchingFunction(cosFunction);
					break;
				#endregion stitching

				#region postscript
				case 4:
					result = new PdfPostScriptFunction(cosFunction);
					break;
				#endregion postscript
			}

			return result;
		}

		internal virtual void DisconnectOutline(PdfColorSpace colorSpace)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual double[] Calculate(double[] input)
		{
			return null;
		}
		#endregion methods
	}
}
