using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Drarivan.BarcodeXpressSdk 
{
	[ToolboxBitmap(typeof(BarcodeXpress), "BX.ico")]
	public class BarcodeXpress : System.ComponentModel.Component
	{
		/// <summary>
		/// When calling BarcodeXpress ActiveX members this is used
		/// to pass a bogus param back in a lparam that is not used
		/// </summary>
		private const int USELESS_PARAM = 17;

		/// <summary>
		/// Set when the object has been disposed.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Control type passed to the worker when initializing the workspace
		/// </summary>
		private const int CONTROL_TYPE_DotNet = 0;

		/// <summary>
		/// Property to access the Writer object info.
		/// </summary>
		public Writer writer;

		/// <summary>
		/// property to access the barcode reader information
		/// </summary>
		public Reader reader;

		/// <summary>
		/// The licensing settings of this instance.
		/// </summary>
		private Licensing licensing = null;

		/// <summary>
		/// The handle to the Worker Handle
		/// </summary>
		internal IntPtr BarcodeId = System.IntPtr.Zero;

		private IntPtr pBarcodeId = System.IntPtr.Zero;

		private IntPtr WorkspaceId = System.IntPtr.Zero;

		internal WorkerImports.DesignRunProc ptrDesignRun;

        /// <summary>
        /// this is the constructor for the barcode xpress control.
        /// There should be at least one barcode object available
        /// to the caller all the time.
        /// </summary>
        public BarcodeXpress()
        {	
			/*
			 * Declare our wrapper class, which imports BarcodeXpress functions from the worker dll,
			 * so that resources can be packed into that DLL
			 */
			new WorkerImports();

			/*
			 * Extract the worker dll from .NET Assembly Manifest and load it
			 */
			WorkerImports.LoadWorkerDllFromResource();

			/*
			 * Now let's initialize the Barcode Xpress Workspace
			 */
			ptrDesignRun = new WorkerImports.DesignRunProc(this.OnDesignRun);
			// The native side keeps calling back through ptrDesignRun, so the delegate is held in
			// a field. That keeps it reachable for as long as this component lives and stops the
			// garbage collector from freeing it under the engine.
			int ret = WorkerImports.WorkerInitialize(out this.WorkspaceId,
				"BarcodeXpress13", CONTROL_TYPE_DotNet,	ptrDesignRun, System.IntPtr.Zero);

			// HandleBarcodeError throws for every code it gets, so a nonzero return ends the
			// constructor here and no barcode, licensing, writer or reader is created.
			if (ret != 0) 
			{
				ErrorHandler.HandleBarcodeError(ret);
			}
			
			// The barcode is created inside the workspace, so this has to run after
			// WorkerInitialize has filled WorkspaceId.
			int ret2 = WorkerImports.WorkerInitializeBarcode(this.WorkspaceId, out this.pBarcodeId);
			// BarcodeId is the handle that every later call, Licensing and Reader use. pBarcodeId
			// only receives the out value.
			this.BarcodeId = this.pBarcodeId;
			
			if (ret2 != 0) 
			{
				ErrorHandler.HandleBarcodeError(ret2);
			}

			// setup the license control
			this.licensing = new Licensing(this.BarcodeId);
			// Each new instance starts in trial-dialog evaluation mode until the caller changes
			// Licensing.EvaluationMode.
			this.licensing.EvaluationMode = Drarivan.BarcodeXpressSdk.EvaluationMode.TrialDialog;

			// now setup the Writer and Reader objects
            this.writer = new Writer(this);
            // Writer gets the whole component, while Reader and Licensing get only a copy of the
            // handle taken at this point.
            this.reader = new Reader(this.BarcodeId);
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~BarcodeXpress()
		{
            // This is the finalizer path, so only native resources are released here. The writer
            // is left to its own finalization.
            this.Dispose(false);
		}

		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if(!this.disposed)
			{
				// The finally block marks the object disposed even when a native destroy call
				// throws, so a second Dispose does not run the teardown again.
				try
				{
					// If disposing equals true, dispose all managed
					// and unmanaged resources.
					if(disposing)
					{
						// Dispose managed resources.
						if (this.writer != null)
						{
							this.writer.Dispose ();
							this.writer = null;
						}
					}

					// BarcodeId is zeroed before its result is checked, so a failed destroy is
					// never retried. The workspace is destroyed only when a barcode handle
					// existed.
					if ( this.BarcodeId != System.IntPtr.Zero )
					{
						int ret = WorkerImports.WorkerDestroyBarcode ( this.BarcodeId );
						this.BarcodeId = System.IntPtr.Zero;
					
						if (disposing && ret != 0) 
						{
							ErrorHandler.HandleBarcodeError(ret);
						}

						// The workspace is torn down after the barcode that lives inside it.
						int ret2 = WorkerImports.WorkerDestroyWorkspace ( this.WorkspaceId );

						if (disposing && ret2 != 0) 
						{
							ErrorHandler.HandleBarcodeError(ret2);
						}
					}

					// The worker library is unloaded on both the Dispose and the finalizer paths,
					// after all native handles have been released.
					WorkerImports.UnloadWorkerDll();
                }
                finally
                {
					// Call Dispose in the base class.
					base.Dispose(disposing);
					disposed = true;
				}
			}
            // This keeps the instance reachable until the native calls above have returned, so the
            // finalizer cannot run while they are still in progress.
            GC.KeepAlive(this);
		}


		/// <summary>
		/// Displays the about box for Barcode Xpress
		/// </summary>
		[Category("BarcodeXpress")]
		public void AboutBox()
		{
			using (Drarivan.Common.Net.AboutBox ab = new Drarivan.Common.Net.AboutBox ())
			{
				ab.ShowDialog ();
			} // using
        }


		#region "Misc Public Properties"

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable (false)]
		public bool Debug
		{
			get
			{
				int debugFlag = 0;
				int ret = WorkerImports.WorkerGetDebug(this.BarcodeId, out debugFlag);

				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}

				// Any nonzero flag from the engine reads as true.
				return System.Convert.ToBoolean(debugFlag);
			}
			set
			{
				int ret = WorkerImports.WorkerSetDebug(this.BarcodeId, System.Convert.ToInt32(value));

				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable (false)]
		public string DebugLogFile
		{
			get
			{
				IntPtr debugFilePath;
				int ret = WorkerImports.WorkerGetDebugLogFile(this.BarcodeId, out debugFilePath);

				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}

				// A null pointer from the engine gives a null string rather than an empty one.
				return Marshal.PtrToStringUni(debugFilePath);
			}
			set
			{
				int ret = WorkerImports.WorkerSetDebugLogFile(this.BarcodeId, value);

				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}
			}
		}

		/// <summary>
		/// Gets or sets the current error level for Barcode Xpress
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable (false), System.Obsolete("Use DebugErrorLevel")]
		public ErrorLevelInfo ErrorLevel
		{
			get
			{
				int errorLevel = Convert.ToInt32(0);
				int ret = WorkerImports.WorkerGetErrorLevel(this.BarcodeId, out errorLevel);
				
				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}

				// The raw engine value is cast without any range check, so an int with no matching
				// ErrorLevelInfo member is passed through as it is.
				return (ErrorLevelInfo) errorLevel;
			}
			set
			{
				int err_level = (int)value;
				int ret = WorkerImports.WorkerSetErrorLevel(this.BarcodeId, err_level);
				
				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}
			}
		}

		/// <summary>
		/// set or gets the current error level of the barcode dll used for debugging
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable (false)]
		public ErrorLevelInfo DebugErrorLevel
		{
			get
			{
				int errorLevel = 0;
				int ret = WorkerImports.WorkerGetErrorLevel(this.BarcodeId, out errorLevel);
				
				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}

				return (ErrorLevelInfo) errorLevel;
			}
			set
			{
				int err_level = (int)value;
				int ret = WorkerImports.WorkerSetErrorLevel(this.BarcodeId, err_level);
				
				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}
			}
		}

		/// <summary>
		/// Determines if the object will record performance when running
		/// </summary>
		[Browsable(true), Obsolete("This property has been marked for deprecation.")]
		public string Performance
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Gets the Licensing class
		/// </summary>
		[Browsable (false)]
		public Licensing Licensing
		{
			get
			{
				return this.licensing;
			}
		}

		/// <summary>
		/// The engine asks through this callback whether the component is being hosted by a
		/// designer, and the answer is DesignMode.
		/// </summary>
		private bool OnDesignRun(IntPtr dwID)
		{
			return DesignMode;
		}

		#endregion "Misc Public Properties"

		#region "Misc Public Methods"

		/// <summary>
		/// Instructs the Barcode Xpress control to read a barcode from a stream
		/// </summary>
		/// <param name="streamIn">the binary data stream in</param>
		[Browsable(true)]
		public void ReadFromStream(string streamIn)
		{
			int ret = WorkerImports.WorkerBarcodeReadFromStream(this.BarcodeId, streamIn);

			if (ret != 0)
			{
				ErrorHandler.HandleBarcodeError(ret);
			}
		}

		/// <summary>
		/// Writes a barcode to a stream
		/// </summary>
		/// <returns>Returns the binary data stream</returns>
		[Browsable(true)]
		public string WriteToStream()
		{
			IntPtr pStream;
			int ret = WorkerImports.WorkerBarcodeWriteToStream(this.BarcodeId, out pStream);

			if (ret != 0)
			{
				ErrorHandler.HandleBarcodeError(ret);
			}

			// The text is read from memory the engine owns. A null pointer gives null.
			return Marshal.PtrToStringUni(pStream);
		}

		#endregion "Misc Public Methods"
    }
}
