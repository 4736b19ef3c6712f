/*
 * Wraps one point-data dictionary and converts its entries to and from .NET values: the Names
 * array becomes an array of point types, and the XPTS array of arrays becomes a jagged double
 * array. The public constructor builds a new dictionary with Type and Subtype set, while the
 * internal one adopts an existing dictionary without checking it. Properties read and write that
 * dictionary directly, so any holder of it sees the changes at once.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents datapoint as point cloud.
	/// </summary>
	public partial class PdfPointData
	{
		/// <summary>
		/// The only state; each property goes through this dictionary.
		/// </summary>
		private PdfCosDictionary m_cosDictionary;

		#region "constructors"

		/// <summary>
		/// Initializes new instance of PdfPointData.
		/// </summary>
		public PdfPointData()
		{
			m_cosDictionary = new PdfCosDictionaryContainer();
			m_cosDictionary[PdfNames.Type] = PdfNames.PtData;
			m_cosDictionary[PdfNames.Subtype] = PdfNames.Cloud;
		}

		/// <summary>
		/// Initializes new instance of PdfPointData.
		/// </summary>
		/// <param name="cosDictionary"></param>
		internal PdfPointData(PdfCosDictionary cosDictionary)
		{
			m_cosDictionary = cosDictionary;
		}

		#endregion

		#region "properties"

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return m_cosDictionary;
			}
		}

		/// <summary>
		/// Gets and sets optional array of point Types.
		/// </summary>
		public PdfPointDataType[] PointTypes
		{
			get
			{
				PdfPointDataType[] retVal = null;
				PdfCosArray cosArray = m_cosDictionary[PdfNames.Names] as PdfCosArray;
				// If Names is missing or is not an array, the getter returns null.
				if (cosArray != null)
				{
					retVal = new PdfPointDataType[cosArray.Length];
					for (int i = 0; i < retVal.Length; i++)
					{
						string cosString = cosArray.GetElementAsString(i);

						// Stored names are compared with their leading slash; an unrecognised name
						// leaves that slot at the enum's default value.
						if (cosString == "/LAT")
						{
							retVal[i] = PdfPointDataType.Latitude;
						}
						else if (cosString == "/LON")
						{
							retVal[i] = PdfPointDataType.Longitude;
						}
						else if (cosString == "/ALT")
						{
							retVal[i] = PdfPointDataType.Altitude;
						}
					}
				}
				return retVal;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("PointTypes");
				}

				PdfCosArray cosArray = new PdfCosArray();
				// Unrecognised values are skipped, so the stored array can be shorter than the
				// input; for example, three types with one unknown store two names.
				for (int i = 0; i < value.Length; i++)
				{
					if (value[i] == PdfPointDataType.Latitude)
					{
						cosArray.Add(PdfNames.LAT);
					}
					else if (value[i] == PdfPointDataType.Longitude)
					{
						cosArray.Add(PdfNames.LON);
					}
					else if (value[i] == PdfPointDataType.Altitude)
					{
						cosArray.Add(PdfNames.ALT);
					}
				}
				m_cosDictionary[PdfNames.Names] = cosArray;
			}
		}

		/// <summary>
		/// Gets and sets the extended points represented in this viewport.
		/// </summary>
		public double[][] ExtendedPoints
		{
			get
			{
				double[][] retVal = null;
				PdfCosArray cosArray = m_cosDictionary[PdfNames.XPTS] as PdfCosArray;
				if (cosArray != null)
				{
					// The result has the stored array's length, and an element that is not an
					// array leaves a null slot.
					retVal = new double[cosArray.Length][];
					for (int i = 0; i < cosArray.Length; i++)
					{
						PdfCosArray cosArray2 = cosArray[i] as PdfCosArray;
						if (cosArray2 != null)
						{
							retVal[i] = cosArray2.ToArrayOfDouble();
						}					
					}
				}
				return retVal;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("ExtendedPoints");
				}

				PdfCosArray cosArray = new PdfCosArray();
				m_cosDictionary[PdfNames.XPTS] = cosArray;
				for (int i = 0; i < value.Length; i++)
				{
					double[] cosArray2 = value[i];
					// Null rows are dropped, so {a, null, b} is stored and read back as two rows,
					// and later indexes shift down.
					if (cosArray2 != null)
					{
						cosArray.Add(new PdfCosArray(cosArray2));
					}
				}
			}
		}

		#endregion
	}
}
