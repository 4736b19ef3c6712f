/*
 * Wraps one native TWAIN worker instance in a managed object. The constructor creates the worker
 * handle, and every property, session call and capability method forwards that handle to
 * WorkerImports, passing any non-success return code to ErrorHandler. To read or write a
 * capability, the code first selects it on the worker, then queries its container or stages new
 * container values, and a write ends with a commit. Two fields hold the requested and the
 * negotiated Data Source Manager versions; session calls pass the first and refresh the second. A
 * callback registered with the worker turns its pre-scan and post-scan messages into the Scanning
 * and Scanned events.
 */
using System;

using System.Runtime.InteropServices;
using System.Drawing;

using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Drarivan.TwainProSdk
{
	/// <devdoc>
	/// This delegate has the same signature as the Scanning event.
	/// </devdoc>
    public delegate void ScanningEventHandler(object sender, ScanningEventArgs e);

	/// <devdoc>
	/// This delegate has the same signature as the Scanned event.
	/// </devdoc>
    public delegate void ScannedEventHandler(object sender, ScannedEventArgs e);
    
	/// <include file='TwainDeviceDoc.xml' path='TwainDevice/TwainDevice/*'/>
	public class TwainDevice : IDisposable
    {
        #region Private Variables

        // The actual TWAIN device id
        private IntPtr twainDeviceId = IntPtr.Zero;

        // Constants used by the callback
        private const int WM_USER = 0x400;
        /// <summary>
        /// With WM_USER = 0x400 this is 0x400 + 200 = 1224. NotifyProcCallback raises Scanning when
        /// the worker sends it.
        /// </summary>
        private const int WM_PRESCAN = (WM_USER + 200); /* Fire before image scanned    */
        /// <summary>
        /// 0x400 + 201 = 1225. NotifyProcCallback raises Scanned when the worker sends it.
        /// </summary>
        private const int WM_POSTSCAN = (WM_USER + 201); /* Fire after image scanned     */
        /// <summary>
        /// 0x400 + 202 = 1226. NotifyProcCallback has no case for it, so this message falls to the
        /// default branch and returns 0.
        /// </summary>
        private const int WM_CLOSEDSREQ = (WM_USER + 202); /* Fire after close DS request  */
        /// <summary>
        /// Same number as the Windows WM_GETFONT message. NotifyProcCallback answers it with a font
        /// handle built from Caption.Font.
        /// </summary>
        private const int WM_GETFONT = 49; /* Message: WM_GETFONT  */
        /// <summary>
        /// GetWorkerValueForCapability returns this value for IcapLampstate.
        /// </summary>
        private const int USELESS_PARAM = 17; /* Used in the switches */

        // Variables used by the property getters/setters
        ApplicationIdentity myAppId;
        /// <summary>
        /// Built in the constructor from twainDeviceId, like myAppId. Both are disposed in
        /// Dispose(bool) before the worker handle is destroyed, and the public getters return these
        /// references without any worker call.
        /// </summary>
        Caption myCaption;

        // Variables used by the NotifyProc callback
        Drarivan.TwainProSdk.WorkerImports.NOTIFYPROC notifyProcCallback;
        #endregion

        #region Events

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/Scanned/*'/>
        public event ScannedEventHandler Scanned;

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/Scanning/*'/>
        public event ScanningEventHandler Scanning;

        #endregion

        #region Constructors

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/.ctor/*'/>
        public TwainDevice(TwainPro workspace)
        {
            // Initialize must run first because it fills twainDeviceId, and the two subcomponents
            // below are built with that handle.
            Initialize(workspace);

            // Initialize the subcomponents
            myAppId = new ApplicationIdentity(twainDeviceId);
            // Both subcomponents receive the same worker handle that this object later destroys in
            // Dispose(bool).
            myCaption = new Caption(twainDeviceId);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~TwainDevice() 
        {
            // The finalizer passes false, but Dispose(bool) never reads its flag. Finalization
            // therefore does the same subcomponent disposal and worker destruction as an explicit
            // Dispose call.
            Dispose(false);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Private function that initializes the TWAIN device.
        /// </summary>
        /// <param name="workspace">The TwainPro object for which this device belongs</param>
        private void Initialize(TwainPro workspace)
        {
            // Locking on the type object serializes initialization across every TwainDevice in the
            // process, not just within one instance.
            lock(typeof(TwainDevice))
            {

	            // Initialize the device
	            int twainReturn = WorkerImports.WorkerInitializeTwainPro(workspace.Worker,
                                                                         out twainDeviceId);
	            // WorkerInitializeTwainPro writes the new worker handle into twainDeviceId, and
	            // every later call in this class passes that handle. Execution continues past a
	            // failure only if HandleError returns.
	            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
	            {
		            ErrorHandler.HandleError(twainDeviceId, twainReturn);
	            }

	            // Set the DR mode
	            twainReturn = WorkerImports.WorkerSetRunTime(twainDeviceId, workspace.GetDRMode());
	            // Applies the workspace's GetDRMode value to the new worker before any property or
	            // session call can use it.
	            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
	            {
		            ErrorHandler.HandleError(twainDeviceId, twainReturn);
	            }

	            // Set the parent window
	            twainReturn = WorkerImports.WorkerSetAppWindow(twainDeviceId, workspace.ParentWindowHandle);
	            // The worker receives the workspace's ParentWindowHandle as its application
	            // window.
	            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
	            {
		            ErrorHandler.HandleError(twainDeviceId, twainReturn);
	            }

	            // Set the callback
	            notifyProcCallback = new WorkerImports.NOTIFYPROC(NotifyProcCallback);
	            // Registers NotifyProcCallback with a user value of IntPtr.Zero. From here on the
	            // worker can call back for font requests and the pre-scan and post-scan messages.
	            WorkerImports.WorkerSetNotify(twainDeviceId,
                                              notifyProcCallback,
                                              IntPtr.Zero);
            }
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/ApplicationIdentity/*'/>
        [Browsable(false)]
        public ApplicationIdentity ApplicationIdentity
        {
            get 
            {
                // Returns the instance built in the constructor. No worker call is made.
                return myAppId;
            }
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/Caption/*'/>
        [Browsable(false)]
        public Caption Caption
        {
            get
            {
                // Returns the instance built in the constructor. NotifyProcCallback reads its Font
                // when answering WM_GETFONT.
                return myCaption;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Gets or sets the transfer mode for scanning.")]
		[DefaultValue(TransferMode.TwsxNative)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/TransferMode/*'/>
		public TransferMode TransferMode
		{
			get
			{
                // The worker-backed properties share one pattern: read through an out parameter,
                // pass a non-success code to ErrorHandler, then return the out value. Nothing is
                // cached here, so each read is a native round trip.
                int transferMode = 0;
                int twainReturn = WorkerImports.WorkerGetTransferMode(twainDeviceId, out transferMode);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }

				// The worker's int is cast directly to TransferMode without a range check, so an
				// unknown code becomes an unnamed enum value.
				return (TransferMode)(transferMode);
			}
			
			set
			{
                // The enum's numeric value is passed to the worker unchanged.
                int twainReturn = WorkerImports.WorkerSetTransferMode(twainDeviceId, (int)value);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Gets or sets the maximum number of images expected from a TWAIN Data Source that supports multiple image scanning.")]
		[DefaultValue(-1)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/MaximumImages/*'/>
		public Int32 MaximumImages
		{
			get
			{
				int maxImages = 0;
				// Every read goes to the worker. Nothing on the managed side remembers the last
				// value set.
				int twainReturn = WorkerImports.WorkerGetMaxImages(twainDeviceId, out maxImages);

				if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return maxImages;
			}

			set
			{
				// The value is passed through unchanged. The attribute default of -1 is designer
				// metadata and is not enforced by this setter.
				int twainReturn = WorkerImports.WorkerSetMaxImages(twainDeviceId, value);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Gets or sets the Data Source User Interface flag.")]
		[DefaultValue(true)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/ShowUserInterface/*'/>
		public bool ShowUserInterface
		{
			get
			{
				bool showUserInterface = false;
				// Reads the user-interface flag stored in the worker for this handle.
				int twainReturn = WorkerImports.WorkerGetShowUI(twainDeviceId, out showUserInterface);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return showUserInterface;
			}

			set
			{
                // Only the worker's flag changes. No user interface is shown or hidden by this
                // call itself.
                int twainReturn = WorkerImports.WorkerSetShowUI(twainDeviceId, value);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Enables the extended capabilities TWCAP_FEEDPAGE and TWCAP_CLEARPAGE.")]
		[DefaultValue(true)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/EnableExtendedCapabilities/*'/>
		public bool EnableExtendedCapabilities
		{
			get
			{
				bool enableExtendedCapabilities = false;
				// Reads the extended-capabilities flag from the worker through
				// WorkerGetEnableExtCaps.
				int twainReturn = WorkerImports.WorkerGetEnableExtCaps(twainDeviceId, out enableExtendedCapabilities);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return enableExtendedCapabilities;
			}

			set
			{
				// Writes the flag through WorkerSetEnableExtCaps. The managed object keeps no
				// copy.
				int twainReturn = WorkerImports.WorkerSetEnableExtCaps(twainDeviceId, value);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Enables if extended image info attributes can be retrieved from the source.")]
		[DefaultValue(false)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/EnableExtendedImageInfo/*'/>
		public bool EnableExtendedImageInfo
		{
			get
			{
				bool enableExtendedImageInfo = false;
				// The extended image info flag is held by the worker under the
				// WorkerGetCapExtInfoEnabled call.
				int twainReturn = WorkerImports.WorkerGetCapExtInfoEnabled(twainDeviceId, out enableExtendedImageInfo);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return enableExtendedImageInfo;
			}

			set
			{
				// Writes the flag through WorkerSetCapExtInfoEnabled on the same handle.
				int twainReturn = WorkerImports.WorkerSetCapExtInfoEnabled(twainDeviceId, value);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Indicates whether the session with the data source and data source manager will be closed before returning from the StartSession method.")]
		[DefaultValue(true)]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/CloseSessionAfterAcquisition/*'/>
		public bool CloseSessionAfterAcquisition
		{
			get 
			{
				bool closeSessionAfterAcquisition = false;
				// Reads the worker's close-session flag. StartSession passes no flag of its own,
				// so the worker uses whatever value is stored here.
				int twainReturn = WorkerImports.WorkerGetCloseSessionAfterAcquisition(twainDeviceId, out closeSessionAfterAcquisition);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return closeSessionAfterAcquisition;
			}

			set 
			{
				// Stores the flag in the worker before StartSession is called.
				int twainReturn = WorkerImports.WorkerSetCloseSessionAfterAcquisition(twainDeviceId, value);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}
			}
		}

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/CloseOnCancel/*'/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Specifies whether the TWAIN User Interface should be closed when the operation is cancelled.")]
		[DefaultValue(false)]
        [Browsable(false)]
		public bool CloseOnCancel
		{
			get
			{
				bool closeOnCancel = false;
				// Reads the close-on-cancel flag held by the worker.
				int twainReturn = WorkerImports.WorkerGetCloseOnCancel(twainDeviceId, out closeOnCancel);
				if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
				{
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
				}

				return closeOnCancel;
			}
			
			set
			{
				// Writes the flag to the worker unchanged.
				int twainReturn = WorkerImports.WorkerSetCloseOnCancel(twainDeviceId, value);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
                {
					ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Gets or sets the Image Layout rectangle for the current Data Source.")]
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/ImageLayout/*'/>
		public RectangleF ImageLayout
		{
			get
			{
				float l, t, r, b;                
                // The worker reports the layout as four edges in the order left, top, right,
                // bottom.
                int twainReturn = WorkerImports.WorkerGetImageLayout(twainDeviceId, out l, out t, out r, out b);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }

                // Converts edges to origin and size. For example, l = 1, t = 2, r = 8.5, b = 11
                // gives X = 1, Y = 2, Width = 7.5, Height = 9.
                return (new RectangleF(l, t, r - l, b - t));                
            }

			set
			{
                // RectangleF.Right and Bottom are X + Width and Y + Height. The rectangle from the
                // example is sent back as the edges 1, 2, 8.5, 11, so the worker always receives
                // edges.
                int twainReturn = WorkerImports.WorkerSetImageLayout(twainDeviceId,
                                                                     value.Left,
                                                                     value.Top,
                                                                     value.Right,
                                                                     value.Bottom);
                    
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
                {
                    ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
			}
		}

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/OpenSession/*'/>
        public void OpenSession()
        {
            // The version-aware calls share one pattern: pass the requested dsmVersion, receive
            // the version the worker actually used, and store it in dsmVersionInUse.
            int versionInUse = (int)dsmVersionInUse;

			// The worker receives the requested version as an int and reports the version in use
			// through versionInUse.
			int twainReturn = WorkerImports.WorkerOpenSession(twainDeviceId, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}
            
            // Overwrites the cached in-use version with the worker's report.
            // DataSourceManagerVersionInUse then returns this value without another worker call.
            dsmVersionInUse = (DataSourceManagerVersion)versionInUse;            
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/StartSession/*'/>
        public void StartSession()
        {
            int versionInUse = (int)dsmVersionInUse;

			// Same version handling as OpenSession, through WorkerStartSession.
			int twainReturn = WorkerImports.WorkerStartSession(twainDeviceId, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            // StartSession refreshes the cached in-use version as well.
            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/SelectSource/*'/>
        public void SelectSource()
        {
            int versionInUse = (int)dsmVersionInUse;

			// SelectSource also passes the requested version and records the version the worker
			// used.
			int twainReturn = WorkerImports.WorkerSelectSource(twainDeviceId, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/OpenDataSourceManager/*'/>
        public void OpenDataSourceManager()
        {
            int versionInUse = (int)dsmVersionInUse;

			// Opening the Data Source Manager follows the same request-and-report version pattern.
			int twainReturn = WorkerImports.WorkerOpenDSM(twainDeviceId, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetCustomDataSourceData/*'/>
        public void GetCustomDataSourceData(string customDataSourceDataFileName)
        {
			// The file name is passed to the worker as is. No version is exchanged, so
			// dsmVersionInUse is left untouched.
			int twainReturn = WorkerImports.WorkerGetCustomDSData(twainDeviceId, customDataSourceDataFileName);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/SetCustomDataSourceData/*'/>
        public void SetCustomDataSourceData(string customDataSourceDataFileName)
        {
			// Mirrors GetCustomDataSourceData, with the same file name handling and no version
			// exchange.
			int twainReturn = WorkerImports.WorkerSetCustomDSData(twainDeviceId,customDataSourceDataFileName);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/DisplayUserInterface/*'/>
        public void DisplayUserInterface()
        {
            int versionInUse = (int)dsmVersionInUse;

			// DisplayUserInterface passes the requested version and stores the one the worker
			// reports.
			int twainReturn = WorkerImports.WorkerDisplayUI(twainDeviceId, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/SaveSettings/*'/>
        public void SaveSettings(string filename)
        {
            int versionInUse = (int)dsmVersionInUse;

			// The file name travels together with the requested version, and the reported version
			// replaces dsmVersionInUse.
			int twainReturn = WorkerImports.WorkerSaveSettings(twainDeviceId, filename, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/LoadSettings/*'/>
        public void LoadSettings(string filename)
        {
            int versionInUse = (int)dsmVersionInUse;

			// Same call shape as SaveSettings, through WorkerLoadSettings.
			int twainReturn = WorkerImports.WorkerLoadSettings(twainDeviceId, filename, (int)dsmVersion, out versionInUse);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}

            dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/CloseSession/*'/>
        public void CloseSession()
        {
			// CloseSession takes only the handle and leaves both version fields unchanged.
			int twainReturn = WorkerImports.WorkerCloseSession(twainDeviceId);
			if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
			{
				ErrorHandler.HandleError(twainDeviceId, twainReturn);
			}
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/IsCapabilitySupported/*'/>
        public Boolean IsCapabilitySupported(Capability capability)
        {
            // isSupported stays false unless WorkerGetCapSupported succeeds, so every earlier
            // failure returns false.
            bool isSupported = false;

            // Set the capability
            int twainReturn = WorkerImports.WorkerSetCapability(twainDeviceId,
                GetWorkerValueForCapability(capability));

            // Standard capabilities are selected by the worker index from
            // GetWorkerValueForCapability, not by the enum's own value. The support query below
            // then applies to that selection.
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                // Returns false after reporting, without asking the worker about support.
                return isSupported;
            }

            // Get the cap support
            twainReturn = WorkerImports.WorkerGetCapSupported(twainDeviceId, out isSupported);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
            }

            return isSupported;
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/IsAdvancedCapabilitySupported/*'/>
        public Boolean IsCapabilitySupported(AdvancedCapability capability)
        {
            // Starts false, so every failure path below returns false.
            bool isSupported = false;

            // Set the capability to 'Advanced'
            int twainReturn = WorkerImports.WorkerSetCapability(twainDeviceId,
                100);

            // Selecting 100 puts the worker in advanced mode. WorkerSetCapAdvanced then picks the
            // capability by raw number.
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return isSupported;
            }

            // Set the actual advanced capability
            twainReturn = WorkerImports.WorkerSetCapAdvanced(twainDeviceId, (int)capability);
            // The enum's numeric value is the capability number sent to the worker; no mapping
            // table is used for advanced capabilities.
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return isSupported;
            }

            
            // Get the cap support
            twainReturn = WorkerImports.WorkerGetCapSupported(twainDeviceId, out isSupported);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
            }

            // True only when all three worker calls succeed and the worker reports support.
            return isSupported;
        }

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/IsCustomCapabilitySupported/*'/>
		public Boolean IsCapabilitySupported(Int32 capability)
        {
            // Same sequence as the AdvancedCapability overload, but the caller supplies the raw
            // number, so any number can be tested.
            bool isSupported = false;

            // Set the capability to 'Advanced'
            int twainReturn = WorkerImports.WorkerSetCapability(twainDeviceId, 100);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return isSupported;
            }

            // Set the actual advanced capability
            twainReturn = WorkerImports.WorkerSetCapAdvanced(twainDeviceId, capability);
            // The raw Int32 goes to the worker unchanged.
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return isSupported;
            }

            // Get the cap support
            twainReturn = WorkerImports.WorkerGetCapSupported(twainDeviceId, out isSupported);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
            }

            return isSupported;
        }

        /// <summary>
        /// Private function that uses the WorkerAPIs to get the capability container type.
        /// </summary>
        /// <param name="capability">The capability to find the container type for</param>
        private int GetCapabilityContainerType(int capability)
        {            
            // type stays 0 on every failure path and for an unsupported capability. GetCapability
            // switches on this value.
            int type = 0;
            bool isSupported = false;
            
            // Set the capability to 'Advanced'
            int twainReturn = WorkerImports.WorkerSetCapability(twainDeviceId,
                                                       100);
            // Always uses the advanced path, so every capability is identified here by its raw
            // number.
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return type;
            }

            // Set the actual advanced capability
            twainReturn = WorkerImports.WorkerSetCapAdvanced(twainDeviceId, capability);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return type;
            }

            
            // Get the cap support
            twainReturn = WorkerImports.WorkerGetCapSupported(twainDeviceId, out isSupported);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
                return type;
            }

            // The container type is queried only for a supported capability.
            if (isSupported)
            {
                twainReturn = WorkerImports.WorkerGetCapType(twainDeviceId, out type);
                if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, twainReturn);
                }
                // Returns the worker's container type code, even after a reported failure of that
                // query.
                return type;
            }

            // Capability not supported
            ErrorHandler.HandleError(twainDeviceId, 0x1B80);
            // Reached after the not-supported code has been reported. The result is 0.
            return type;
        }
        
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetCapability/*'/>
        public CapabilityContainer GetCapability(Capability capability)
        {
			// Passes the enum's numeric value to the Int32 overload, not the index from
			// GetWorkerValueForCapability, so the capability is selected through the advanced
			// path.
			return GetCapability((int)capability);
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetAdvancedCapability/*'/>
        public CapabilityContainer GetCapability(AdvancedCapability capability)
        {
			// The AdvancedCapability value is likewise sent as its raw number.
			return GetCapability((int)capability);
        }

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetCustomCapability/*'/>
        public CapabilityContainer GetCapability(Int32 capability)
        {
            // retval stays null if the container type matches none of the four cases below.
            CapabilityContainer retval = null;

            float dTemp = 0;
            int iNumItems = 0;
            int returnCode;
			// Besides returning the type, this call leaves the capability selected on the worker.
			// Every WorkerGetCap call below reads from that selection.
			int type = GetCapabilityContainerType(capability);

            switch (type)
            {
                // A one-value container is read three ways: as a number, as a string and as a
                // frame. The shape of the data decides which container type is built.
                case CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ONEVALUE:
                    {
                        returnCode = WorkerImports.WorkerGetCapValue(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return null;
                        }

                        IntPtr p1;
                        returnCode = WorkerImports.WorkerGetCapString(twainDeviceId, out p1);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return null;
                        }

                        // Marshal.PtrToStringAnsi returns null for a zero pointer, and
                        // string.IsNullOrEmpty below treats null like an empty string.
                        string sTemp = Marshal.PtrToStringAnsi(p1);

                        Single fp1, fp2, fp3, fp4;
                        returnCode = WorkerImports.WorkerGetCapFrame(twainDeviceId, out fp1, out fp2, out fp3, out fp4);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return null;
                        }

                        // Any non-zero edge makes this a frame. The edges become origin and size,
                        // so edges 0, 0, 8.5, 11 give a frame 8.5 wide and 11 high.
                        if (fp1 != 0 || fp2 != 0 || fp3 != 0 || fp4 != 0)
                        {
                            retval = new CapabilityContainerFrame(capability);
                            ((CapabilityContainerFrame)retval).Value = new RectangleF(fp1,
                                                                             fp2,
                                                                             fp3-fp1,
                                                                             fp4-fp2);
                        }
                        else
                        {
                            // A string container is built only when the number is 0 and the string
                            // is non-empty. Value 0 with text gives a string, value 300 gives a
                            // float whatever the text, and 0 with no text gives a float 0.
                            if (dTemp == 0 && !string.IsNullOrEmpty(sTemp)) //then
                            {
                                retval = new CapabilityContainerOneValueString(capability);
                                ((CapabilityContainerOneValueString)retval).Value = sTemp;
                            }
                            else
                            {
                                retval = new CapabilityContainerOneValueFloat(capability);
                                ((CapabilityContainerOneValueFloat)retval).Value = dTemp;
                            }
                        }
                    }
                    break;
                case CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ENUM:
                    {
                        // The item count bounds the loop below. With 0 items the enum comes back
                        // with an empty collection and no current or default value set.
                        returnCode = WorkerImports.WorkerGetCapNumItems(twainDeviceId, out iNumItems);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }

                        // From here retval serves as a scratch reference for each item.
                        // enumeratedValue keeps the enum, and retval is pointed back at it after
                        // the loop.
                        retval = new CapabilityContainerEnum(capability);

                        CapabilityContainerEnum enumeratedValue = (CapabilityContainerEnum)retval;
                        // The collection is prepared before any item is added to Values.
                        enumeratedValue.InitializeCollection();

                        for (int index = 0; index < iNumItems; index++)
                        {
                            // Get the value
                            returnCode = WorkerImports.WorkerGetCapItem(twainDeviceId, index, out dTemp);
                            // Each item is read as a number, a string and a frame, as in the
                            // one-value case, and each item is classified on its own.
                            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                            {
                                ErrorHandler.HandleError(twainDeviceId, returnCode);
                                // A failure reading any item discards the whole enum and returns
                                // null.
                                return null;
                            }

                            // Get the string
                            IntPtr p1;
                            returnCode = WorkerImports.WorkerGetCapItemString(twainDeviceId, index, out p1);
                            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                            {
                                ErrorHandler.HandleError(twainDeviceId, returnCode);
                                return null;
                            }

                            string sTemp = Marshal.PtrToStringAnsi(p1);

                            // Get the rect
                            float f1, f2, f3, f4;
                            returnCode = WorkerImports.WorkerGetCapItemFrame(twainDeviceId, index, out f1, out f2, out f3, out f4);
                            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                            {
                                ErrorHandler.HandleError(twainDeviceId, returnCode);
                                return null;
                            }

                            // For frame items, the enum's current and default frames are read
                            // once, when handling the first item.
                            if (f1 != 0 || f2 != 0 || f3 != 0 || f4 != 0)
                            {
                                // Send in the "current" value first
                                if (index == 0)
                                {
                                    float a, b, c, d;
                                    // WorkerGetCapDefaultFrame gives the default edges and
                                    // WorkerGetCapFrame the current edges. Both become rectangles
                                    // of width right minus left and height bottom minus top.
                                    returnCode = WorkerImports.WorkerGetCapDefaultFrame(twainDeviceId,
                                                                                   out a,
                                                                                   out b,
                                                                                   out c,
                                                                                   out d);
                                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                                    {
                                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                                        // At index 0, retval still refers to the enum, so a
                                        // failure here returns the enum with an empty Values
                                        // collection.
                                        return retval;
                                    }

                                    // Send in the "current" value first
                                    float cl, ct, cr, cb;
                                    returnCode = WorkerImports.WorkerGetCapFrame(twainDeviceId,
                                                                                 out cl,
                                                                                 out ct,                                   
                                                                                 out cr,
                                                                                 out cb);
                                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                                    {
                                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                                        return retval;
                                    }

                                    // InitializeProperties takes the current value first and the
                                    // default value second.
                                    enumeratedValue.InitializeProperties(new RectangleF(cl, ct, cr-cl, cb-ct),
                                                                         new RectangleF(a, b, c-a, d-b));
                                }

                                // Pack the enum with the current item
                                retval = new CapabilityContainerFrame(capability);
                                ((CapabilityContainerFrame)retval).Value = new RectangleF(f1,
                                                                                 f2,
												                                 f3-f1,
                                                                                 f4-f2);

                                // Each frame item gets its own container, added in the worker's
                                // index order.
                                enumeratedValue.Values.Add((CapabilityContainerFrame)retval);
                            }
                            else
                            {
                                // The same number-or-string rule as the one-value case, written
                                // the other way round: the item is a float unless its number is 0
                                // and its string is non-empty.
                                if (dTemp != 0 || string.IsNullOrEmpty(sTemp)) //then
                                {
                                    // Send in the "current" value first
                                    if (index == 0)
                                    {
                                        // Get the default value
                                        float fDefault = 0;
                                        // The default and current numbers are read once, at index
                                        // 0, and stored on the enum before any item is added.
                                        returnCode = WorkerImports.WorkerGetCapDefault(twainDeviceId, out fDefault);
                                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                                        {
                                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                                            // At this point retval is still the enum, so the
                                            // caller receives it with no items.
                                            return retval;
                                        }

                                        // Get the current value
                                        float fCurrent = 0;
                                        returnCode = WorkerImports.WorkerGetCapValue(twainDeviceId, out fCurrent);
                                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                                        {
                                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                                            return retval;
                                        }

                                        // Initialize the collection
                                        enumeratedValue.InitializeProperties(fCurrent, fDefault);
                                    }

                                    // Pack the enum with the current item
                                    retval = new CapabilityContainerOneValueFloat(capability);
                                    ((CapabilityContainerOneValueFloat)retval).Value = dTemp;

                                    enumeratedValue.Values.Add((CapabilityContainerOneValueFloat)retval);
                                }
                                else
                                {
                                    // Send in the "current" value first
                                    if (index == 0)
                                    {
                                        // Get the current value
                                        IntPtr current;
                                        // Only the current string is read for string enums.
                                        returnCode = WorkerImports.WorkerGetCapString(twainDeviceId, out current);
                                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                                        {
                                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                                            return retval;
                                        }

                                        string sCurrent = Marshal.PtrToStringAnsi(current);
                                        CapabilityContainerOneValueString values = new CapabilityContainerOneValueString(capability);
                                        values.Value = sCurrent;

                                        // Using an empty string for the default value.
                                        // Our API does not supply a default value for strings.
                                        enumeratedValue.InitializeProperties(sCurrent, "");                                        
                                    }

                                    // Pack the enum with the current item
                                    retval = new CapabilityContainerOneValueString(capability);
                                    ((CapabilityContainerOneValueString)retval).Value = sTemp;

                                    // String items are added in index order, just like frame and
                                    // float items.
                                    enumeratedValue.Values.Add((CapabilityContainerOneValueString)retval);
                                }
                            }
                        }

                        // Points retval back at the enum, since the loop used it for individual
                        // items.
                        retval = enumeratedValue;
                    }

                    break;
                case CapabilityContainerType.MTWAIN_CONTAINER_TYPE_RANGE:
                    {
                        // The range container is created before any read, so a failure partway
                        // through returns it with the fields read so far.
                        retval = new CapabilityContainerRange(capability);
                        CapabilityContainerRange range = (CapabilityContainerRange)retval;

                        // The range is read in the order default, current value, minimum, maximum,
                        // step. Each value is stored on the container as soon as it is read.
                        returnCode = WorkerImports.WorkerGetCapDefault(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }
                        range.SetDefault(dTemp);

                        returnCode = WorkerImports.WorkerGetCapValue(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }
                        range.Value = dTemp;

                        returnCode = WorkerImports.WorkerGetCapMin(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                        }
                        range.Minimum = dTemp;

                        returnCode = WorkerImports.WorkerGetCapMax(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }
                        range.Maximum = dTemp;

                        returnCode = WorkerImports.WorkerGetCapStep(twainDeviceId, out dTemp);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }
                        range.SetStep(dTemp);
                    }

                    break;
                case CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ARRAY:
                    {
                        // Arrays carry only numbers and strings. Unlike enums, no frame, current
                        // or default value is read.
                        returnCode = WorkerImports.WorkerGetCapNumItems(twainDeviceId, out iNumItems);
                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return retval;
                        }

                        CapabilityContainerArray arrayValue = new CapabilityContainerArray(capability);

                        retval = arrayValue;
                        // The array is initialized before any item is added.
                        arrayValue.Initialize();

                        for (int index = 0; index < iNumItems; index++)
                        {
                            returnCode = WorkerImports.WorkerGetCapItem(twainDeviceId, index, out dTemp);
                            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                            {
                                ErrorHandler.HandleError(twainDeviceId, returnCode);
                                // A failure on any item returns null and discards the items read
                                // so far.
                                return null;
                            }

                            IntPtr p1;
                            returnCode = WorkerImports.WorkerGetCapItemString(twainDeviceId, index, out p1);
                            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                            {
                                ErrorHandler.HandleError(twainDeviceId, returnCode);
                                return null;
                            }

                            string sTemp = Marshal.PtrToStringAnsi(p1);

                            // Same number-or-string rule as the one-value and enum cases.
                            if (dTemp == 0 && !string.IsNullOrEmpty(sTemp)) 
                            {
                                CapabilityContainerOneValueString values = new CapabilityContainerOneValueString(capability);
                                values.Value = sTemp;

                                ((CapabilityContainerArray)retval).Values.Add(values);
                            }
                            else
                            {
                                CapabilityContainerOneValueFloat values = new CapabilityContainerOneValueFloat(capability);
                                values.Value = dTemp;

                                ((CapabilityContainerArray)retval).Values.Add(values);
                            }
                        }
                    }

                    break;
            }
          
            // Returns a frame, string, float, enum, range or array container, or null.
            return retval;
        }

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/SetCapability/*'/>
        public void SetCapability(CapabilityContainer capabilityContainer)
        {
			
            // Works in four stages: select the capability, confirm support, stage the container's
            // type and values with the Out calls, then commit them with WorkerSetCapOut.
            bool isSupported = false;
            int returnCode;
            // A null container throws NullReferenceException here. Advanced containers are
            // selected by raw number after switching to mode 100; all others go through
            // GetWorkerValueForCapability.
            if (capabilityContainer.IsUsingAdvancedCap())
            {
                // Set the capability to 'Advanced'
                returnCode = WorkerImports.WorkerSetCapability(twainDeviceId,
                                                               100);
                if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, returnCode);
                    return;
                }

                // Set the actual advanced capability
                returnCode = WorkerImports.WorkerSetCapAdvanced(twainDeviceId, capabilityContainer.Capability);
                if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, returnCode);
                    return;
                }
            }
            else
            {
                // Set the capability
                returnCode = WorkerImports.WorkerSetCapability(twainDeviceId,
                                                               GetWorkerValueForCapability(
                                                               (Capability)capabilityContainer.Capability));
                // The container's number was cast back to Capability for the mapping, and a number
                // without a mapped case is sent as 0.
                if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, returnCode);
                    return;
                }
            }

            // Get the cap support
            returnCode = WorkerImports.WorkerGetCapSupported(twainDeviceId, out isSupported);
            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
			{
                ErrorHandler.HandleError(twainDeviceId, returnCode);
                return;
			}
			
			// For an unsupported capability nothing is staged or committed; the not-supported code
			// is reported instead.
			if (isSupported)
			{
                // Each branch stages the container type before its values.
                if (capabilityContainer is CapabilityContainerFrame)
                {
                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ONEVALUE);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    CapabilityContainerFrame frame = (CapabilityContainerFrame)(capabilityContainer);
					// Right and Bottom turn the frame back into edges. X 1, Y 2, Width 7.5, Height
					// 9 is sent as 1, 2, 8.5, 11.
					returnCode = WorkerImports.WorkerSetCapFrameOut(twainDeviceId,
                                                                    frame.Value.Left,
                                                                    frame.Value.Top,
                                                                    frame.Value.Right,
                                                                    frame.Value.Bottom);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
                }
                else if (capabilityContainer is CapabilityContainerOneValueFloat)
                {
                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ONEVALUE);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    CapabilityContainerOneValueFloat values = (CapabilityContainerOneValueFloat)(capabilityContainer);
                    // A single float goes out after the one-value type has been staged.
                    returnCode = WorkerImports.WorkerSetCapValueOut(twainDeviceId, values.Value);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
                }
                else if (capabilityContainer is CapabilityContainerEnum)
                {
                    // An enum whose current value is a string returns just below without staging,
                    // committing or reporting anything.
                    CapabilityContainerEnum enumValues = (CapabilityContainerEnum)(capabilityContainer);

	                //String type is not supported for sending
	                if (enumValues.CurrentValue is CapabilityContainerOneValueString)
		                return;

                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ENUM);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }


                    // The current value is sent as a frame or as a float according to its type.
                    // Any other type throws InvalidCastException in the float branch.
                    if (enumValues.CurrentValue is CapabilityContainerFrame)
                    {
                        RectangleF value = ((CapabilityContainerFrame)(enumValues.CurrentValue)).Value;

                        returnCode = WorkerImports.WorkerSetCapFrameOut(twainDeviceId,
                                                                        value.Left,
                                                                        value.Top,
                                                                        value.Right,
                                                                        value.Bottom);
                    }
                    else
                    {
                        float value = ((CapabilityContainerOneValueFloat)(enumValues.CurrentValue)).Value;
                        returnCode = WorkerImports.WorkerSetCapValueOut(twainDeviceId, value);
                    }

                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
					
                    // Frame enums give their length through the frame-specific count call and
                    // other enums through the plain count. The count is staged before the items
                    // indexed 0 to Count - 1.
                    if (enumValues.CurrentValue is CapabilityContainerFrame)
                    {
                        returnCode = WorkerImports.WorkerSetCapNumFrameItemsOut(twainDeviceId, enumValues.Values.Count);
                    }
                    else
                    {
                        returnCode = WorkerImports.WorkerSetCapNumItemsOut(twainDeviceId, enumValues.Values.Count);
                    }
					
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
					
					
					// Each item is cast according to its own type, so a string item in the list
					// throws InvalidCastException.
					for (int i = 0; i < enumValues.Values.Count; i++)
					{
                        if (enumValues.Values[i] is CapabilityContainerFrame)
                        {
                            RectangleF value = ((CapabilityContainerFrame)(enumValues.Values[i])).Value;
						    returnCode = WorkerImports.WorkerSetCapItemFrameOut(twainDeviceId,
                                                                                i,
                                                                                value.Left,
                                                                                value.Top,
                                                                                value.Right,
                                                                                value.Bottom);
                        }
                        else
                        {
                            float data = ((CapabilityContainerOneValueFloat)(enumValues.Values[i])).Value;
                            returnCode = WorkerImports.WorkerSetCapItemOut(twainDeviceId, i, data);
                        }

                        if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                            return;
                        }
					}

                }
                else if (capabilityContainer is CapabilityContainerRange)
                {                
                    // A range is sent in the order value, minimum, maximum, step. Its default is
                    // not sent.
                    CapabilityContainerRange range = (CapabilityContainerRange)(capabilityContainer);

                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_RANGE);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    returnCode = WorkerImports.WorkerSetCapValueOut(twainDeviceId, range.Value);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    returnCode = WorkerImports.WorkerSetCapMinOut(twainDeviceId, range.Minimum);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    returnCode = WorkerImports.WorkerSetCapMaxOut(twainDeviceId, range.Maximum);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    returnCode = WorkerImports.WorkerSetCapStepOut(twainDeviceId, range.Step);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
                }
                else if (capabilityContainer is CapabilityContainerArray)
                {                
                    // Only the first item is checked for a string. Such an array returns silently,
                    // and an empty array is staged with a count of 0.
                    CapabilityContainerArray enumValues = (CapabilityContainerArray)(capabilityContainer);                

	                //String type is not supported for sending
	                if (enumValues.Values.Count>0 && 
                        enumValues.Values[0] is CapabilityContainerOneValueString)
		                return;

                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ARRAY);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    returnCode = WorkerImports.WorkerSetCapNumItemsOut(twainDeviceId, enumValues.Values.Count);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

					for (int i = 0; i < enumValues.Values.Count; i++)
					{
						// Every item must be a float container; any other type throws
						// InvalidCastException.
						float data = ((CapabilityContainerOneValueFloat)(enumValues.Values[i])).Value;
						returnCode = WorkerImports.WorkerSetCapItemOut(twainDeviceId, i, data);
						if (returnCode != ReturnCode.MTWAIN_SUCCESS)
						{
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
							return;
						}
					}
                }
                else if (capabilityContainer is CapabilityContainerOneValueString)
                {                
                    CapabilityContainerOneValueString stringValue = (CapabilityContainerOneValueString)(capabilityContainer);

                    // Set the type out
                    returnCode = WorkerImports.WorkerSetCapTypeOut(twainDeviceId,
                                                         CapabilityContainerType.MTWAIN_CONTAINER_TYPE_ONEVALUE);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }

                    // String one-values are staged through WorkerSetCapStringOut after the
                    // one-value type.
                    returnCode = WorkerImports.WorkerSetCapStringOut(twainDeviceId, stringValue.Value);
                    if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                    {
                        ErrorHandler.HandleError(twainDeviceId, returnCode);
                        return;
                    }
                }

				// Set the capability
                returnCode = WorkerImports.WorkerSetCapOut(twainDeviceId);
                // Reached after all staging for a supported capability. A container of none of the
                // listed types gets here with nothing staged.
                if (returnCode != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, returnCode);
                    return;
                }

			
			}
			else
            {
                // Capability not supported
                ErrorHandler.HandleError(twainDeviceId, 0x1B80);
            }
		}
		
        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetCapabilityConstantDescription/*'/>
        public string GetCapabilityConstantDescription(Capability capability, int index)
        {
            // Set the capability
            int returnCode = WorkerImports.WorkerSetCapability(twainDeviceId,
                                                               GetWorkerValueForCapability(capability));
            // Selects the capability by its mapped worker index before asking for a description.
            if (returnCode != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, returnCode);
                return "";
            }

            // Get the cap constant
            IntPtr p1;
            // index chooses which constant description is read. The returned ANSI pointer is
            // copied into a managed string.
            returnCode = WorkerImports.WorkerGetCapDesc(twainDeviceId, index, out p1);
            if (returnCode == ReturnCode.MTWAIN_SUCCESS)
            {
                return Marshal.PtrToStringAnsi(p1);
            }
            else
            {
                ErrorHandler.HandleError(twainDeviceId, returnCode);
            }

            // Every failure path yields an empty string after reporting.
            return "";
        }

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/DataSourceManagerVersion/*'/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Specifies what version of the TWAIN Data Source Manager is used.")]
        public DataSourceManagerVersion DataSourceManagerVersion
        {
            get
            {
                // Returns only the requested version. The version actually negotiated comes from
                // DataSourceManagerVersionInUse.
                return dsmVersion;
            }

            set
            {
                // Version1 is refused in a 64-bit process, where IntPtr.Size is 8, and None in any
                // process. If HandleError returns, execution still goes on to the worker call
                // below.
                if(value == DataSourceManagerVersion.Version1 &&
                    System.IntPtr.Size == 8) //then
                {
                    ErrorHandler.HandleError(twainDeviceId, 0x1BBF);
                }

                if(value == DataSourceManagerVersion.None)
                {
                    ErrorHandler.HandleError(twainDeviceId, 0x1BC1);
                }

                int versionInUse = (int)dsmVersionInUse;
                // In one call the worker takes the requested version and reports which version it
                // will use.
                int returnCode = WorkerImports.WorkerSelectDSMVersion(twainDeviceId,
                                                                      (int)value,
                                                                      out versionInUse);
                if(returnCode != ReturnCode.MTWAIN_SUCCESS)
                {
                    ErrorHandler.HandleError(twainDeviceId, returnCode);
                    // On failure neither field changes, so the getter keeps returning the previous
                    // request.
                    return;
                }

                // Both fields are updated together, and only after the worker has accepted the
                // request.
                dsmVersion = value;
                dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
            }
        }

        /// <include file='TwainDeviceDoc.xml' path='TwainDevice/DataSourceManagerVersionInUse/*'/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		[Description("Specifies what version of the TWAIN Data Source Manager is currently in use.")]
        public DataSourceManagerVersion DataSourceManagerVersionInUse
        {
            get
            {
                // Queries the worker only while no version is known. Once one is cached, later
                // reads return the field without a worker call.
                if(dsmVersionInUse == DataSourceManagerVersion.None)
                {                    
                    int versionInUse = (int)dsmVersionInUse;
                    int returnCode = WorkerImports.WorkerSelectDSMVersion(twainDeviceId,
                                                                          (int)dsmVersion,
                                                                          out versionInUse);
                    // A failed query is not reported and leaves the result None, so the next read
                    // tries again.
                    if(returnCode == ReturnCode.MTWAIN_SUCCESS)
                    {
                        dsmVersionInUse = (DataSourceManagerVersion)(versionInUse);
                    }
                }

                return dsmVersionInUse;
            }
        }
        
		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/GetWorkerValueForCapability/*'/>
        internal Int32 GetWorkerValueForCapability(Capability capabilityEnum)
        {
            // Maps each public Capability to the worker's own capability index. The two numbering
            // schemes differ: IcapUnits is sent as 8 and CapXferCount as 19.
            switch (capabilityEnum)
            {
                case Capability.CapXferCount:
                    return 19;
                case Capability.IcapPixelType:
                    return 6;                    
                case Capability.IcapUnits:
                    return 8;
                case Capability.CapFeederEnabled:
                    return 25;
                case Capability.CapFeederLoaded:
                    return 26;		
                case Capability.CapAutoFeed:
                    return 20;		
                case Capability.CapClearPage:
                    return 22;		
                case Capability.CapFeedPage:
                    return 27;		
                case Capability.CapIndicators:
                    return 16;
                case Capability.CapPaperDetectable:
                    return 28;
                case Capability.CapUIControllable:
                    return 18;		
                case Capability.CapDeviceOnline:
                    return 15;
                case Capability.CapAutoScan:
                    return 21;		
                case Capability.CapDuplex:
                    return 23;		
                case Capability.CapDuplexEnabled:
                    return 24;		
                case Capability.IcapAutoBright:
                    return 0;
                case Capability.IcapBrightness:
                    return 1;
                case Capability.IcapContrast:
                    return 2;
                case Capability.IcapGamma:
                    return 3;
				case Capability.IcapLampstate:
                    // IcapLampstate maps to USELESS_PARAM, which is 17.
                    return USELESS_PARAM;
                case Capability.IcapPhysicalWidth:
                    return 4;
                case Capability.IcapPhysicalHeight:
                    return 5;
                case Capability.IcapXNativeResolution:
                    return 9;
                case Capability.IcapYNativeResolution:
                    return 10;
                case Capability.IcapXResolution:
                    return 11;
                case Capability.IcapYResolution:
                    return 12;
                case Capability.IcapRotation:
                    return 7;
                case Capability.IcapSupportedSizes:
                    return 30;
                case Capability.IcapXScaling:
                    return 13;
                case Capability.IcapYScaling:
                    return 14;
                case Capability.IcapBitDepth:
                    return 29;
                default:
                    // Any Capability without a case maps to 0, the same index as IcapAutoBright.
                    return 0;
            }
        }

        /// <summary>
        /// Internal function that gets the TWAIN Device ID.
        /// </summary>
        internal IntPtr GetTwainDeviceId()
        {
            // The returned handle is IntPtr.Zero once Dispose has run.
            return twainDeviceId;
        }

        /// <summary>
        /// Internal function for C++ to call back into C# when necessary.
        /// </summary>
        /// <param name="dwID">The device ID for the IntPtr C++ object.</param>
        /// <param name="dwMsg">The message being sent</param>
        /// <param name="dwUser">Unused</param>
        private int NotifyProcCallback(IntPtr dwID, int dwMsg,  int dwUser)
        {
            // The return value goes back to the worker: a font handle for WM_GETFONT, 1 or 0 as a
            // cancel flag for the two scan messages, and 0 for anything else.
            switch (dwMsg)
            {
                case WM_GETFONT:
                    // Font.ToHfont creates a GDI font handle from the caption's current font.
                    IntPtr temp = Caption.Font.ToHfont();

                    Int64 temp64 = temp.ToInt64();

                    // In a 64-bit process IntPtr.ToInt32 throws OverflowException for a handle
                    // outside the Int32 range, so such a handle is answered with 0 instead.
                    if (temp64 <= Int32.MaxValue && temp64 >= Int32.MinValue)
                    {
                        return temp.ToInt32();
                    }
                    else
                    {
                        return 0;
                    }
                case WM_PRESCAN:
                    // With no subscribers, 0 is returned without reading the pending transfer
                    // count.
                    if (Scanning != null)
                    {
                        int pendingTransfers = 0;				

						ScanningEventArgs scanningEventArguments = new ScanningEventArgs();

                        // The pending transfer count is read just before the event is raised, so
                        // handlers see the worker's count at that moment.
                        int returnCode = WorkerImports.WorkerGetPendingXfers(twainDeviceId, out pendingTransfers);
                        if (returnCode != 0)
                        {
                            ErrorHandler.HandleError(twainDeviceId, returnCode);
                        }

						// A handler sets Cancel to true to return 1 to the worker. Convert.ToInt32
						// turns false into 0.
						scanningEventArguments.SetPendingTransfers(pendingTransfers);

						// Reset cancel and our object
						scanningEventArguments.Cancel = false;
						// The image data object wraps the same worker handle this device owns.
						scanningEventArguments.ScannedImageData = new ScannedImageData(twainDeviceId);
                        
                        // Raise the event
                        Scanning(this, scanningEventArguments);
                        
                        // Return the cancel flag
                        return Convert.ToInt32(scanningEventArguments.Cancel);
                    }
                    else
                    {
                        return 0;
                    }
                case WM_POSTSCAN:
                    // Mirrors the pre-scan branch, but raises Scanned with a ScannedImage.
                    if (Scanned != null)
                    {
                        int iPendingTransfers = 0;
						
						ScannedEventArgs scannedEventArguments = new ScannedEventArgs();

						// The pending count is read after the image has been scanned and before
						// handlers run.
						int twainReturn = WorkerImports.WorkerGetPendingXfers(twainDeviceId, out iPendingTransfers);
						if (twainReturn != ReturnCode.MTWAIN_SUCCESS) 
						{
							ErrorHandler.HandleError(twainDeviceId, twainReturn);
						}

						scannedEventArguments.SetPendingTransfers(iPendingTransfers);

						// Reset cancel and our object
						scannedEventArguments.Cancel = false;
						// ScannedImage is built on the same worker handle.
						scannedEventArguments.ScannedImage = new ScannedImage(twainDeviceId);
					

                        // Raise the event
                        Scanned(this, scannedEventArguments);

                        // Return the cancel flag
                        return Convert.ToInt32(scannedEventArguments.Cancel); 
                    }
                    else
                    {
                        // Returns 0 when nobody subscribes to Scanned.
                        return 0;
                    }
                default:
                    return 0;
            }
        }

        #endregion

        #region IDisposable Implementation

		/// <include file='TwainDeviceDoc.xml' path='TwainDevice/Dispose/*'/>
        public void Dispose()
        {            
            // Dispose(true) does the cleanup, and GC.SuppressFinalize keeps the finalizer from
            // running it a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Private function that disposes the TWAIN device object.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Clean up the sub-components
            if (myCaption != null)
            {
                // The subcomponents are disposed before the worker handle they were built with is
                // destroyed.
                myCaption.Dispose();
            }
            if (myAppId != null)
            {
                myAppId.Dispose();
            }

            // A zero handle means the worker is already destroyed, so a repeated Dispose stops
            // here. The subcomponent Dispose calls above still run on every call.
            if (twainDeviceId == IntPtr.Zero)
            {
                return;
            }

            // Destroys the native worker created in Initialize.
            int twainReturn = WorkerImports.WorkerDestroyTwainPro(twainDeviceId);
            if (twainReturn != ReturnCode.MTWAIN_SUCCESS)
            {
                ErrorHandler.HandleError(twainDeviceId, twainReturn);
            }
            
            // Clearing the handle makes later Dispose calls return early and makes
            // GetTwainDeviceId return IntPtr.Zero.
            twainDeviceId = IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// The requested Data Source Manager version. It starts at the enum's default value,
        /// changes only through the DataSourceManagerVersion setter, and is passed to every
        /// version-aware worker call.
        /// </summary>
        private DataSourceManagerVersion dsmVersion;
        /// <summary>
        /// The version the worker reported using. Its starting value None makes
        /// DataSourceManagerVersionInUse query the worker on the first read.
        /// </summary>
        private DataSourceManagerVersion dsmVersionInUse = DataSourceManagerVersion.None;
    }
}
