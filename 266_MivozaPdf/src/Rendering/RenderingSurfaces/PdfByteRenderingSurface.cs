using Mivoza.Pdf.Rendering.Core;
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using Mivoza.Pdf.Render.NETStandard;
	using System.ComponentModel;

	/// <summary>
	/// Represents a rendering surface, backed by an array of bytes. Each pixels is defined using 4 bytes.
	/// </summary>
	public partial class PdfByteRenderingSurface : PdfRenderingSurface
	{
		/// @private
		protected byte[] bitmap;

		/// @private
		internal PdfByteRenderingSurface ()
		{
			scanlineRenderer = new Mivoza.Pdf.Render.NETStandard.PageInvoker (this);
		}

		/// <summary>
		/// Gets bitmap data.
		/// </summary>
		public byte[] Bitmap
		{
			get { return bitmap; }
		}

		/// <summary>
		/// Sets color for all opaque pixels.
		/// </summary>
		/// <param name="argb">Color value in ARGB format.</param>
		public override void SetColorForOpaquePixels(int argb)
		{
			byte[] color = new byte[] { (byte)((argb >> 16) & 0xff), (byte)((argb >> 8) & 0xff), (byte)(argb & 0xff) };

			for (int i = 0; i < surfaceWidth * surfaceHeight * 4; i += 4)
			{
				if (bitmap[i + 3] != 0)
				{
					System.Buffer.BlockCopy(color, 0, bitmap, i, 3);
				}
			}
		}

		#if __UNIFIED__
		/// @private
		public override void AdjustAlpha(byte alpha)
		#else
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AdjustAlpha(byte alpha)
		#endif
		{
			for (int i = 0; i < bitmap.Length; i += 4)
			{
				bitmap[i + 3] = (byte)(((255 + (bitmap[i + 3] * alpha)) >> 8));
			}
		}

		/// @private
		internal override void PostRender() 
		{
			PostRenderBitmap();
		}

		/// @private
		internal virtual void PostRenderBitmap()
		{

		}
	}
}
