using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents Viewport, which is used to specify and analyze geospatial data or objects.
	/// </summary>
	public class PdfViewport
	{
		/// <summary>
		/// The fields mirror entries in this dictionary, and each setter updates both together.
		/// </summary>
		private PdfCosDictionary m_cosDictionary;
		private PdfStandardRectangle m_bounds;
		private PdfMeasure m_measure;
		private PdfPointData m_pointData;

		/// <summary>
		/// Initializes new instance of PdfViewport.
		/// </summary>
		public PdfViewport()
		{
			m_cosDictionary = new PdfCosDictionaryContainer();
			m_cosDictionary[PdfNames.Type] = PdfNames.Viewport;
			// An empty rectangle is set through the property, so the new dictionary gets a BBox
			// entry right away.
			this.Bounds = new PdfStandardRectangle(0, 0, 0, 0);
		}

		/// <summary>
		/// Initializes new instance of PdfViewport from CosDictionary.
		/// </summary>
		/// <param name="cosDictionary"></param>
		internal PdfViewport(PdfCosDictionary cosDictionary)
		{
			m_cosDictionary = cosDictionary;
			PdfCosArray cosBounds = m_cosDictionary[PdfNames.BBox] as PdfCosArray;
			if (cosBounds != null)
			{
				// The rectangle wraps the existing array, so changes to it write straight into the
				// dictionary.
				m_bounds = new PdfStandardRectangle();
				m_bounds.CosArray = cosBounds;
			}
			PdfCosDictionary cosMesure = m_cosDictionary[PdfNames.Measure] as PdfCosDictionary;
			if (cosMesure != null)
			{
				// The Create factory decides which PdfMeasure subtype to return for this
				// dictionary.
				m_measure = PdfMeasure.Create(cosMesure);
			}
			PdfCosDictionary cosPointData = m_cosDictionary[PdfNames.PtData] as PdfCosDictionary;
			if (cosPointData != null)
			{
				m_pointData = new PdfPointData(cosPointData);
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return m_cosDictionary;
			}
		}

		/// <summary>
		/// Gets and sets the rectangle that represents whole area occupied by this viewport.
		/// </summary>
		public PdfStandardRectangle Bounds
		{
			get
			{
				return m_bounds;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Bounds");
				}
				m_bounds = value;
				m_cosDictionary[PdfNames.BBox] = m_bounds.CosArray;
			}
		}

		/// <summary>
		/// Gets and sets the name of this viewport.
		/// </summary>
		public string Name
		{
			get
			{
				// A missing Name gives null, and setting null removes the entry.
				return m_cosDictionary.GetStrValOrDefault("/Name", null);
			}
			set
			{
				if (value != null)
				{
					m_cosDictionary[PdfNames.Name] = new PdfCosString(value);
				}
				else
				{
					m_cosDictionary[PdfNames.Name] = null;
				}
			}
		}

		/// <summary>
		/// Gets and sets measurement dictionary, which provides measurement information for the content of that viewport.
		/// </summary>
		public PdfMeasure Measure
		{
			get
			{
				return m_measure;
			}
			set
			{
				m_measure = value;
				if (m_measure != null)
				{
					// The measure's dictionary is shared rather than copied, so one measure given
					// to two viewports is edited in both.
					m_cosDictionary[PdfNames.Measure] = m_measure.CosDictionary;
				}
				else
				{
					m_cosDictionary[PdfNames.Measure] = null;
				}
			}
		}

		/// <summary>
		/// Gets and sets the point data of this viewport.
		/// </summary>
		public PdfPointData PointData
		{
			get
			{
				return m_pointData;
			}
			set
			{
				m_pointData = value;
				if (m_pointData != null)
				{
					m_cosDictionary[PdfNames.PtData] = m_pointData.CosDictionary;
				}
				else
				{
					m_cosDictionary[PdfNames.PtData] = null;
				}
			}
		}
	}
}
