using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// This is a measuring method based on rectilinear (x,y) coordinates.
	/// </summary>
	public partial class PdfRectilinearMeasure : PdfMeasure
	{
		#region members

		/// <summary>
		/// These fields are only set through the setters, so an instance built from an existing
		/// dictionary returns null here even when the entries exist.
		/// </summary>
		private PdfNumberFormatCollection m_x;
		private PdfNumberFormatCollection m_y;
		private PdfNumberFormatCollection m_distance;
		private PdfNumberFormatCollection m_area;
		private PdfNumberFormatCollection m_angle;
		private PdfNumberFormatCollection m_slope;

		#endregion

		/// <summary>
		/// Initializes instance of PdfRectilinearMeasure.
		/// </summary>
		public PdfRectilinearMeasure()
		{
			cosMeasure[PdfNames.Subtype] = PdfNames.RL;
		}

		/// <summary>
		/// Initializes instance of PdfRectilinearMeasure.
		/// </summary>
		internal PdfRectilinearMeasure(PdfCosDictionary cosDictionary)
		{
			cosMeasure = cosDictionary;
		}

		/// <summary>
		/// Gets and sets string that represents the scale ratio of PDF units to user units.
		/// </summary>
		public string ScaleRatio
		{
			get
			{
				// A missing R entry gives null.
				return cosMeasure.GetStrValOrDefault("/R", null);
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("ScaleRatio");
				}
				else
				{		
					cosMeasure[PdfNames.R] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets a number format for X axis values.
		/// </summary>
		public PdfNumberFormatCollection X
		{
			get
			{
				return m_x;
			}
			set
			{
				// X, Distance and Area refuse null, while Y, Angle and Slope accept it and clear
				// their entry.
				if (value == null)
				{
					throw new System.ArgumentNullException("X");
				}
				m_x = value;
				// The collection's own array is stored, not a copy, so later changes to the
				// collection show up in the dictionary.
				cosMeasure[PdfNames.X] = m_x.CosArray;
			}
		}

		/// <summary>
		/// Gets and sets a number format for Y axis values.
		/// </summary>
		public PdfNumberFormatCollection Y
		{
			get
			{
				return m_y;
			}
			set
			{
				m_y = value;
				if (m_y != null)
				{
					cosMeasure[PdfNames.Y] = m_y.CosArray;
				}
				else
				{
					// Setting an entry to null is used here to clear Y from the dictionary.
					cosMeasure[PdfNames.Y] = null;
				}
			}
		}

		/// <summary>
		/// Gets and sets a number format for distances along arbitrary direction in the X-Y plane.
		/// </summary>
		public PdfNumberFormatCollection Distance
		{
			get
			{
				return m_distance;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Distance");
				}
				m_distance = value;
				cosMeasure[PdfNames.D] = m_distance.CosArray;
			}
		}

		/// <summary>
		/// Gets and sets a number format for areas within the X-Y plane.
		/// </summary>
		public PdfNumberFormatCollection Area
		{
			get
			{
				return m_area;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Area");
				}
				m_area = value;
				cosMeasure[PdfNames.A] = m_area.CosArray;
			}
		}

		/// <summary>
		/// Gets and sets a number format for angles relative to the X axis.
		/// </summary>
		public PdfNumberFormatCollection Angle
		{
			get
			{
				return m_angle;
			}
			set
			{
				m_angle = value;
				if (m_angle != null)
				{
					cosMeasure[PdfNames.T] = m_angle.CosArray;
				}
				else
				{
					cosMeasure[PdfNames.T] = null;
				}
			}
		}

		/// <summary>
		/// Gets and sets a number format for slopes.
		/// </summary>
		public PdfNumberFormatCollection Slope
		{
			get
			{
				return m_slope;
			}
			set
			{
				m_slope = value;
				if (m_slope != null)
				{
					cosMeasure[PdfNames.S] = m_slope.CosArray;
				}
				else
				{
					cosMeasure[PdfNames.S] = null;
				}
			}
		}

		/// <summary>
		/// Gets the (x,y) origin of the coordinate system in which other coordinates in this measurement dictionary are expressed.
		/// </summary>
		public PdfPoint Origin
		{
			get
			{
				// Null is returned when O is missing or does not hold exactly two numbers.
				PdfPoint retVal = null;
				PdfCosArray cosNumbers = cosMeasure[PdfNames.O] as PdfCosArray;
				if (cosNumbers != null)
				{
					double[] numbers = cosNumbers.ToArrayOfDouble();
					if (numbers.Length == 2)
					{
						retVal = new PdfPoint(numbers[0], numbers[1]);
					}
				}
				return retVal; 
			}
		}

		/// <summary>
		/// Gets and sets the factor that converts the largest units along the Y axis to the largest units along the X axis.
		/// </summary>
		public double CXY
		{
			get
			{
				// A missing CXY entry reads as 0.
				return cosMeasure.GetNumberValue("/CXY", 0);
			}
			set
			{
				cosMeasure[PdfNames.CXY] = new PdfCosNumber(value);
			}
		}
	}
}
