using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Drarivan.Loader.Net;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Represents the main component of the ISISXpress.Net SDK. 
	/// </summary>
	[ComVisibleAttribute(true), ToolboxBitmapAttribute(typeof(IsisXpress), "IsisXpress.ico")]
	public class IsisXpress : Component
	{
		/// <summary>
		/// Represents the method called when the <see cref="FeederEmpty">FeederEmpty</see> event should be
		/// raised.
		/// </summary>
		public delegate void FeederEmptyEventHandler(object sender, FeederEmptyEventArgs e);

		/// <summary>
		/// Represents the method called when the <see cref="Progress">Progress</see> event should be
		/// raised.
		/// </summary>
		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

		/// <summary>
		/// Represents the method called when the <see cref="Scanned">Scanned</see> event should be
		/// raised.
		/// </summary>
		public delegate void ScannedEventHandler(object sender,  ScannedEventArgs e);


		/// <summary>
		/// Represents the method called when the <see cref="Scanning">Scanning</see> event should be
		/// raised.
		/// </summary>
		public delegate void ScanningEventHandler(object sender,  ScanningEventArgs e);

		/// <summary>
		/// Event raised when a scan is starting.
		/// </summary>
		[Description("Fired to indicate a scan is starting."), Category("IsisXpress")] 
		public event ScanningEventHandler Scanning;

		/// <summary>
		/// Event raised when a scan is finished.
		/// </summary>
		[Description("Fired to indicate when a scan has completed."), Category("IsisXpress")] 
		public event ScannedEventHandler Scanned;

		/// <summary>
		/// Event raised when the scan percent has changed.
		/// </summary>
		[Description("Fired to indicate how much of the scan has completed."), Category("IsisXpress")] 
		public event ProgressEventHandler Progress;

		/// <summary>
		/// Event raised when the queue/feeder is empty.
		/// </summary>
		[Description("Fired when the scanner feeder is empty."), Category("IsisXpress")] 
		public event FeederEmptyEventHandler FeederEmpty;   

		private Scanner lclScanner;
		private Output lclOutput;
		private Licensing lclLicensing;

		IntPtr ISISid;
		IntPtr pISISid;
		
		/// <summary>
		/// The delegates are kept in fields so the GC cannot collect them while native code still
		/// holds the callback pointers.
		/// </summary>
		internal WorkerImports.NotifyProc ptrNotifyProc;
		internal WorkerImports.DesignRunProc ptrDesignRun;


		const int WM_PEGASUS = 30069;
		const int WM_FEEDEREMPTY = 30325;
		const int WM_SCANSTATUS = 30326;
		const int WM_BEFORESCAN = 30327;
		const int WM_AFTERSCAN = 30328;
		/// <summary>
		/// The callback data is passed as 17 because the driver treats 0 as "not set".
		/// </summary>
		const int USELESS_PARAM = 17; //used on notify proc that defaults to zero if not set
		const int CONTROL_TYPE_DotNet = 0;// not used, allocated memory = 0*sizeof(void *) here to maintain vb compatibility

		IntPtr workSpaceId;

		/// <summary>
		/// Constructor for the IsisXpress object.
		/// </summary>
		public IsisXpress()
		{
            // Creating a WorkerImports instance first makes sure the native worker is loaded
            // before any Wrkr call runs.
            _ = new WorkerImports();
			WorkerImports.LoadWorkerDllFromResource();
			// DesignMode is always false inside a constructor because no Site is set yet, so 1 is
			// always passed here.
			int lclDesignMode = !DesignMode ? 1 : 0;
			
			ptrDesignRun = new WorkerImports.DesignRunProc(OnDesignRun);
			WorkerImports.WrkrWorkspaceInit(out this.workSpaceId, "ISISXpress7", 0, ptrDesignRun, (IntPtr)0);
			int lclres = WorkerImports.WrkrScanInit(out pISISid, lclDesignMode, this.workSpaceId);
			// Both handle fields hold the same value, and Dispose clears only ISISid.
			this.ISISid = this.pISISid;
			// The workspace is already created at this point, so a throw here leaves it without a
			// matching WrkrWorkspaceDestroy.
			if(lclres != 0)
				ErrorHandler.HandleIsisError(lclres, ISISid);
			
			// Notification starts only after the instance is created, so events can be raised from
			// the scan on the native calling thread.
			ptrNotifyProc = new WorkerImports.NotifyProc(OnNotify);
			int lclres2 = WorkerImports.WrkrScanSetNotify(ISISid, ptrNotifyProc, USELESS_PARAM);
			
			if(lclres2 != 0)
				ErrorHandler.HandleIsisError(lclres2, ISISid);
		
			// Initialize our sub-objects
			lclLicensing = new Licensing(ISISid); // isislicuse.cpp
			lclScanner = new Scanner(ISISid); // isisscan.cpp
			lclOutput = new Output(ISISid); // isisotpt.cpp
		}
		
		/// <summary>
		/// Default destructor.
		/// </summary>
		~IsisXpress()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		/// <summary>
		/// Helper function to clean up or unhook ISISxpress component.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// This can run from the finalizer, so scan destroy errors are only raised when
			// disposing explicitly.
			base.Dispose(disposing);

			// Clearing ISISid makes a second Dispose skip the destroy calls, but UnloadWorkerDll
			// below still runs each time.
			if(ISISid != (IntPtr)0)
			{
				// Call the DLL to cleanup resources
				int errorNumber = WorkerImports.WrkrScanDestroy(ISISid);
				try
				{
					if(errorNumber != 0 && disposing)
						ErrorHandler.HandleIsisError(errorNumber, ISISid);
				}
				finally
				{
					ISISid = (IntPtr)0;

					// The workspace is destroyed only when a scan handle existed, and only after the
					// scan instance is gone.
					WorkerImports.WrkrWorkspaceDestroy(this.workSpaceId);
				}
			}

			//release any held resources
			WorkerImports.UnloadWorkerDll();
		}
		
		private bool OnDesignRun(IntPtr dwID)
		{
			return this.DesignMode;
		}


		/// <summary>
		/// The return value goes back to the driver. 1 asks it to stop at feeder empty, and 0 means
		/// to continue or that the message was not handled.
		/// </summary>
		private int OnNotify(IntPtr dwID, int dwMsg, int dwData)
		{
			switch(dwMsg)
			{
				case WM_FEEDEREMPTY:
					{
						//fire the feeder empty event here
						if (FeederEmpty == null)
							return 1;

						FeederEmptyEventArgs args = new FeederEmptyEventArgs();
						args.PageNumber = dwData;
						// True is the default, so a handler must clear it to keep scanning.
						args.StopScan = true;
						FeederEmpty(this, args);
						if(args.StopScan == true)
							return 1;
					}
					break;

				case WM_SCANSTATUS:
					//fire the progress event here
					if(Progress != null)
						Progress(this, new ProgressEventArgs(){Percent = dwData});
					break;
				
				case WM_BEFORESCAN:
					//fire the scanning event here
					if(Scanning != null)
						Scanning(this, new ScanningEventArgs(){PageNumber = dwData});
					break;

				case WM_AFTERSCAN:
					//fire the scanned event here
					if(Scanned != null)
						Scanned(this, new ScannedEventArgs(){PageNumber = dwData});
					break;
			}
			//required to keep factory happy
			return 0;
		}

		
		/// <summary>
		/// Displays information about ISISxpress.Net
		/// </summary>
		[Category("IsisXpress")] 
		public void  AboutBox()
		{
			using(var f = new Drarivan.Common.Net.AboutBox())
			{
                f.ShowDialog();
			}
		}

		//version
		/// <summary>
		/// The current version of the ISISxpress.Net SDK.
		/// </summary>
		/// <value>
		///	The version of the ISISxpress.Net SDK.
		///	</value>
		[Browsable(false)] 
		public string Version
		{
			get
			{
				return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}
		
		//WrkrGetDebugFile
		//WrkrSetDebugFile
		/// <summary>
		/// The path and filename for saving the debug log.
		/// </summary>
		/// <value>A System.String containing the path and filename for saving the debug log.  The default value is "".
		/// Changing the debug log filename or directory will require the instance to be restarted.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DebugLogFile
		{
			get
			{
				IntPtr tempBStr;
				// not designer safe
				int lclres = WorkerImports.WrkrGetDebugLogFile(ISISid, out tempBStr);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
				// The string is read as UTF-16. The BSTR is not freed here.
				return(Marshal.PtrToStringUni(tempBStr));
			}
			set
			{
				int lclres = WorkerImports.WrkrSetDebugLogFile(ISISid, value);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
			}
		}
		
		/// <summary>
		/// Posts debug information to the ISISxpress.Net debug log file and the debug console.
		/// </summary>
		/// <value>
		/// A System.Bool value set to true to post debug information.
		/// </value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Debug
		{
			get
			{
				bool val;
				// not designer safe
				int lclres = WorkerImports.WrkrGetDebug(ISISid, out val);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
				return val;
			}
			set
			{
				int lclres = WorkerImports.WrkrPutDebug(ISISid, value);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
			}
		}
		
		//WrkrGetErrorLevel
		//WrkrPutErrorLevel
		/// <summary>
		/// Posts debug information to the ISISxpress.Net debug log file and the debug console.
		/// </summary>
		/// <value>
		/// A System.Int32 that designates the level of debug information to post.  Valid constants for this value are:
		/// boxDebug_Error, boxDebug_Warning, boxDebug_Information, boxDebug_Process, boxDebug_Assert.
		///	</value>
		/// <remarks>
		/// <para>
		/// Debug information can only be posted if the <see cref="IsisXpress.Debug" qualify="true">Debug</see> property
		/// is set to true.
		/// </para>
		/// </remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorLevelInfo DebugErrorLevel
		{
			get
			{
				int val;
				// not designer safe
				int lclres = WorkerImports.WrkrGetErrorLevel(ISISid, out val);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
				// The raw driver value is cast without a range check, so an unknown value becomes
				// an undefined enum member.
				return (ErrorLevelInfo)val;
			}
			set
			{
				int lclres = WorkerImports.WrkrPutErrorLevel(ISISid, (int)value);
				if(lclres != 0)
					ErrorHandler.HandleIsisError(lclres, ISISid);
			}
		}


		/// <summary>
		/// The <see cref="Scanner">Scanner</see> object.
		/// </summary>
		[Browsable(false)] 
		public Scanner Scanner
		{
			get{ return lclScanner;}
		}

		/// <summary>
		/// The <see cref="Output">Output</see> object.
		/// </summary>
		[Browsable(false)] 
		public Output Output
		{
			get{ return lclOutput;}
		}

		/// <summary>
		/// The <see cref="Licensing">Licensing</see> object.
		/// </summary>
		[Browsable(false)] 
		public Licensing Licensing
		{
			get{ return lclLicensing;}
		}
	}
}
