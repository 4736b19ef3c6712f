using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;


namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Defines object providing methods and properties for reading scanned DIB's in various formats and storing them.
	/// </summary>
	public class Output
	{
        /// <summary>
        /// Handle of the native worker instance; every call in this class passes it, so one Output
        /// object always addresses the same worker session.
        /// </summary>
        private IntPtr ISISid;

        /// <summary>
        /// Used to free the GDI bitmap handle returned by the worker once it has been copied into a
        /// managed Bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int DeleteObject(IntPtr hObject);

        #region "property/object/variable/method construction/destruction"
        ///Constructor
        public Output(IntPtr instanceId)
        {
            // The handle is stored as given and is not checked here; an invalid handle only shows
            // up when the first worker call returns a nonzero status.
            ISISid = instanceId;
        }
        #endregion "property/object/variable/method construction/destruction"

        #region "public properties"

        /// <summary>
        /// Sets or gets the name of the scanned file.
        /// </summary>
        /// <remarks>Set to a valid filename (without path).
        /// </remarks>
        public string Filename
		{
			get
			{
				IntPtr lclScanFilename;
                // A nonzero status is passed to the error handler; the returned pointer is read
                // only after that call returns, so the string comes from whatever the worker left
                // in the out parameter.
                int status = WorkerImports.WrkrGetScanFileName(ISISid, out lclScanFilename);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
				// The name is read as an ANSI string from worker memory; a zero pointer gives null
				// rather than an empty string.
				return Marshal.PtrToStringAnsi(lclScanFilename);
			}
            set
            {
                int status = WorkerImports.WrkrPutScanFileName(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
		}

        /// <summary>
        /// Sets or gets a <see cref="FileTypeInfo">value</see> describing
        /// the format in which scanned pages are saved.
        /// </summary>
        /// <remarks>Whenever the page data is saved to a file due to a scan, the image is
		/// saved in the format specified by this <b>FileType</b> property.
        /// </remarks>
        public FileTypeInfo FileType
		{
			get
			{
                int lclSaveFileType;
                int status = WorkerImports.WrkrGetSaveFileType(ISISid, out lclSaveFileType);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
				// The raw integer is cast without a range check, so a value the driver returns
				// that is not in FileTypeInfo still comes back as that number.
				return (FileTypeInfo) lclSaveFileType;
			}
            set
            {
                int status = WorkerImports.WrkrPutSaveFileType(ISISid, (int)value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Sets or gets the path to the directory where the scanned image files will be saved.
        /// </summary>
        /// <remarks>Set to an existing directory name (with path).
        /// </remarks>
        public string Directory
		{
			get
			{
				IntPtr lclScanDirectory;
				int status = WorkerImports.WrkrGetScanFileDir(ISISid, out lclScanDirectory);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				// The directory comes back as an ANSI string; a zero pointer yields null.
				return Marshal.PtrToStringAnsi(lclScanDirectory);
			}
			set
			{
				int status = WorkerImports.WrkrPutScanFileDir(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

        /// <summary>
        /// Sets or gets the base name of the scanned file.
        /// </summary>
        /// <remarks>Set to a valid identifier to set the name root.  Does not include directory or extension.
		/// <para>The names of the image files for multiple pages
		/// are formed by adding a sequential number to the scan file root name.
		/// </para></remarks>
        public string Root
		{
			get
			{
				IntPtr lclScanFileRoot;
				int status = WorkerImports.WrkrGetScanFileRoot(ISISid, out lclScanFileRoot);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				// The root name is read as ANSI; file names for further pages are built from it by
				// the worker.
				return Marshal.PtrToStringAnsi(lclScanFileRoot);
			}
			set
			{
				int status = WorkerImports.WrkrPutScanFileRoot(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

        /// <summary>
        /// Sets or gets a string containing a C-language format string for setting the base name of scanned files.
        /// </summary>
        /// <remarks>Used only when
		/// <see cref="UseSchema">UseSchema</see> is true.
		/// <para>The first argument encoded
		/// into the string is the value of the <see cref="Root">Root</see> property.</para>
        ///<para>The second argument is the current page number.
		///</para></remarks>
        public string FileSchema
		{
			get
			{
				IntPtr lclScanFileSchema;
				int status = WorkerImports.WrkrGetScanFileSchema(ISISid, out lclScanFileSchema);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				// The schema is returned exactly as stored; the worker applies it with the root as
				// its first argument and the page number as its second.
				return Marshal.PtrToStringAnsi(lclScanFileSchema);
			}
			set
			{
				int status = WorkerImports.WrkrPutScanFileSchema(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

        /// <summary>
        /// Sets or gets whether to save scanned images to files on disk.
        /// </summary>
        /// <remarks>
		/// <para>
        /// If this property is set to false, the DIB resulting from the next scan event
		/// will not be saved to a persistent file.
		/// The <see cref="ToHBitmap">ToHBitmap</see> method allows the calling program
		/// to access the image data in memory.
		/// </para></remarks>
        public bool CreateFiles
		{
			get
			{
				bool lclCreateFiles;
				// Like the other flags here, the value is read through an out bool marshalled from
				// the worker.
				int status = WorkerImports.WrkrGetCreateFile(ISISid, out lclCreateFiles);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclCreateFiles;
			}
			set
			{
				int status = WorkerImports.WrkrPutCreateFile(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

        /// <summary>
        /// Sets or gets whether to create scanned filenames according to a <see cref="FileSchema">property</see>.
        /// </summary>
        /// <remarks>
        /// If this property is set to false, a scanned filename is formed using  <see cref="Root">Root</see> concatenated with the page
		/// count and an extension. When true, the name is formed using <see cref="FileSchema">FileSchema</see>.</remarks>
        public bool UseSchema
		{
			get
			{
				bool lclUseSchema;
				int status = WorkerImports.WrkrGetUseSchema(ISISid, out lclUseSchema);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclUseSchema;
			}
			set
			{
				int status = WorkerImports.WrkrPutUseSchema(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

		/// <summary>
		/// Sets or gets whether to save the scanned pages into a single file.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If set to true, the next scan event will cause all pages scanned during that
		/// scan event to be saved into a single image file (whose <see cref="FileType">FileType</see> must support
		/// multiple pages). If set to false, each page will be saved as a separate file.
		/// </para></remarks>
		public bool MultiplePages
		{
			get
			{
				bool lclMultiplePages;
				// Reports whether the next scan writes all its pages into one file rather than one
				// file per page.
				int status = WorkerImports.WrkrGetScanMultiPage(ISISid, out lclMultiplePages);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclMultiplePages;
			}
			set
			{
				int status = WorkerImports.WrkrPutScanMultiPage(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

		/// <summary>
		/// Sets or gets whether the scanned image will also be read into a memory DIB.
		/// </summary>

		/// <remarks>
		/// <para>
		/// <b>CreateDib</b> applies to the next scan event. When true, the scanned
		/// image will be kept in memory, where it may be accessed with methods such as <see cref="ToBitmap">ToBitmap</see>.
		/// </para></remarks>
		public bool CreateDib
		{
			get
			{
				bool lclCreateDib;
                int status = WorkerImports.WrkrGetCreateDib(ISISid, out lclCreateDib);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclCreateDib;
			}
			set
			{
                int status = WorkerImports.WrkrPutCreateDib(ISISid, value);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

		/// <summary>
		/// Sets or gets whether the scanned image data will be in a flipped orientation.
		/// </summary>
		/// <remarks>
		/// <para>
		/// <b>DibFlip</b> applies to the next scan.
		/// </para></remarks>
		public bool DibFlip
		{
			get
			{
				bool lclDibFlip;
				int status = WorkerImports.WrkrGetFlipDib(ISISid, out lclDibFlip);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclDibFlip;
			}
			set
			{
				int status = WorkerImports.WrkrPutFlipDib(ISISid, value);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

		/// <summary>
		/// Returns the width of the created DIB.
		/// </summary>
		/// <remarks>Read only.</remarks>
		public int DibWidth
		{
			get
			{
				int lclWidth;
				// The width reflects the most recently created DIB, so it is only meaningful after
				// a scan with CreateDib on.
				int status = WorkerImports.WrkrGetIWidth(ISISid, out lclWidth);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclWidth;
			}
		}

		/// <summary>
		/// Returns the height of the created DIB.
		/// </summary>
		/// <remarks>Read only.</remarks>
		public int DibHeight
		{
			get
			{
				int lclHeight;
				// The height also reflects the most recently created DIB.
				int status = WorkerImports.WrkrGetIHeight(ISISid, out lclHeight);
				if (status != 0)
				{
					ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclHeight;
			}
		}

        /// <summary>
		/// Creates an hDib from a created DIB.
		/// </summary>
		public IntPtr ToHdib()
		{
            // The public overload always uses the TransferInternal method; other methods can only
            // be reached through the private overload.
            Drarivan.HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods method = Drarivan.HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods.TransferInternal;

            IntPtr hDIB;
            // The caller receives the hDIB handle and is responsible for releasing it; this method
            // does not free it.
            int status = WorkerImports.WrkrGethDib(ISISid, out hDIB, (int)method);
			if (status != 0)
			{
                ErrorHandler.HandleIsisError(status, ISISid);
            }
			return hDIB;
        }

        /// <summary>
        /// Private version of hDib method so we can pass in a non-default method parameter.
        /// </summary>
        private IntPtr ToHdib(Drarivan.HdibMethods.HdibMethods.ExpectedPrivateToHdibMethods method)
        {
            IntPtr hDIB;
            int status = WorkerImports.WrkrGethDib(ISISid, out hDIB, (int)method);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
            return hDIB;
        }

        /// <summary>
        /// Transfers the scanned image to the destination object.
        /// </summary>
		public void TransferTo(object Destination)
		{
			// Both TransferTo and CopyTo hand this Output object to HdibMethods, which decides how
			// the image reaches the destination.
			Drarivan.HdibMethods.HdibMethods.TransferTo(this, Destination);
		}

        /// <summary>
		/// Copies the scanned image to the destination object.
		/// </summary>
		public void CopyTo(object Destination)
		{
			Drarivan.HdibMethods.HdibMethods.CopyTo(this, Destination);
		}

        /// <summary>
		/// Creates an HBITMAP from a created DIB.
		/// </summary>
		public IntPtr ToHBitmap()
		{
            IntPtr hBMP;
            // The returned HBITMAP belongs to the caller; ToBitmap frees its own copy with
            // DeleteObject.
            int status = WorkerImports.WrkrGetHBitmap(ISISid, out hBMP);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
			return hBMP;
        }

        /// <summary>
        /// Creates a System.Drawing.Bitmap from the created DIB.
        /// </summary>
        /// <remarks>The bitmap is obtained through the <see cref="Output.ToHBitmap">ToHBitmap</see> method
		/// and carries the resolution of the DIB.</remarks>
		public Bitmap ToBitmap()
		{
			int lclHorizontalResolutionInPPCM;
			// The resolutions are read before the bitmap is fetched, so a failure here throws
			// before any GDI handle has been created that would need freeing.
			int status = WorkerImports.WrkrGethDibXResolutionPels(ISISid, out lclHorizontalResolutionInPPCM);
			if (status != 0)
			{
                ErrorHandler.HandleIsisError(status, ISISid);
			}

			int lclVerticalResolutionInPPCM;
            status = WorkerImports.WrkrGethDibYResolutionPels(ISISid, out lclVerticalResolutionInPPCM);
			if (status != 0)
			{
                ErrorHandler.HandleIsisError(status, ISISid);
            }
			
			// From here on, hBMP must be deleted on every path, or the GDI handle leaks.
			IntPtr hBMP = ToHBitmap();

			Bitmap lclBitmap = null;
			try
			{
				// FromHbitmap copies the pixels into a managed Bitmap, so the GDI handle can be
				// deleted as soon as it returns.
				lclBitmap = System.Drawing.Image.FromHbitmap(hBMP);
			}
			catch
			{
				// The handle is freed before the exception is rethrown so that a failed conversion
				// does not leak it.
				DeleteObject(hBMP);
				throw;
			}
			DeleteObject(hBMP);

			// Pixels per meter become pixels per inch by multiplying by 0.0254, written here as
			// 2.54 / 100. For example, 11811 px/m × 0.0254 = 299.99, which rounds to 300 dpi.
			lclBitmap?.SetResolution(
				(float)Math.Round(lclHorizontalResolutionInPPCM * 2.54 / 100),
				(float)Math.Round(lclVerticalResolutionInPPCM * 2.54 / 100));

			// The DIB resolution is given in pixels per meter,
			// while the Bitmap class expects pixels per inch,
			// so it is converted with the following factor:
			// 1 inch = 0.0254 meters
			return lclBitmap;
        }

        /// <summary>
        /// Returns the number of bits/pixel of the DIB.
        /// </summary>
        public int DibBitsPerPixel
		{
			get
			{
				int lclBitsPerPixel;
                // Unlike the other getters, the status is ignored here, so a failed call returns
                // whatever value the out parameter holds instead of throwing.
                WorkerImports.WrkrGethDibBitDepth(ISISid, out lclBitsPerPixel);
				return lclBitsPerPixel;
			}
        }
        /// <summary>
		/// Set to True if scanned data is to be saved to a file in memory
		/// </summary>
		public bool SaveFileToMemory
		{
			get
			{
				bool lclCreateFilesInMemory;
                int status = WorkerImports.WrkrGetCreateFileInMemory(ISISid, out lclCreateFilesInMemory);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
				return lclCreateFilesInMemory;
			}
			set
			{
				int status = WorkerImports.WrkrPutCreateFileInMemory(ISISid, value);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
				}
			}
		}

		/// <summary>
		/// Get the in-memory file data buffer
		/// </summary>
		public byte[] FileDataInMemory
		{
			get
			{
				// When in-memory saving is off, the result is null, not an empty array.
				if (!SaveFileToMemory)
				{
					return null;
				}

                // The pointer and length are read together; the length sets the size of the
                // managed copy.
                int status = WorkerImports.WrkrGetCreateFileInMemoryImage(ISISid, out IntPtr lclCreateFileInMemoryImage, out int length);
				if (status != 0)
				{
                    ErrorHandler.HandleIsisError(status, ISISid);
                }

                // The buffer is copied into a new managed array, so the caller's bytes remain
                // valid independently of the worker's buffer. A length of zero gives an empty
                // array.
                byte[] fileData = new byte[length];
                System.Runtime.InteropServices.Marshal.Copy(lclCreateFileInMemoryImage, fileData, 0, length);
                return fileData;
			}
		}

        #endregion "public properties"
    }
}
