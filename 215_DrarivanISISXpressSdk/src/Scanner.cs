using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>Defines object providing methods and properties for controlling the scanner.</summary>
    public class Scanner
    {
        #region "member variables"
        /// <summary>
        /// This is the same native instance handle that is passed on to the Setting object, so both
        /// objects act on one worker session.
        /// </summary>
        IntPtr ISISid;
        Setting lclScannerSetting;
        #endregion "member variables"

        #region "property/object/variable/method construction/destruction"


        ///Constructor
        public Scanner(IntPtr instanceId)
        {
            ISISid = instanceId;
            // A single Setting object is created per Scanner and returned by the Setting property
            // every time.
            lclScannerSetting = new Setting(ISISid);
        }

        #endregion "property/object/variable/method construction/destruction"

        #region "public properties"

        #region "selecting"

        /// <summary>
        /// Sets or gets whether a networked scanner will be used.
        /// </summary>
        public bool UsingNetworkedScanner
        {
            get
            {
                bool lclUsingNetworkedScanner;
                int status = WorkerImports.WrkrGetUsingNetworkedScanner(ISISid, out lclUsingNetworkedScanner);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclUsingNetworkedScanner;
            }
            set
            {
                int status = WorkerImports.WrkrPutUsingNetworkedScanner(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>Sets or gets the name of the active scanner.</summary>
        public string Name
        {
            get
            {
                IntPtr lclScanName;
                int status = WorkerImports.WrkrGetScanName(ISISid, out lclScanName);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return Marshal.PtrToStringAnsi(lclScanName);
            }
            set
            {
                int status = WorkerImports.WrkrPutScanName(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        #endregion "selecting"
        #endregion "public properties"

        #region "public methods"

        #region "selecting"

        /// <summary>
        /// Displays a dialog for choosing the scanner to use.
        /// </summary>
        public void Select()
        {
            // IntPtr.Zero is passed as the parent window, so the dialog has no owner.
            int status = WorkerImports.WrkrSetScanName(ISISid, IntPtr.Zero);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>
        /// Displays a dialog for choosing the scanner to use.
        /// </summary>
        /// <param name="hWnd">Handle of the parent window of the dialog.</param>
        public void Select(IntPtr hWnd)
        {
            int status = WorkerImports.WrkrSetScanName(ISISid, hWnd);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>
        /// Displays a dialog for choosing the scanner to use.
        /// </summary>
        /// <remarks>Same as <see cref="Select()">Select</see>
        /// except only connected scanners are offered.
        /// </remarks>
        public void SelectConnected()
        {
            // IntPtr.Zero is passed as the parent window here as well.
            int status = WorkerImports.WrkrSetScanNameConnected(ISISid, IntPtr.Zero);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>
        /// Displays a dialog for choosing the scanner to use.
        /// </summary>
        /// <remarks>Same as <see cref="Select(IntPtr)">Select</see>
        /// except only connected scanners are offered.
        /// </remarks>
        /// <param name="hWnd">Handle of the parent window of the dialog.</param>
        public void SelectConnected(IntPtr hWnd)
        {
            int status = WorkerImports.WrkrSetScanNameConnected(ISISid, hWnd);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>Loads the driver associated with the scanner.</summary>
        /// <exception cref="ScannerLoadedException">A scanning session is in progress.</exception>
        public void LoadDriver()
        {
            int status = WorkerImports.WrkrLoadPipe(ISISid);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        /// <summary>
        /// Sets or gets whether compression is used.
        /// </summary>
        public bool UseCompression
        {
            get
            {
                bool lclUseCompression;
                int status = WorkerImports.WrkrGetUseCompression(ISISid, out lclUseCompression);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return lclUseCompression;
            }
            set
            {
                int status = WorkerImports.WrkrPutUseCompression(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Saves a driver's current setting to file.
        /// </summary>
        /// <exception cref="SaveFileErrorException">A file error occurred. (e.g. no more disk space, invalid path or filename)</exception>
        /// <param name="filename">A filename and possibly a path.</param>
        public void SaveSettings(String filename)
        {
            int status = WorkerImports.WrkrSaveSettings(ISISid, filename);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
        }

        /// <summary>Loads driver settings from a file.</summary>
        /// <exception cref="SaveFileErrorException">A file error occurred. (e.g. attempting to load a non-existent file)</exception>
        /// <param name="filename">A filename and possibly a path.</param>
        public void LoadSettings(String filename)
        {
            int status = WorkerImports.WrkrLoadSettings(ISISid, filename);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        #endregion "selecting"

        #region "setting"
        /// <summary>
        /// Display the built-in Scanner/Driver settings user interface for editing scanner/driver settings. 
        /// Calling software should wait until this call returns.
        /// </summary>
        public void Setup()
        {
            // A window handle of 0 means the dialog has no parent, and 0 is passed as the setup
            // option.
            int status = WorkerImports.WrkrSettingsDialog(ISISid, 0, 0);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>
        /// Display the built-in Scanner/Driver settings user interface for editing scanner/driver settings.
        /// Calling program should wait until this call returns.
        /// </summary>
        /// <param name="setupOption">A <see cref="SetupOptions">value</see> selecting the kind of settings dialog.</param>
        public void Setup(SetupOptions setupOption)
        {
            int status = WorkerImports.WrkrSettingsDialog(ISISid, 0, (int)setupOption);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        /// <summary>
        /// Display the built-in Scanner/Driver settings user interface for editing scanner/driver settings. 
        /// Calling software should wait until this call returns.
        /// </summary>
        /// <param name="setupOption">A <see cref="SetupOptions">value</see> selecting the kind of settings dialog.</param>
        /// <param name="windowHandle">A window handle identifying a Windows window that should be the parent of the UI.</param>
        public void Setup(int windowHandle, SetupOptions setupOption)
        {
            // The window handle is an int, not an IntPtr, so it is passed on as a 32-bit value.
            int status = WorkerImports.WrkrSettingsDialog(ISISid, windowHandle, (int)setupOption);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }
        #endregion "setting"

        #region "performing actions"

        /// <summary>
        /// Returns a value indicating whether the scanner driver has been loaded.
        /// </summary>
        public bool DriverLoaded
        {
            get
            {
                bool lclScannerLoaded;
                // The status is ignored, so a failed query yields whatever value the out parameter
                // holds rather than an exception.
                WorkerImports.WrkrGetScannerLoaded(ISISid, out lclScannerLoaded);
                return lclScannerLoaded;
            }

        }

        /// <summary>
        /// Scans a batch of pages from the scanner.
        /// </summary>
        /// <remarks>Will scan until the batch is completed or scanning is otherwise halted.</remarks>
        /// <exception cref="ScanSequenceException">User interface is not complete.</exception>
        /// <exception cref="ScanCancelledException">Scanning was canceled.</exception>
        /// <exception cref="SaveFileErrorException">Scanned image could not be saved in at least one of the pages in the batch.</exception>
        public void ScanBatch()
        {
            int status = WorkerImports.WrkrScanBatch(ISISid);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        /// <summary>
        /// Scans a single page.
        /// </summary>
        /// <exception cref="ScanSequenceException">User interface is not complete.</exception>
        /// <exception cref="ScanCancelledException">Scanning was canceled.</exception>
        /// <exception cref="SaveFileErrorException">Scanned image could not be saved.</exception>
        public void ScanSingle()
        {
            int status = WorkerImports.WrkrScanSingle(ISISid);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        /// <summary>
        /// Cancels the current scan event immediately.
        /// </summary>
        /// <exception cref="ScanSequenceException">User interface is not complete.</exception>
        /// <exception cref="ScanCancelledException">Scanning was canceled halting a scanning process, causing a scanning event action to complete.</exception>
        /// <exception cref="SaveFileErrorException">Scanned image could not be saved in at least one of the pages in the batch.</exception>
        public void Cancel()
        {
            // This overload always cancels immediately; use Cancel(false) to stop after the
            // current page.
            int status = WorkerImports.WrkrCancel(ISISid, true);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        /// <summary>
        /// Cancels the operation; any scan event will halt after the current page is scanned if immediate is false.
        /// </summary>
        /// <param name="immediate">Set to true if scanning should stop at once.</param>
        /// <exception cref="ScanSequenceException">User interface is not complete.</exception>
        /// <exception cref="ScanCancelledException">Scanning was canceled halting a scanning process, causing a scanning event action to complete.</exception>
        /// <exception cref="SaveFileErrorException">Scanned image could not be saved in at least one of the pages in the batch.</exception>
        public void Cancel(bool immediate)
        {
            int status = WorkerImports.WrkrCancel(ISISid, immediate);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

        }

        /// <summary>
        /// Clears all scan-ahead pages.
        /// </summary>
        /// <remarks>Scan-ahead pages are those which were scanned into memory but not yet written to a file. Call when starting a new batch to avoid mixing such pages with pages from the scan batch about to be executed.</remarks>
        public void ClearScanAheadPages()
        {
            int status;
            int numPagesAvailable;
            // The count of pages available is received but discarded.
            status = WorkerImports.WrkrClearScanAheadPages(ISISid, out numPagesAvailable);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
        }

        #endregion "performing actions"

        #region "settings"


        /// <summary>Settings object used to perform low level control of the scanner and its driver.</summary>
        [Browsable(false)]
        public Setting Setting
        {
            get
            {
                return lclScannerSetting;
            }
        }
        #endregion "settings"

        #endregion "public methods"

        #region "lists"

        /// <summary>
        /// Returns a list of all drivers and all the scanner models they control.
        /// </summary>
        /// <remarks>Some ISIS drivers may control multiple models of scanner.</remarks>
        /// <param name="driverAndScannerList">A list of driver-model combinations.</param>
        public void GetDriversAndScannerModels(out DriverAndScannerList driverAndScannerList)
        {
            driverAndScannerList = new DriverAndScannerList();

            IntPtr lclExistingDriverName;
            IntPtr lclExistingScannerModel;
            // The enumeration is stateful in the worker: a first call followed by next calls. Both
            // overloads must not run interleaved on the same instance.
            int status = WorkerImports.WrkrGetFirstDriverAndScanner(ISISid, out lclExistingDriverName, out lclExistingScannerModel);

            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }

            // A zero driver-name pointer ends the list, so if there are no drivers the result is
            // an empty list, not null.
            while (lclExistingDriverName != System.IntPtr.Zero)
            {
                string lclStringExistingDriverName = Marshal.PtrToStringAnsi(lclExistingDriverName);
                // The model pointer is read without a zero check; a zero pointer becomes a null
                // ScannerModel.
                string lclStringExistingScannerModel = Marshal.PtrToStringAnsi(lclExistingScannerModel);

                DriverAndScanner driverAndScanner = new DriverAndScanner();
                driverAndScanner.DriverName = lclStringExistingDriverName;
                driverAndScanner.ScannerModel = lclStringExistingScannerModel;

                driverAndScannerList.Add(driverAndScanner);

                status = WorkerImports.WrkrGetNextDriverAndScanner(ISISid, out lclExistingDriverName, out lclExistingScannerModel);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Returns a list of all connected drivers and all the scanner models they control.
        /// </summary>
        /// <remarks>Some ISIS drivers may control multiple models of scanner.</remarks>
        /// <param name="driverAndScannerList">A list of driver-model combinations.</param>
        public void GetConnectedDriversAndScannerModels(out DriverAndScannerList driverAndScannerList)
        {
            driverAndScannerList = new DriverAndScannerList();

            IntPtr lclExistingDriverName;
            IntPtr lclExistingScannerModel;
            // This follows the same first/next pattern as above, but only for connected scanners.
            int status = WorkerImports.WrkrGetFirstConnectedDriverAndScanner(ISISid, out lclExistingDriverName, out lclExistingScannerModel);

            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);

            }

            // A zero driver-name pointer is also what ends this loop.
            while (lclExistingDriverName != System.IntPtr.Zero)
            {
                string lclStringExistingDriverName = Marshal.PtrToStringAnsi(lclExistingDriverName);
                string lclStringExistingScannerModel = Marshal.PtrToStringAnsi(lclExistingScannerModel);

                DriverAndScanner driverAndScanner = new DriverAndScanner();
                driverAndScanner.DriverName = lclStringExistingDriverName;
                driverAndScanner.ScannerModel = lclStringExistingScannerModel;

                driverAndScannerList.Add(driverAndScanner);

                status = WorkerImports.WrkrGetNextConnectedDriverAndScanner(ISISid, out lclExistingDriverName, out lclExistingScannerModel);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }

            }
        }

        /// <summary>
        /// Sets or gets the directory to use when trying to locate the ISIS driver.
        /// </summary>
        public string DriverDirectory
        {
            get
            {
                IntPtr lclDriverPath;
                int status = WorkerImports.WrkrGetDriverDirectory(ISISid, out lclDriverPath);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);

                }
                return Marshal.PtrToStringAnsi(lclDriverPath);
            }
            set
            {
                int status = WorkerImports.WrkrPutDriverDirectory(ISISid, value);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
            }
        }

        /// <summary>
        /// Returns the default directory to use when trying to locate the ISIS driver.
        /// </summary>
        public string DriverDirectoryDefault
        {
            get
            {

                IntPtr lclDriverPath;
                int status = WorkerImports.WrkrGetDriverDirectoryDefault(ISISid, out lclDriverPath);
                if (status != 0)
                {
                    ErrorHandler.HandleIsisError(status, ISISid);
                }
                return Marshal.PtrToStringAnsi(lclDriverPath);
            }
        }

        #endregion "lists"

        #region "helpers"
        /// <summary>
        /// Unloads the scanner driver.
        /// </summary>
        /// <exception cref="ScannerLoadedException">A scanning session is in progress.</exception>
        public void Unload()
        {
            int status = WorkerImports.WrkrUnloadScanner(ISISid);
            if (status != 0)
            {
                ErrorHandler.HandleIsisError(status, ISISid);
            }
        }
        #endregion "helpers"



    }
}
