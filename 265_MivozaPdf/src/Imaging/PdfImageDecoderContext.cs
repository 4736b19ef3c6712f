using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Provides PdfImage class decoding functionality.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfImageDecoderContext
	{
		/// <summary>
		/// Initializes a new instance of the PdfImageDecoderContext class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfImageDecoderContext()
		{
			// Starts as an empty array, not null, so readers can take Length without checking for
			// null.
			m_buffer = new byte[0];
			m_decodeForRendering = false;
			m_decodeForNextGenEngine= false;
			m_decodeForNextGenNativeEngine = false;
			// m_useBuffer and m_alignStrideTo4Bytes are not set here, but they start false as
			// default field values, the same as the flags set explicitly.
			m_decodeToBgra = false;
		    m_force32BitImages = false;
		    m_isNativeJpegSupportAvailable = false;
		}

		byte[] m_buffer;
		
		/// <summary>
		/// Gets or sets temporary buffer for native images.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte[] Buffer 
		{
			get { return m_buffer; }
			set { m_buffer = value; }
		}

		bool m_useBuffer;

		/// <summary>
		/// Gets and sets a value determining whether to use a buffer for native first-level images loading.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool UseBuffer
		{
			get {return m_useBuffer;}
			set {m_useBuffer = value;}
		}

		bool m_decodeForRendering;

		/// <summary>
		/// Gets or sets a value indicating whether to decompress at quarter scale JPEG and JPEG2000 images.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DecodeForRendering
		{
			get {return m_decodeForRendering;}
			set {m_decodeForRendering = value;}
		}

		bool m_isNativeJpegSupportAvailable;

		/// <summary>
		/// Gets or sets a value indicating whether native JPEG support is available.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsNativeJpegSupportAvailable
		{
			get {return m_isNativeJpegSupportAvailable;}
			set {m_isNativeJpegSupportAvailable = value;}
		}

		bool m_decodeForNextGenEngine;

		/// <summary>
		/// Gets or sets a value indicating whether to decode images for new generation rendering engine.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DecodeForNextGenEngine
		{
			get {return m_decodeForNextGenEngine;}
			set {m_decodeForNextGenEngine = value;}
		}

		bool m_decodeForNextGenNativeEngine;

		/// <summary>
		/// Gets or sets a value indicating whether to decode images for new generation native rendering engine.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DecodeForNextGenNativeEngine
		{
			get {return m_decodeForNextGenNativeEngine;}
			set {m_decodeForNextGenNativeEngine = value;}
		}

		bool m_decodeToBgra;

		/// <summary>
		/// Gets or sets a value indicating whether to decode and convert images into Bgra32 format.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DecodeToBgra
		{
			get {return m_decodeToBgra;}
			set {m_decodeToBgra = value;}
		}

		/// <summary>
		/// When true, each row's stride is rounded up to a multiple of 4. For example, 3 bytes per
		/// pixel at width 5 gives 15 bytes, padded to 16.
		/// </summary>
		bool m_alignStrideTo4Bytes;

		/// <summary>
		/// Gets or sets a value indicating whether to return image buffer data stride with rounding to 4 byte boundary.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool AlignStrideTo4Bytes
		{
			get {return m_alignStrideTo4Bytes;}
			set {m_alignStrideTo4Bytes = value;}
		}

	    bool m_force32BitImages;

        /// <summary>
        /// Gets or sets a value indicating whether to force 32-bit images.
        /// </summary>
	    [EditorBrowsable(EditorBrowsableState.Never)]
	    public bool Force32BitImages
	    {
	        get { return m_force32BitImages; }
	        set { m_force32BitImages = value; }
	    }
	}
}
