using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Drarivan.HdibMethods;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Wraps the current image of one TwainWorker session. Every call goes through twainDeviceId,
	/// so the object only reflects the image the session currently holds.
	/// </summary>
	public class ScannedImage : System.IDisposable
	{
		/* private variables */

		private ScannedImageData scannedImageData;
		private IntPtr twainDeviceId = IntPtr.Zero;



		/* constructors */

		/// <summary>
		/// The ScannedImage constructor.  The InstanceID is the unmanaged TwainWorker.dll id.  This is passed to the ScannedImage Constructor.
		/// </summary>
		/// <param name="instanceID">The unmanaged TwainWorker.dll id.</param>
		internal ScannedImage( IntPtr instanceID )
		{
			this.twainDeviceId = instanceID;
			// The image data is read once, here, so later changes to the session's image are not
			// reflected in ScannedImageData.
			this.scannedImageData = new Drarivan.TwainProSdk.ScannedImageData( instanceID );
		}		





		/* public properties */

		/// <summary>
		/// A reference to the ScannedImageData class.  This class allows access to some of the properties of the scanned image.
		/// </summary>
		[Browsable(false)]
		public ScannedImageData ScannedImageData
		{
			get
			{
				return this.scannedImageData;
			}
		}




		/* public methods */

		/// <summary>
		/// This function will convert the image to a HDIB.
		/// Currently, TwainPro will only convert an image to an HDIB in BlackAndWhite or color.  If the compression is Group3FAX, Group4FAX, JBIG compression,
		/// the call will fail.  If the image is not in one of these formats, TwainPro will convert to one of these formats.
		/// Proper error checking needs to take place to see if PixelType is not Gray/BW or RGB and if compression is not Group3FAX, Group4FAX, or JBig.		
		/// </summary>
		/// <returns>returns an Windows HDIB that represents the image</returns>
		public IntPtr ToHdib()
		{
			IntPtr returnVal;
			// The literal 3931 is passed where the private overload passes an
			// ExpectedPrivateToHdibMethods value, so it selects the conversion method in the same
			// way.
			int returnCode = WorkerImports.WorkerGethDib( this.twainDeviceId, out returnVal, 3931 );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			
			// Keeps this object reachable until the unmanaged call has returned, so it is not
			// collected while the worker still uses the session id.
			GC.KeepAlive( this );
			return returnVal;
		}

		/// <summary>
		/// This function will convert the image to a HDIB.
		/// Currently, TwainPro will only convert an image to an HDIB in BlackAndWhite or color.  If the compression is Group3FAX, Group4FAX, JBIG compression,
		/// the call will fail.  If the image is not in one of these formats, TwainPro will convert to one of these formats.
		/// Proper error checking needs to take place to see if PixelType is not Gray/BW or RGB and if compression is not Group3FAX, Group4FAX, or JBig.		
		/// </summary>
		/// <returns>returns an Windows HDIB that represents the image</returns>
		IntPtr ToHdib( Drarivan.HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods method )
		{
			IntPtr returnVal;
			// The enum is cast to int because the worker takes the method selector as a plain
			// integer.
			int returnCode = WorkerImports.WorkerGethDib( this.twainDeviceId, out returnVal, (int)method );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			
			GC.KeepAlive( this );
			return returnVal;
		}
		/// <summary>
		/// Transfers an image to another file format.  The destination can be from the following items:
		/// hDib or Windows.Bitmap.  If object is not matching these criteria, the call will fail.
		/// This function will take the hDib image to the specified file type format.  It will delete the hDib image.
		/// </summary>
		/// <param name="Destination">The destination to where you want to transfer ( Bitmap or HDIB )</param>
		public void TransferTo( object Destination )
		{
			// The conversion and the choice of Bitmap or HDIB destination happen in HdibMethods,
			// which receives this image.
			HdibMethods.HdibMethods.TransferTo( this, Destination );
		}

		/// <summary>
		/// Copies an image to another file format.  The destination can be from the following items:
		/// hDib or Windows.Bitmap.  If object is not matching these criteria, the call will fail.
		/// This function will take the hDib image to the specified file type format.  It will not delete
		/// the hDib image.
		/// </summary>
		/// <param name="Destination">The destination to where you want to transfer ( Bitmap or HDIB )</param>
		public void CopyTo( object Destination )
		{
			HdibMethods.HdibMethods.CopyTo( this, Destination );
		}

		/// <summary>
		/// This function will save the original image from the source to the Stream.  This will not convert the scanned image
		/// at all and will simply write what is in the memory to the Stream.
		/// This call is for streaming.
		/// </summary>
		/// <param name="stream"></param>
		public void SaveSourceCompressedImageToStream( Stream stream )
		{
			IntPtr returnVal = IntPtr.Zero;
			// The returned handle belongs to the caller, and WriteStream unlocks and frees it, so
			// it must not be used after that call.
			int returnCode = WorkerImports.WorkerGetSourceCompressedImage( this.twainDeviceId, out returnVal );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			else
			{
				// Only reached on success, so WriteStream never gets the zero handle that
				// returnVal starts with.
				WriteStream( stream, returnVal );
			}
		}

		/// <summary>
		/// This function will save the original image from the source to the file.  This will not convert the scanned image
		/// at all and will simply write what is in the memory to the file.
		/// </summary>
		/// <param name="filename"></param>
		public void SaveSourceCompressedImageToFile( string filename )
		{
			int returnCode = WorkerImports.WorkerSaveSourceToFile( this.twainDeviceId, filename );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}

		/// <summary>
		/// This function will save the image to the Stream.
		/// This call is for streaming.
		/// <para>This method has been replaced with the overloaded SaveToStream(Stream, SaveOptions) method.</para>
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="theFormat"></param>
		[System.Obsolete("Deprecated, please use SaveToStream(System.IO.Stream stream, SaveOptions saveOptions) or SaveSourceCompressedImageToStream(System.IO.Stream stream) instead.")]
		public void SaveStream( Stream stream, ScannedImageFormat theFormat )
		{
			IntPtr returnVal = IntPtr.Zero;

			// The file type has to be set before the image is fetched, because the fetch encodes
			// in the current save type. On failure the method returns rather than fetching in a
			// stale format.
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int)theFormat );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				return;
			}
			
			returnCode = WorkerImports.WorkerGetCompressedImageBroken( this.twainDeviceId, out returnVal );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			else
			{
				WriteStream( stream, returnVal );
			}
		}

		/// <summary>
		/// Saves the image to a stream.
		/// </summary>
		/// <param name="stream">The stream to save the image to.</param>
		/// <param name="saveOptions">The options to use when saving the image.</param>
		public void SaveToStream( Stream stream, SaveOptions saveOptions )
		{
			IntPtr unmanagedMemHandle = IntPtr.Zero;
			bool isTiff = false;
			// These values are read without calling FillData first, unlike SaveToFile, so they
			// hold whatever FtpOptions held already.
			int returnCode = WorkerImports.WorkerSetFTPUserName( this.twainDeviceId, saveOptions.FtpOptions.GetUserName() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			// Each setter's failure is reported but does not stop the save, so the later steps
			// still run after an error that HandleError does not throw.
			returnCode = WorkerImports.WorkerSetFTPPassword( this.twainDeviceId, saveOptions.FtpOptions.GetPassword() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetProxyServer( this.twainDeviceId, saveOptions.FtpOptions.GetProxy() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			switch( saveOptions.Format )
			{
				case ScannedImageFormat.Default:
					// A stream has no file name to infer a format from, so Default cannot be
					// resolved here and is rejected.
					throw new FileCreateException( 7005, "Can't create file." );
				case ScannedImageFormat.Tiff:
					isTiff = true;
					SetSaveOptionsTiff( saveOptions );
					break;
				case ScannedImageFormat.Bmp:
					SetSaveOptionsBmp( saveOptions );
					break;
				case ScannedImageFormat.Jpeg:
					SetSaveOptionsJpeg( saveOptions );
					break;
				case ScannedImageFormat.Pic:
					SetSaveOptionsPic( saveOptions );
					break;
				case ScannedImageFormat.Pdf:
					SetSaveOptionsPdf( saveOptions );
					break;
				case ScannedImageFormat.Png:
					SetSaveOptionsPng( saveOptions );
					break;
			}
			// Must come after the format switch, since the worker encodes with the options the
			// SetSaveOptions methods just pushed.
			returnCode = WorkerImports.WorkerGetTwainProCompressedImage( this.twainDeviceId, out unmanagedMemHandle );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			else
			{
				WriteStream( stream, unmanagedMemHandle );
			}

			// For TIFF the worker reports where it wrote the IFD. It is stored back into the
			// options so a later save can append another page at that offset.
			if( isTiff )
			{
				int IFDSaveOffset = 0;
				returnCode =  WorkerImports.WorkerGetSaveIFDOffset( this.twainDeviceId, out IFDSaveOffset );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
				// This runs even when the offset query failed, in which case the offset is stored
				// as 0.
				saveOptions.Tiff.IFDOffset = IFDSaveOffset;
			}
		}

		/// <summary>
		/// Writes an unmanaged memory buffer to a stream.
		/// </summary>
		/// <param name="stream">The stream to write the image to.</param>
		/// <param name="hGlobal">The unmanaged memory handle holding the image.</param>
		static void WriteStream( Stream stream, IntPtr hGlobal )
		{
			// Counts the bytes already copied, so the remainder is bufLength minus totalWritten.
			int totalWritten = 0;//byte count to keep track of what's being written to the end steam
			IntPtr pIntPtr = IntPtr.Zero;
			Int32 bufLength = 0;
			// If the lock fails nothing is written, but the buffer is still freed below.
			if( WorkerImports.WorkerLockBuffer( hGlobal, out pIntPtr, out bufLength ) == 0 )
			{
				// Copy the unmanaged memory into managed memory
				byte[] outputBuffer = new byte[ 64000 ];
				// The first chunk is the smaller of the buffer size and the total. For example,
				// 150000 bytes are written as 64000, 64000 and then 22000, after which writeSize
				// reaches 0 and the loop ends.
				int writeSize = ( 64000 >= bufLength ) ? bufLength : 64000;
				
				// A zero-length buffer skips the loop entirely.
				while( writeSize != 0 )
				{
					Marshal.Copy( pIntPtr, outputBuffer, 0, writeSize );
					stream.Write( outputBuffer, 0, writeSize );
					totalWritten += writeSize;

					//tracking how many bytes are left	
					pIntPtr = ( IntPtr.Size == 4 ) ? new IntPtr( pIntPtr.ToInt32() + writeSize ) : new IntPtr( pIntPtr.ToInt64() + writeSize );
					//IntPtr is a 64 bit integer type starting with 64bit platform
					
					int Bytesleft = ( bufLength - totalWritten );
					writeSize = ( Bytesleft >= 64000 ) ? 64000 : Bytesleft;
				}
			}

			// This is reached on every path, so the handle is always released once it has been
			// passed in, whether or not the lock succeeded.
			WorkerImports.WorkerUnlockAndFreeBuffer( hGlobal );
			return;
		}

		/// <summary>
		/// This function will return an unmanaged windows bitmap handle.
		/// </summary>
		/// <returns></returns>
		public IntPtr ToHbitmap()
		{
			IntPtr bitmap = IntPtr.Zero;
			// The caller receives the raw GDI handle and owns it. Unlike in ToBitmap, nothing here
			// releases it.
			int returnCode = WorkerImports.WorkerGethBitmap( this.twainDeviceId, out bitmap );
			if ( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			GC.KeepAlive( this );
			return bitmap;
		}

		/// <summary>
		/// This function will return a managed Windows.Drawing.Bitmap object;  do not call for images with an alpha channel
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Bitmap ToBitmap()
		{
			// Stays null if the worker fails and HandleError returns without throwing.
			System.Drawing.Bitmap bmp = null; ;
			IntPtr hBitmap = IntPtr.Zero;
			int returnCode = WorkerImports.WorkerGethBitmap( this.twainDeviceId, out hBitmap );
			if ( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			else
			{
				// FromHbitmap copies the pixels into a new Bitmap, so the GDI handle can be
				// released right afterwards.
				bmp = System.Drawing.Image.FromHbitmap( hBitmap );
				// The resolution is not carried by the HBITMAP, so it is copied from the scan data
				// to keep the DPI.
				bmp.SetResolution(this.ScannedImageData.ResolutionX, this.scannedImageData.ResolutionY);

				//Clean it up--the underlying GDI functions give you ownership of the resource
				returnCode = WorkerImports.WorkerDisposeGDIResource( this.twainDeviceId, hBitmap );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
			}

			return bmp;
		}

		/// <summary>
		/// This function will cancel the twain transfer and put the current image on the clipboard.  The image buffer is a packed dib, which can be accessed with most windows compliant applications.
		/// </summary>
		public void CopyToClipboard()
		{
			int returnCode  = WorkerImports.WorkerCopyToClipboard( this.twainDeviceId );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			return;			
		}

		/// <summary>
		/// This function will put the current image on the clipboard.  The image buffer is a packed dib, which can be accessed with most windows compliant applications.  The current image will be destroyed.
		/// </summary>
		public void CutToClipboard()
		{
			int returnCode  = WorkerImports.WorkerCutToClipboard( this.twainDeviceId );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			return;		
		}
		/// <summary>
		/// This method is deprecated and will not be supported in future releases. Please use SaveToFile(String filename) or SaveSourceCompressedImageToFile(String filename) instead.
		/// </summary>
		/// <param name="filename"></param>
		[System.Obsolete("Deprecated, please use SaveToFile(System.String filename) or SaveSourceCompressedImageToFile(System.String filename) instead.")]
		public void SaveFile (string filename)
		{
			SaveOptions saveOptions = new SaveOptions();
			SaveFile(filename, saveOptions);
		}

		/// <summary>
		/// This function will take save the image.  Can save as to a BMP, JPEG, TIFF, and PIC file.
		/// </summary>
		/// <param name="filename"></param>
		public void SaveToFile (string filename)
		{
			SaveOptions saveOptions = new SaveOptions();
			SaveToFile (filename, saveOptions);
		}

		/// <summary>
		/// Save the image to a file.
		/// </summary>
		/// <param name="filename">The file to save the image to.</param>
		/// <param name="saveOptions">The options to use when saving the image.</param>
		public void SaveToFile( string filename, SaveOptions saveOptions )
		{
			bool isTiff = false;
			// FillData prepares the FTP values before the getters read them.
			saveOptions.FtpOptions.FillData();
			int returnCode = WorkerImports.WorkerSetFTPUserName( this.twainDeviceId, saveOptions.FtpOptions.GetUserName() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetFTPPassword( this.twainDeviceId, saveOptions.FtpOptions.GetPassword() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetProxyServer( this.twainDeviceId, saveOptions.FtpOptions.GetProxy() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			
			switch( saveOptions.Format )
			{
				case ScannedImageFormat.Default:
					// This needs a name of at least four characters ending in a dot and a
					// three-letter extension. ".tiff" and ".jpeg" end in "tiff" and "jpeg", so
					// they fall through to the exception, and a name shorter than four characters
					// throws from Substring.
					switch( filename.Substring( filename.Length - 4 ).ToLower() )
					{
						case ".jpg":
							SetSaveOptionsJpeg( saveOptions );
							break;
						case ".pdf":
							SetSaveOptionsPdf( saveOptions );
							break;
						case ".tif":
							isTiff = true;
							SetSaveOptionsTiff( saveOptions );
							break;
						case ".bmp":
							SetSaveOptionsBmp( saveOptions );
							break;
						case ".pic":
							SetSaveOptionsPic( saveOptions );
							break;
						case ".png":
							SetSaveOptionsPng( saveOptions );
							break;
						default:
							throw new FileCreateException( 7005, "Can't create file." );
					}
					break;
				case ScannedImageFormat.Tiff:
					isTiff = true;
					SetSaveOptionsTiff( saveOptions );
					break;
				case ScannedImageFormat.Bmp:
					SetSaveOptionsBmp( saveOptions );
					break;
				case ScannedImageFormat.Jpeg:
					SetSaveOptionsJpeg( saveOptions );
					break;
				case ScannedImageFormat.Pic:
					SetSaveOptionsPic( saveOptions );
					break;
				case ScannedImageFormat.Pdf:
					SetSaveOptionsPdf( saveOptions );
					break;
				case ScannedImageFormat.Png:
					SetSaveOptionsPng( saveOptions );
					break;
			}

			// Must run after the format switch, since the file is written with the options just
			// set.
			returnCode = WorkerImports.WorkerSaveTwainProCompressedFile( this.twainDeviceId, filename );
			if ( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			if( isTiff )
			{
				int IFDSaveOffset = 0;
				returnCode =  WorkerImports.WorkerGetSaveIFDOffset( this.twainDeviceId, out IFDSaveOffset );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
				// Updating the offset lets the next multipage TIFF save continue from this one.
				saveOptions.Tiff.IFDOffset = IFDSaveOffset;
			}
		}

		/// <summary>
		/// This method is deprecated and will not be supported in future releases. Please use SaveToFile(String filename, SaveOptions saveOptions) or SaveSourceCompressedImageToFile(String filename) instead.
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="saveOptions"></param>
		[System.Obsolete("Deprecated, please use SaveToFile(System.String filename, SaveOptions saveOptions) or SaveSourceCompressedImageToFile(System.String filename) instead.")]
		public void SaveFile (string filename, SaveOptions saveOptions)
		{
			bool isTiff = false;
			saveOptions.FtpOptions.FillData();
			int returnCode = WorkerImports.WorkerSetFTPUserName( this.twainDeviceId, saveOptions.FtpOptions.GetUserName() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetFTPPassword( this.twainDeviceId, saveOptions.FtpOptions.GetPassword() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetProxyServer( this.twainDeviceId, saveOptions.FtpOptions.GetProxy() );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			
			switch( saveOptions.Format )
			{
				case ScannedImageFormat.Default:
					switch( filename.Substring( filename.Length - 4 ).ToLower() )
					{
						case ".jpg":
							SetSaveOptionsJpeg( saveOptions );
							break;
						case ".pdf":
							SetSaveOptionsPdf( saveOptions );
							break;
						case ".tif":
							isTiff = true;
							SetSaveOptionsTiff( saveOptions );
							break;
						case ".bmp":
							SetSaveOptionsBmp( saveOptions );
							break;
						case ".pic":
							SetSaveOptionsPic( saveOptions );
							break;
						case ".png":
							SetSaveOptionsPng( saveOptions );
							break;
						default:
							throw new FileCreateException( 7005, "Can't create file." );
					}
					break;
				case ScannedImageFormat.Tiff:
					isTiff = true;
					SetSaveOptionsTiff( saveOptions );
					break;
				case ScannedImageFormat.Bmp:
					SetSaveOptionsBmp( saveOptions );
					break;
				case ScannedImageFormat.Jpeg:
					SetSaveOptionsJpeg( saveOptions );
					break;
				case ScannedImageFormat.Pic:
					SetSaveOptionsPic( saveOptions );
					break;
				case ScannedImageFormat.Pdf:
					SetSaveOptionsPdf( saveOptions );
					break;
				case ScannedImageFormat.Png:
					SetSaveOptionsPng( saveOptions );
					break;
			}

			// Same steps as SaveToFile, but the file is written through a different worker entry
			// point.
			returnCode = WorkerImports.WorkerSaveFileBroken( this.twainDeviceId, filename );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			if( isTiff )
			{
				int IFDSaveOffset = 0;
				returnCode =  WorkerImports.WorkerGetSaveIFDOffset( this.twainDeviceId, out IFDSaveOffset );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
				saveOptions.Tiff.IFDOffset = IFDSaveOffset;
			}
		}
		
		/// <summary>
		/// Each format setter first sets the file type and then that format's options. The worker
		/// holds these as session state, so they persist for later saves.
		/// </summary>
		private void SetSaveOptionsJpeg( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Jpeg );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGSubSampling(this.twainDeviceId, (int)saveOptions.Jpeg.SubSampling );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGLumFactor(this.twainDeviceId, saveOptions.Jpeg.Luminance );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGChromFactor(this.twainDeviceId, saveOptions.Jpeg.Chrominance );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGProgressive(this.twainDeviceId, saveOptions.Jpeg.Progressive );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}
		private void SetSaveOptionsPdf( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Pdf );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			// The JBIG2 and JPEG settings are both sent no matter which PDF compression is chosen,
			// so either codec is configured.
			returnCode = WorkerImports.WorkerSetSaveJBIG2EncodeModeCompression(this.twainDeviceId, (int)saveOptions.Pdf.EncodeModeCompression  );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			returnCode = WorkerImports.WorkerSetSaveJBIG2FileOrgCompression(this.twainDeviceId, (int)saveOptions.Pdf.FileOrganizationCompression );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJBIG2LoosenessCompression(this.twainDeviceId, saveOptions.Pdf.LoosenessCompression );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJBIG2InvertedRegion(this.twainDeviceId, saveOptions.Pdf.InvertedRegion );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGSubSampling(this.twainDeviceId, (int)saveOptions.Pdf.SubSampling );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGLumFactor(this.twainDeviceId, saveOptions.Pdf.Luminance );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGChromFactor(this.twainDeviceId, saveOptions.Pdf.Chrominance );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveJPEGProgressive(this.twainDeviceId, saveOptions.Pdf.Progressive );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSavePDFCompression(this.twainDeviceId, (int)saveOptions.Pdf.Compression );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSavePDFSwapBlackAndWhite(this.twainDeviceId, saveOptions.Pdf.SwapBlackAndWhite );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveMultiPage(this.twainDeviceId, saveOptions.Pdf.MultiPage ); 
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}
		/// <summary>
		/// BMP has no extra options, so only the file type is set.
		/// </summary>
		private void SetSaveOptionsBmp( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Bmp );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				return;
			}
		}
		private void SetSaveOptionsPng( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Png );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSavePNGInterlaced(this.twainDeviceId, saveOptions.Png.Interlaced );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSavePNGSwapRedAndBlue(this.twainDeviceId, saveOptions.Png.SwapRedAndBlue );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSavePNGUseTransparencyColor(this.twainDeviceId, saveOptions.Png.UseTransparencyColor );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			// The colour is sent only when it is used. ColorTranslator.ToOle gives the 0x00BBGGRR
			// integer that Win32 expects, for example red becomes 0x000000FF.
			if ( saveOptions.Png.UseTransparencyColor )
			{
				returnCode = WorkerImports.WorkerSetSavePNGTransparencyColor(this.twainDeviceId, System.Drawing.ColorTranslator.ToOle( saveOptions.Png.TransparencyColor ) );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
			}
			returnCode = WorkerImports.WorkerSetSavePNGUseBackgroundColor(this.twainDeviceId, saveOptions.Png.UseBackgroundColor );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			if ( saveOptions.Png.UseBackgroundColor )
			{
				returnCode = WorkerImports.WorkerSetSavePNGBackgroundColor(this.twainDeviceId, System.Drawing.ColorTranslator.ToOle( saveOptions.Png.BackgroundColor ) );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
			}

			// Convert.ToInt32 turns the Filter value into the integer code the worker expects.
			returnCode = WorkerImports.WorkerSetSavePNGFilter(this.twainDeviceId, System.Convert.ToInt32( saveOptions.Png.Filter ));
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}
		private void SetSaveOptionsTiff( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Tiff );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveMultiPage(this.twainDeviceId, saveOptions.Tiff.MultiPage );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveTIFFCompression(this.twainDeviceId, (int)saveOptions.Tiff.Compression ); 
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			returnCode = WorkerImports.WorkerSetSaveUseIFDOffset(this.twainDeviceId, saveOptions.Tiff.UseIFDOffset );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			// The offset is always sent, even when UseIFDOffset is false.
			returnCode = WorkerImports.WorkerSetSaveIFDOffset(this.twainDeviceId, saveOptions.Tiff.IFDOffset );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
			// The flag is cleared once it has been sent, so the offset is applied to this save
			// only unless the caller sets the flag again.
			saveOptions.Tiff.UseIFDOffset = false;
			
			// JPEG subsampling and quality factors apply only to the JPEG-compressed TIFF
			// variants.
			if ( saveOptions.Tiff.Compression == TiffCompression.JPEG6 || saveOptions.Tiff.Compression == TiffCompression.JPEG7 )
			{
				returnCode = WorkerImports.WorkerSetSaveJPEGSubSampling(this.twainDeviceId, (int)saveOptions.Tiff.JpegSubSampling );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}

				returnCode = WorkerImports.WorkerSetSaveJPEGLumFactor(this.twainDeviceId, saveOptions.Tiff.JpegLuminance );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}

				returnCode = WorkerImports.WorkerSetSaveJPEGChromFactor(this.twainDeviceId, saveOptions.Tiff.JpegChrominance );
				if( returnCode != 0 )
				{
					ErrorHandler.HandleError( this.twainDeviceId, returnCode );
				}
			}
		}
		
		private void SetSaveOptionsPic( SaveOptions saveOptions )
		{
			int returnCode = WorkerImports.WorkerSetSaveFileType(this.twainDeviceId, (int) ScannedImageFormat.Pic );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}

			// The PIC password is sent as it stands in the options.
			returnCode = WorkerImports.WorkerSetPICPassword(this.twainDeviceId, saveOptions.Pic.Password );
			if( returnCode != 0 )
			{
				ErrorHandler.HandleError( this.twainDeviceId, returnCode );
			}
		}

		/// <summary>
		/// Gets an object containing values supported by the device.
		/// </summary>
		/// <param name="extendedImageInfo">The info that you want to get.</param>
		/// <returns>An object containing values supported by the device.</returns>
		public ExtendedImageInfoContainer GetExtendedImageInfo(ExtendedImageInfo extendedImageInfo)
		{
			// The enum is cast to its integer ID, so both overloads use the same path.
			return GetExtendedImageInfo((int) extendedImageInfo);
		}

		/// <summary>
		/// Gets an object containing values supported by the device.
		/// </summary>
		/// <param name="extendedImageInfo">The ID of the info that you want to get.</param>
		/// <returns>An object containing values supported by the device.</returns>
		public ExtendedImageInfoContainer GetExtendedImageInfo(int extendedImageInfo)
		{
			// The session's current capability settings are saved first so they can be restored
			// afterwards. Otherwise this query would leave the source set up for extended info.
			int originalCapability = 0;
			int origCapAdvanced = 0;
			ExtendedImageInfoContainer container = new ExtendedImageInfoContainer(extendedImageInfo);
			
			int returnCode = WorkerImports.WorkerGetCapability(this.twainDeviceId, out originalCapability);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				return null;
			}
			returnCode = WorkerImports.WorkerGetCapAdvanced(this.twainDeviceId, out origCapAdvanced);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				return null;
			}

			// the extended image info does not seem to work unless these capabilities are set properly:			
			returnCode = WorkerImports.WorkerSetCapability(this.twainDeviceId, 101);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}

			returnCode = WorkerImports.WorkerSetCapAdvanced(this.twainDeviceId, extendedImageInfo);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}

			returnCode = WorkerImports.WorkerSetCapExtInfoIndex(this.twainDeviceId, extendedImageInfo);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}

			returnCode = WorkerImports.WorkerGetExtInfo(this.twainDeviceId);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}
			
			// make sure that the device supports the info
			bool supported = false;
			returnCode = WorkerImports.WorkerGetCapSupported(this.twainDeviceId, out supported);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}
			// Like the other failures, this path restores the capability values that were saved
			// at the start before returning.
			if (!supported)
			{
				ErrorHandler.HandleError(this.twainDeviceId, 7040);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}

			int valueType = 0;
			returnCode = WorkerImports.WorkerGetCapType(this.twainDeviceId, out valueType);
			if (returnCode != 0)
			{
				ErrorHandler.HandleError(this.twainDeviceId, returnCode);
				SetOriginalCapValues(originalCapability, origCapAdvanced);
				return null;
			}

			// Type 0 means a single value; anything else is read as a list of items.
			if (valueType == 0)
			{
				float value = 0;
				returnCode = WorkerImports.WorkerGetCapValue(this.twainDeviceId, out value);
				if (returnCode != 0)
				{
					ErrorHandler.HandleError(this.twainDeviceId, returnCode);
					SetOriginalCapValues(originalCapability, origCapAdvanced);
					return null;
				}
				IntPtr capStringPtr;
				returnCode = WorkerImports.WorkerGetCapString(this.twainDeviceId, out capStringPtr);
				if (returnCode != 0)
				{
					ErrorHandler.HandleError(this.twainDeviceId, returnCode);
					SetOriginalCapValues(originalCapability, origCapAdvanced);
					return null;
				}
				string capString = Marshal.PtrToStringAnsi(capStringPtr);
				// A nonzero number is taken as the answer. A zero is reported as a string only
				// when the device supplied text, so an empty string still produces a float 0.
				if (value != 0 || string.IsNullOrEmpty(capString))
				{
					ExtendedImageInfoContainerValueFloat floatObj = new ExtendedImageInfoContainerValueFloat();
					floatObj.SetValue(value);
					container.Values.Add(floatObj);
				}
				else
				{
					ExtendedImageInfoContainerValueString stringObj = new ExtendedImageInfoContainerValueString();
					stringObj.SetValue(capString);
					container.Values.Add(stringObj);
				}
			}
			else
			{
				int numItems = 0;
				returnCode = WorkerImports.WorkerGetCapNumItems(this.twainDeviceId, out numItems);
				if (returnCode != 0)
				{
					ErrorHandler.HandleError(this.twainDeviceId, returnCode);
					SetOriginalCapValues(originalCapability, origCapAdvanced);
					return null;
				}
				for (int i = 0; i < numItems; ++i)
				{
					float itemValue = 0;
					returnCode = WorkerImports.WorkerGetCapItem(this.twainDeviceId, i, out itemValue);
					if (returnCode != 0)
					{
						ErrorHandler.HandleError(this.twainDeviceId, returnCode);
						SetOriginalCapValues(originalCapability, origCapAdvanced);
						return null;
					}
					IntPtr itemStringPtr;
					returnCode = WorkerImports.WorkerGetCapItemString(this.twainDeviceId, i, out itemStringPtr);
					if (returnCode != 0)
					{
						ErrorHandler.HandleError(this.twainDeviceId, returnCode);
						SetOriginalCapValues(originalCapability, origCapAdvanced);
						return null;
					}
					string itemString = Marshal.PtrToStringAnsi(itemStringPtr);
					// Same rule as the single-value case, but this calls Length directly, so it
					// expects the marshalled string to be non-null.
					if (itemValue != 0 || itemString.Length == 0)
					{
						ExtendedImageInfoContainerValueFloat floatObj = new ExtendedImageInfoContainerValueFloat();
						floatObj.SetValue(itemValue);
						container.Values.Add(floatObj);
					}
					else
					{
						ExtendedImageInfoContainerValueString stringObj = new ExtendedImageInfoContainerValueString();
						stringObj.SetValue(itemString);
						container.Values.Add(stringObj);
					}
				}
			}

			SetOriginalCapValues(originalCapability, origCapAdvanced);

			return container;
		}
		
		/// <summary>
		/// The return codes are ignored, so the restore runs on error paths without raising a
		/// second error.
		/// </summary>
		private void SetOriginalCapValues(int origCapability, int origCapAdvanced)
		{
			WorkerImports.WorkerSetCapability(this.twainDeviceId, origCapability);
			WorkerImports.WorkerSetCapAdvanced(this.twainDeviceId, origCapAdvanced);
		}
		
		/// <summary>
		/// Disposes the ScannedimageData
		/// </summary>		
		public void Dispose()
		{
			// This only disposes the image data; the session id is not released here.
			ScannedImageData.Dispose();
			GC.SuppressFinalize(this);
		}

	}
}
