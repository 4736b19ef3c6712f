using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Defines the shading visual object.
    /// </summary>
    public partial class PdfShadingVisualObject : PdfVisualObject
    {

		#region Fields

		private string shadingID;
		private PdfShading shading;

		#endregion


		#region Constructor

		internal PdfShadingVisualObject(PdfContentStreamContainer owner)
			:base(owner)
		{
			// The type has to be set here, because the base constructor leaves it at its default,
			// Path.
			this.type = PdfVisualObjectType.Shading;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets shading ID.
		/// </summary>
		public string ShadingID
		{
			// ShadingID is kept next to the resolved Shading and can be set independently of it.
			get
			{
				return shadingID;
			}
			internal set
			{
				shadingID = value;
			}
		}

		/// <summary>
		/// Gets shading object.
		/// </summary>
		public PdfShading Shading
		{
			get
			{
				return shading;
			}
			internal set
			{
				shading = value;
			}
		}

		#endregion
    }
}
