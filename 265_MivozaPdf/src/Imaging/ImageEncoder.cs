using System.IO;
using System.ComponentModel;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Provides image data encoder base functionality.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImageEncoder
	{
		/// <summary>
		/// The width.
		/// </summary>
		protected int width;
		/// <summary>
		/// The height.
		/// </summary>
		protected int height;
		/// <summary>
		/// The bits per component.
		/// </summary>
		protected int bitsPerComponent;
		/// <summary>
		/// The input.
		/// </summary>
		protected Pdf.Core.PdfStream input;
		/// <summary>
		/// The image data provider.
		/// </summary>
		protected Pdf.Content.IImageDataProvider imageDataProvider;

		/// <summary>
		/// Initializes a new instance of the ImageEncoder class.
		/// </summary>
		/// <param name="width">The image width.</param>
		/// <param name="height">The image height.</param>
		/// <param name="input">The stream.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ImageEncoder(int width, int height, Mivoza.Pdf.Core.PdfStream input)
		{
			this.width = width;
			this.height = height;
			this.input = input;
		}

		/// <summary>
		/// Initializes a new instance of the ImageEncoder class.
		/// </summary>
		/// <param name="width">The image width.</param>
		/// <param name="height">The image height.</param>
		/// <param name="imageDataProvider">The image data provider.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ImageEncoder(int width, int height, Mivoza.Pdf.Content.IImageDataProvider imageDataProvider)
		{
			this.width = width;
			this.height = height;
			// This overload leaves input null, and bitsPerComponent stays 0 until it is set
			// explicitly.
			this.imageDataProvider = imageDataProvider;
		}

		/// <summary>
		/// Gets and sets the image width.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Gets and sets the image height.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Gets and sets bits per image component.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int BitsPerComponent
		{
			get { return bitsPerComponent; }
			// Not checked. Any value, including 0 or a negative number, is kept as given.
			set { bitsPerComponent = value; }
		}

		/// <summary>
		/// Gets and sets input PDF stream.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Mivoza.Pdf.Core.PdfStream Input
		{
			get { return input; }
			set { input = value; }
		}

		/// <summary>
		/// Encodes an instance into specified output stream.
		/// </summary>
		/// <param name="outputStream">The output stream.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Encode(Stream outputStream) { }
	}
}
