/*
 * Holds a snapshot of one scanned image's properties, read from the unmanaged worker through its
 * instance id when the object is built. The constructor fetches X and Y resolution, width, height,
 * bits per pixel, pixel type and compression one after another. The read-only properties only
 * return those cached fields, so anything the worker changes afterwards is not seen here. Dispose
 * releases nothing; it only suppresses finalization.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Drarivan.TwainProSdk
{
	public class ScannedImageData : System.IDisposable
	{
		/* private variables */

		private float resolutionX;
		private float resolutionY;
		private int width;
		private int height;
		private int ibpp;
		private int pixelType;
		private int compression;
		private IntPtr twainDeviceId = IntPtr.Zero;



		/* constructors */

		/// <summary>
		/// The ScannedImageData Constructor.  This takes as a parameter the TwainWorker instance id.  
		/// This id is returned when the TwainWorker dll is first instantiated and allows us to work with multiple sessions of twain.
		/// </summary>
		/// <param name="instanceID">The unmanaged TwainWorker.dll id.</param>
		internal ScannedImageData( IntPtr instanceID )
		{
			// The id must be stored before the reads below, because every worker call is keyed by
			// it.
			this.twainDeviceId = instanceID;
			int returnCode = WorkerImports.WorkerGetIResX( this.twainDeviceId, out resolutionX );
			// A nonzero code is handed to ErrorHandler.HandleError, and the constructor has no
			// return of its own. If HandleError comes back, the next value is still read, and the
			// failed field keeps whatever the call wrote or its default of zero.
			if ( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetIResY( this.twainDeviceId, out resolutionY );
			if ( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetIWidth( this.twainDeviceId, out width );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetIHeight( this.twainDeviceId, out height );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetIBPP( this.twainDeviceId, out ibpp );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetIPixelType( this.twainDeviceId, out pixelType );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerGetICompression( this.twainDeviceId, out compression );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}		




		/* public properties */
		[Browsable( false )]
		[Description( "Returns the X resolution of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float ResolutionX
		{
			get	{ return this.resolutionX; }
		}

		[Browsable( false )]
		[Description( "Returns the Y resolution of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float ResolutionY
		{
			get { return this.resolutionY; }
		}

		[Browsable( false )]
		[Description( "Returns the width of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Width
		{
			get	{ return this.width; }
		}

		[Browsable( false )]
		[Description( "Returns the height of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Height
		{
			get	{ return this.height; }
		}
		
		[Browsable( false )]
		[Description( "Returns the bits per pixel of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BitsPerPixel
		{
			get	{ return this.ibpp; }
		}

		[Browsable( false )]
		[Description( "Returns the pixel type of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PixelType PixelType
		{
			// The raw int is cast to PixelType with no range check. A number outside the enum's
			// named members comes back unchanged as an unnamed PixelType value.
			get	{ return (PixelType)this.pixelType; }
		}

		[Browsable( false )]
		[Description( "Returns the compression of the image." )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScannedImageCompression Compression
		{
			// As with PixelType, the stored int is cast directly to ScannedImageCompression
			// without any validation.
			get	{ return (ScannedImageCompression)this.compression; }
		}

		/// <summary>
		/// Disposes the ScannedimageData
		/// </summary>		
		public void Dispose()
		{
			// No worker handle or memory is freed here; the instance id stays owned by whoever
			// created it.
			GC.SuppressFinalize(this);
		}
	}
}
