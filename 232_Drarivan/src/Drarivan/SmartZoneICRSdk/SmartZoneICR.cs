/*
 * Wraps a native recognition library as a designer-placeable .NET component and defines the
 * exception types it can raise. Construction loads the library and, under one static lock, creates
 * a workspace handle (ocrPtr) and a SmartZone handle (smartZonePtr) obtained from it. The
 * constructor also sets runtime and evaluation modes and builds the Licensing and Reader objects
 * on the shared SmartZone handle. The Debug, DebugLogFile and ErrorLevel properties and the stream
 * methods forward to native calls through that handle and turn each nonzero result code into an
 * exception via ErrorFactory. Disposal destroys the SmartZone handle, then the workspace, then
 * unloads the library.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Errors;
using Localization;
using System.Globalization;

namespace Drarivan.SmartZoneICRSdk
{
	/// <summary>
	/// Toolbox attributes let the component be dropped onto a designer surface, using the icon
	/// resource named here.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true),System.Drawing.ToolboxBitmapAttribute(typeof(SmartZoneICR), "SmartZoneICR.ico")]
	public class SmartZoneICR : Component
	{
		/// <summary>
		/// Created once during initialization and exposed through the Licensing property; the
		/// Reader receives this same instance.
		/// </summary>
		private Licensing licensing;
		private Reader reader;
		/// <summary>
		/// Workspace handle filled by WorkerInitialize; the SmartZone handle is derived from it,
		/// and it is destroyed after that handle in DisposeWorker.
		/// </summary>
		private IntPtr ocrPtr;
		/// <summary>
		/// Handle passed to every property getter and setter and to the stream calls; DisposeWorker
		/// resets it to zero, which is how it detects that teardown already ran.
		/// </summary>
		private IntPtr smartZonePtr;
		/// <summary>
		/// Filled as an out parameter of WorkerInitialize2 during initialization.
		/// </summary>
		IntPtr cachedCallbackPtr;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Holds the callback delegate in a field so the garbage collector cannot reclaim it while
		/// native code still holds the function pointer made from it.
		/// </summary>
		private WorkerImports.DesignRunProc designRunProc;
		internal const string ComponentName = "SmartZoneICR.Net";
		/// <summary>
		/// Static, so initialization is serialized across all instances of the component in the
		/// process, not just per object.
		/// </summary>
		private static object singletonLock = new object();

		#region Construction/Destruction

		/// <summary>
		/// Default constructor - you can use this if your assembly.dll is in the same directory with SmartZoneICR.dll
		/// </summary>
		public SmartZoneICR()
		{
			InitializeWorker(null);
		}

		/// <summary>
		/// Lets the caller give an explicit location for the native library instead of the default
		/// used by the parameterless constructor.
		/// </summary>
		public SmartZoneICR(string pathToLibrary)
		{
			InitializeWorker(pathToLibrary);
		}

        /// <summary>
        /// Native teardown runs before the managed container and base disposal; on the finalizer
        /// path (disposing false), native error codes are ignored rather than thrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeWorker(disposing);
            
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Performs base initialization.  Must be called
        /// to avoid runtime initialization errors.
        /// </summary>
        [BrowsableAttribute(false)]
        protected virtual void InitializeWorker(string pathToLibrary = null)
        {
            // The whole sequence runs under the lock, so library loading and native initialization
            // from two threads cannot interleave.
            lock (singletonLock)
            {
                InitializeComponent();

                int result = 0;

                // Must come first: every WorkerImports call below goes into the library loaded
                // here.
                WorkerImports.LoadWorkerLibrary(pathToLibrary);
                // Maps to 0 when the component is in design mode and 1 otherwise; the value is
                // sent to the native side a few steps later.
                int runtime = (DesignMode ? 0 : 1);

                // Stored in the field before being passed on, so the delegate outlives this
                // method.
                designRunProc = new WorkerImports.DesignRunProc(OnDesignRun);

                // Creates the workspace into ocrPtr; on a nonzero result the constructor throws,
                // and none of the later handles or objects are created.
                result = WorkerImports.WorkerInitialize(out ocrPtr, StringTable.Text72(), 0, designRunProc, IntPtr.Zero);
                if (result != 0)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }

                // The SmartZone handle can only be created from a live workspace, so this step
                // must follow the previous one.
                result = WorkerImports.WorkerInitializeSmartZone(ocrPtr, out smartZonePtr);
                if (result != 0)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }

                // Runtime mode is set on the SmartZone handle, not on the workspace.
                result = WorkerImports.WorkerSetRunTime(smartZonePtr, runtime);
                if (result != 0)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }

                result = WorkerImports.WorkerInitialize2(ocrPtr, out cachedCallbackPtr);
                if (result != 0)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }

                // Both objects are built only after all handles succeed; Reader is given the same
                // Licensing instance the component exposes.
                licensing = new Licensing(smartZonePtr);
                reader = new Reader(smartZonePtr, this.licensing);

                // Evaluation mode is applied last, after the wrapper objects exist.
                result = WorkerImports.WorkerSetEvalMode(smartZonePtr, EvaluationMode.Watermark);
                if (result != 0)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }
            } // singleton lock
        }

        /// <summary>
        /// Performs base initialization.  Must be called
        /// to avoid runtime initialization errors.
        /// </summary>
        [BrowsableAttribute(false)]
        protected virtual void InitializeWorker()
        {
            // Parameterless overload kept for callers and subclasses; it forwards a null path to
            // the main overload.
            InitializeWorker(null);
        }



        [BrowsableAttribute(false)]
        protected virtual void DisposeWorker(bool disposing)
        {
            // Native destroy runs only while the handle is nonzero; zeroing it immediately
            // afterwards means a second Dispose skips this block.
            if (smartZonePtr != IntPtr.Zero)
            {
                int result = 0;

                result = WorkerImports.WorkerDestroySmartZone(smartZonePtr);
                smartZonePtr = IntPtr.Zero;

                // If this throws, the workspace destroy and library unload below do not run in
                // that call.
                if (result != 0 && disposing)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }

                // The workspace goes after the SmartZone handle, the reverse of the order in which
                // they were created.
                result = WorkerImports.WorkerDestroyWorkspace(ocrPtr);

                if (result != 0 && disposing)
                {
                    throw ErrorFactory.FromErrorCode(result);
                }
            } // Workspace is valid

            // Runs whether or not the handle block above executed.
            WorkerImports.UnloadWorkerDll();
        }

        /// <summary>
        /// Creates the container that Dispose releases when disposing is true.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

		#endregion // Construction/Destruction

		#region Properties

		/// <summary>
		/// Reader Properties
		/// </summary>
		[BrowsableAttribute(false)]
		public Reader Reader { get { return reader; } }

		#endregion

		#region Methods

		/// <summary>
		/// Always throws PlatformNotSupportedException; the message is composed from two
		/// string-table entries with invariant culture.
		/// </summary>
		public void AboutBox()
		{
			throw new PlatformNotSupportedException(string.Format(CultureInfo.InvariantCulture, StringTable.Text73(), StringTable.Text74()));
		}

		/// <summary>
		/// Hidden from the property grid and never serialized by the designer, so the value lives
		/// only in the native object.
		/// </summary>
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public bool Debug
		{
			get
			{
				int result = 0;
				int debug = 0;

				// The native side reports an int; Convert.ToBoolean treats any nonzero value as
				// true, and the setter sends 1 or 0.
				result = WorkerImports.WorkerGetDebug(smartZonePtr, out debug);
				if (result != 0) throw ErrorFactory.FromErrorCode(result);

				return Convert.ToBoolean(debug);
			}
			set
			{
				int result = 0;
				result = WorkerImports.WorkerSetDebug(smartZonePtr, Convert.ToInt32(value));
				if (result != 0) throw ErrorFactory.FromErrorCode(result);
			}
		}

		/// <summary>
		/// Hidden and not designer-serialized, like Debug.
		/// </summary>
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DebugLogFile
		{
			get
			{
				int result = 0;
				// This starting value is always overwritten by the out parameter of the native
				// call.
				string logValue = StringTable.Text10();
				result = WorkerImports.WorkerGetDebugLogFile(smartZonePtr, out logValue);
				if (result != 0) throw ErrorFactory.FromErrorCode(result);

				return logValue;
			}
			set
			{
				int result = 0;
				result = WorkerImports.WorkerSetDebugLogFile(smartZonePtr, value);
				if (result != 0) throw ErrorFactory.FromErrorCode(result);
			}
		}

		/// <summary>
		/// Read and write go straight to the native handle; nothing is cached here.
		/// </summary>
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorLevelInfo ErrorLevel
		{
			get
			{
				int result = 0;
				int level = 0;
				result = WorkerImports.WorkerGetErrorLevel(smartZonePtr, out level);
				if (result != 0) throw ErrorFactory.FromErrorCode(result);

				// Cast without a range check: an int with no matching ErrorLevelInfo member comes
				// back as an unnamed enum value instead of an error.
				return (ErrorLevelInfo)level;
			}
			set
			{
				int result = 0;
				result = WorkerImports.WorkerSetErrorLevel(smartZonePtr, (int)value);
				if (result != 0) throw ErrorFactory.FromErrorCode(result);
			}
		}

        /// <summary>
        /// Native state is loaded first, and only then is the Reader told to refresh, so the Reader
        /// sees the newly loaded data.
        /// </summary>
        public void ReadFromStream(string stream)
        {
            int result = 0;
            result = WorkerImports.WorkerReadFromStream(smartZonePtr, stream);
            if (result != 0) throw ErrorFactory.FromErrorCode(result);
            Reader.ReadFromStream();
        }

        /// <summary>
        /// Mirror of ReadFromStream: the Reader step runs before the native serialization here,
        /// whereas it runs after the native load there.
        /// </summary>
        public string WriteToStream()
        {
            Reader.WriteToStream();
            int result = 0;
            // Placeholder only; the native call's out parameter replaces it.
            string stream = StringTable.Text10();
            result = WorkerImports.WorkerWriteToStream(smartZonePtr, out stream);
            if (result != 0) throw ErrorFactory.FromErrorCode(result);
            return stream;
        }

		[BrowsableAttribute(false)]
		public Licensing Licensing { get { return licensing; } }

		#endregion

        #region Callbacks

		/// <summary>
		/// Callback the native library can call with a worker pointer; the pointer is ignored, and
		/// the answer is simply whether the component is in design mode.
		/// </summary>
		protected Boolean OnDesignRun(IntPtr pWorker)
		{
			if (DesignMode)
			{
				return true;
			}
			return false;
        }

        #endregion

    } // class SmartZoneICR


    #region Exception Classes

    /// <summary>
    /// Base type for every exception declared below and itself derived from SmartZoneException;
    /// catching it covers all of them.
    /// </summary>
    [Serializable]
    public class SmartZoneICRException : SmartZoneException
    {
        public SmartZoneICRException() : base() { }

        public SmartZoneICRException(int errorNumber) : base(errorNumber) { }

        public SmartZoneICRException(string message) : base(message) { }

        public SmartZoneICRException(int errorNumber, string message) : base(errorNumber, message) { }

        public SmartZoneICRException(string message, Exception innerException)
            : base(message, innerException) { }

        //Default exception constructor for serializing
        protected SmartZoneICRException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Overrides only to delegate; the error code comes from SmartZoneException unchanged.
        /// </summary>
        internal override int GetErrorCode()
        {
            return base.GetErrorCode();
        }
    } // class SmartZoneICRException

    /// <summary>
    /// The exception that is thrown when there is not enough memory
    /// available to process the request.
    /// </summary>
    [Serializable]
    public sealed class OutOfMemoryException : SmartZoneICRException
    {
    	/// <summary>
    	/// Inside this namespace the unqualified name OutOfMemoryException refers to this type, not
    	/// System.OutOfMemoryException, even with using System in effect.
    	/// </summary>
    	public OutOfMemoryException() : base() { }

	    public OutOfMemoryException(int errorNumber) : base(errorNumber) { }

	    public OutOfMemoryException(string message) : base(message) { }

	    public OutOfMemoryException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public OutOfMemoryException(string message, Exception innerException):
    		base(message, innerException) {}

        //Default exception constructor for serializing
        private OutOfMemoryException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// The exception that is thrown when a method call is invalid for
    /// the image's bit depth.
    /// </summary>
    [Serializable]
    public sealed class BitDepthException : SmartZoneICRException
    {
    	/// <summary>
    	/// Same five public constructors as its siblings; the sealed class makes the serialization
    	/// constructor private.
    	/// </summary>
    	public BitDepthException() : base() { }

	    public BitDepthException(int errorNumber) : base(errorNumber) { }

	    public BitDepthException(string message) : base(message) { }

	    public BitDepthException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public BitDepthException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private BitDepthException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// The exception that is thrown when a method call is invalid for
    /// the object's current state.
    /// </summary>
    [Serializable]
    public sealed class InvalidStateException : SmartZoneICRException
    {
        /// <summary>
        /// Follows the shared pattern: error number, message, both, or message with inner
        /// exception.
        /// </summary>
        public InvalidStateException() : base() { }

	    public InvalidStateException(int errorNumber) : base(errorNumber) { }

        public InvalidStateException(string message) : base(message) { }

	    public InvalidStateException(int errorNumber, string message):base( errorNumber, message ) { }

	    public InvalidStateException(string message, Exception innerException):
            base(message, innerException) { }

	    //Default exception constructor for serializing
        private InvalidStateException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Carries no data beyond what the base exception stores.
    /// </summary>
    [Serializable]
    public sealed class InvalidRegularExpressionException : SmartZoneICRException
    {
    	public InvalidRegularExpressionException() : base() { }

	    public InvalidRegularExpressionException(int errorNumber) : base(errorNumber) { }

	    public InvalidRegularExpressionException(string message) : base(message) { }

	    public InvalidRegularExpressionException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public InvalidRegularExpressionException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private InvalidRegularExpressionException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Adds no members beyond the shared constructor set.
    /// </summary>
    [Serializable]
    public sealed class EmptyDataValidationListException : SmartZoneICRException
    {
    	public EmptyDataValidationListException() : base() { }

	    public EmptyDataValidationListException(int errorNumber) : base(errorNumber) { }

	    public EmptyDataValidationListException(string message) : base(message) { }

	    public EmptyDataValidationListException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public EmptyDataValidationListException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private EmptyDataValidationListException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Sealed subclass with the standard constructor set and a private serialization constructor.
    /// </summary>
    [Serializable]
    public sealed class InvalidFieldTypeException : SmartZoneICRException
    {
    	public InvalidFieldTypeException() : base() { }

	    public InvalidFieldTypeException(int errorNumber) : base(errorNumber) { }

	    public InvalidFieldTypeException(string message) : base(message) { }

	    public InvalidFieldTypeException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public InvalidFieldTypeException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private InvalidFieldTypeException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// The exception that is thrown when a license is violated.
    /// </summary>
    [Serializable]
    public sealed class InvalidLicenseException : SmartZoneICRException
    {
        /// <summary>
        /// Adds nothing beyond its base; callers can distinguish it only by type.
        /// </summary>
        public InvalidLicenseException() : base() { }

    	public InvalidLicenseException(int errorNumber) : base(errorNumber) { }

	    public InvalidLicenseException(string message) : base(message) { }

	    public InvalidLicenseException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public InvalidLicenseException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private InvalidLicenseException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Adds nothing beyond the standard constructor set.
    /// </summary>
    [Serializable]
    public sealed class TimeoutErrorException : SmartZoneICRException
    {
        public TimeoutErrorException() : base() { }

	    public TimeoutErrorException(int errorNumber) : base(errorNumber) { }

	    public TimeoutErrorException(string message) : base(message) { }

	    public TimeoutErrorException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public TimeoutErrorException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private TimeoutErrorException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Same pattern: sealed, serializable, no extra state.
    /// </summary>
    [Serializable]
    public sealed class ImageNotAvailableException : SmartZoneICRException
    {
    	public ImageNotAvailableException() : base() { }

	    public ImageNotAvailableException(int errorNumber) : base(errorNumber) { }

	    public ImageNotAvailableException(string message) : base(message) { }

	    public ImageNotAvailableException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public ImageNotAvailableException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private ImageNotAvailableException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Sealed like the others, so only this file defines its constructors.
    /// </summary>
    [Serializable]
    public sealed class InternalException : SmartZoneICRException
    {
    	public InternalException() : base() { }

	    public InternalException(int errorNumber) : base(errorNumber) { }

	    public InternalException(string message) : base(message) { }

	    public InternalException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public InternalException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private InternalException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Adds nothing beyond the standard constructor set.
    /// </summary>
    [Serializable]
    public sealed class InvalidAreaException : SmartZoneICRException
    {
    	public InvalidAreaException() : base() { }

	    public InvalidAreaException(int errorNumber) : base(errorNumber) { }

	    public InvalidAreaException(string message) : base(message) { }

	    public InvalidAreaException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public InvalidAreaException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private InvalidAreaException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Adds nothing beyond its base and the standard constructors.
    /// </summary>
    [Serializable]
    public sealed class LoadingDataFilesException : SmartZoneICRException
    {
    	public LoadingDataFilesException() : base() { }

	    public LoadingDataFilesException(int errorNumber) : base(errorNumber) { }

	    public LoadingDataFilesException(string message) : base(message) { }

	    public LoadingDataFilesException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public LoadingDataFilesException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
    	private LoadingDataFilesException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    /// <summary>
    /// Last of the sealed subclasses; identical in shape to the others.
    /// </summary>
    [Serializable]
    public sealed class UnsupportedClassifierException : SmartZoneICRException
    {
        public UnsupportedClassifierException() : base() { }

    	public UnsupportedClassifierException(int errorNumber) : base(errorNumber) { }

	    public UnsupportedClassifierException(string message) : base(message) { }

    	public UnsupportedClassifierException(int errorNumber, string message) : base( errorNumber, message ) { }

	    public UnsupportedClassifierException(string message, Exception innerException):
		    base(message, innerException) {}

	    //Default exception constructor for serializing
	    private UnsupportedClassifierException(System.Runtime.Serialization.SerializationInfo info,
		    System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    #endregion
} // namespace Drarivan.SmartZoneICRSdk
