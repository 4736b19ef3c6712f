using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents Projected Co-ordinate system.
	/// </summary>
	public partial class PdfProjectedCoordinateSystem : PdfCoordinateSystem
	{
		#region "constructors"

		/// <summary>
		/// Initialize new instance.
		/// </summary>
		public PdfProjectedCoordinateSystem()
		{
			// The base class supplies cosCoodinateSystem, and this constructor only marks it as a
			// projected system.
			cosCoodinateSystem[PdfNames.Type] = PdfNames.PROJCS;
		}

		/// <summary>
		/// Initializes once PdfProjectedCoordinateSystem from details.
		/// </summary>
		/// <param name="cosDictionary"></param>
		internal PdfProjectedCoordinateSystem(PdfCosDictionary cosDictionary)
		{
			// The given dictionary is used as it is, with no check of its Type entry.
			cosCoodinateSystem = cosDictionary;
		}

		#endregion
	}
}
