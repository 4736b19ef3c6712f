using Mivoza.Pdf.Rendering.Core;
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using Mivoza.Pdf.Render.NETStandard;
	using System.ComponentModel;

	/// <summary>
	/// Represents a rendering surface, backed by an array of 32bit integers (ARGB).
	/// </summary>
	public partial class PdfIntRenderingSurface : PdfRenderingSurface
	{
		/// @private
		protected int[] bitmap;

		/// @private
		internal PdfIntRenderingSurface ()
		{
			scanlineRenderer = new Mivoza.Pdf.Render.NETStandard.ClientLayout (this);
		}

		/// <summary>
		/// Gets bitmap data.
		/// </summary>
		public int[] Bitmap
		{
			get { return bitmap; }
		}

		/// <summary>
		/// Sets color for all opaque pixels.
		/// </summary>
		/// <param name="argb">Color value in ARGB format.</param>
		public override void SetColorForOpaquePixels(int argb)
		{
			for (int i = 0; i < surfaceWidth * surfaceHeight; i++)
			{
				if ((bitmap[i] & 0xff000000) != 0L)
				{
					bitmap[i] = (int)((bitmap[i] & 0xff000000) + (argb & 0x00ffffff));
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
			byte b = 0;

			for (int i = 0; i < bitmap.Length; i++)
			{
				b = (byte)(bitmap[i] >> 24);
				b = (byte)((255 + (b * alpha)) >> 8);

				bitmap[i] = (b << 24) + (bitmap[i] & 0x00ffffff);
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
