using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Collection of PdfVisualObject elements. Contains all visual objects on content stream.
    /// </summary>
    public class PdfVisualObjectCollection : ReadOnlyCollection<PdfVisualObject>
    {

		#region Constructor

		/// <summary>
		/// ReadOnlyCollection wraps the given list rather than copying it, so later changes to that
		/// list show through.
		/// </summary>
		internal PdfVisualObjectCollection(IList<PdfVisualObject> visualObjects)
			: base(visualObjects)
		{
		}

		#endregion

    }
}
