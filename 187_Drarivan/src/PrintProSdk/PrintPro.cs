using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Drarivan.PrintProSdk
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[ToolboxBitmap(typeof(PrintPro), "printpro.ico")]
	[System.Diagnostics.DebuggerNonUserCode]
	public class PrintPro : System.ComponentModel.Component
	{
		/// <summary>
		/// Worker var index for the runtime.
		/// </summary>
		private const int RUNTIME_PARAMETER = 17;

		/// <summary>
		/// Flag determining whether the control is a .NET control.
		/// </summary>
		private const int CONTROL_TYPE_DOTNET = 0;
		
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager {
			get {
				if ((resourceMan == null)) {
					resourceMan = new ResourceManager("Drarivan.PrintProSdk.PrintPro", typeof(PrintPro).Assembly);
				}
				return resourceMan;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		private WorkerImports.DesignRunProc _designRunProc;
		private bool _disposed = false;
		private static object _onlyOneInitAtATime = new object();
		private Licensing license;

		#region Public Properties

		/// <summary>
		/// Gets licensing information.
		/// </summary>
		[Browsable(false)]
		public Licensing Licensing {
			get {
				return license;
			}
		}

		/// <summary>
		/// Set this value to true to have debug information be sent to a log file. You may use the <see cref="DebugLogFile"/>
		/// property to set a the file name of the debug log file.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Debug {
			get {
				bool debug = false;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDebug(_worker, out debug));
				return debug;
			}
			set {
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDebug(_worker, value));
			}
		}

		/// <summary>
		/// Gets or sets a file name for the debug log file.
		/// </summary>
		/// <remarks>
		/// The name of the debug log file. The log file name must be set before the <see cref="Debug"/> property is set true. 
		/// Setting <see cref="DebugLogFile"/> or <see cref="DebugErrorLevel"/> with the <see cref="Debug"/> property set to 
		/// true causes the new value to be written to the current log file and the log file to be reopened. Setting the 
		/// <see cref="DebugLogFile"/> property value to an invalid file name (ex: r:\logs\) results in an error.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string DebugLogFile {
			get {
				string debugName = "";
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDebugLogFile(_worker, out debugName));

				return debugName;
			}

			set {
				if (value == null) {
					throw new System.IO.FileNotFoundException();
				} else {
					bool debug = false;
					ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDebug(_worker, out debug));
					ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDebugLogFile(_worker, value));
					ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDebug(_worker, debug));
				}
			}
		}

		/// <summary>
		/// Gets or sets the current level of error messages. 
		/// </summary>
		/// <remarks>
		/// Error levels are cumulative; expanding the value of the DebugErrorLevel property increases the quantity of 
		/// information included in the log file. For example, Setting DebugErrorLevel to Trace displays trace information, 
		/// diagnostic information, and serious error information, but not normal or minor errors. The current level of 
		/// logged errors. Setting the DebugErrorLevel property to a value above or below the limits of the DebugErrorLevels 
		/// enumeration results in an error. Setting DebugLogFile or DebugErrorLevel with Debug set to 1 (True) causes the 
		/// new value to be written to the current log file and the file to be reopened. Once set to True, the only other 
		/// operation allowed is to set Debug property to 0 (False). After setting DebugErrorLevel to True, all subsequent 
		/// errors and function calls are written to a log file until you set Debug to False. Each entry in the log file 
		/// has the timestamp|process ID|thread ID, and error string. The default log file name is pp32.log.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DebugErrorLevel DebugErrorLevel {
			get {
				DebugErrorLevel level = DebugErrorLevel.Normal;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetErrorLevel(_worker, out level));				
				return level;
			}
			set {
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetErrorLevel(_worker, value));
			}
		}

		/// <summary>
		/// Gets the version of the control being used.
		/// </summary>
		/// <value>The version of the control being used.</value>
		[Browsable(false)]
		public string Version
		{
			get
			{
				return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Gets a PrinterCollection corresponding to the printers on the system.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PrinterCollection Printers {
			get {
				return new PrinterCollection(this._worker,
					this.Licensing._code1,
					this.Licensing._code2,
					this.Licensing._code3,
					this.Licensing._code4,
					this.Licensing._solutionName,
					this.Licensing._oemKey,
					this.DebugLogFile,
					this.DebugErrorLevel,
					this.Debug, 
					this.Licensing.EvaluationMode
				);
			}
		}
		#endregion	//	Public Properties

		public void AboutBox()
		{
			using (Common.Net.AboutBox aboutBoxDialog = new Common.Net.AboutBox())
			{
				aboutBoxDialog.ShowDialog();
			}
		}

		internal IntPtr _workspace = IntPtr.Zero;
		internal IntPtr _worker = IntPtr.Zero;

		public PrintPro()
		{
			this.Init(null);
		}

		public PrintPro(System.ComponentModel.IContainer container)
		{
			this.Init(container);
		}

		private void Init(System.ComponentModel.IContainer container) {
			lock (_onlyOneInitAtATime) {
				WorkerImports.LoadWorkerDllFromResource();

				_designRunProc = new WorkerImports.DesignRunProc(delegate(int dwID) {
					return this.DesignMode;
				});

				WorkerImports.PP_WrkrInit(out _workspace, "PrintPro8", 0, _designRunProc, IntPtr.Zero);
				WorkerImports.PS_Initialize(out _worker, _workspace, true);

				if (container != null) {
					container.Add(this);
				}

				license = new Licensing(this._worker);

				int ret = WorkerImports.PP_SelectDefaultPrinter(_worker);
				// Don't fail if there is no default printer available.
				if (ret != 5000) {
					ErrorHandler.HandleError(_worker, ret);
				}
			}
		}

		internal bool OnDesignRun(int dwID) {
			return this.DesignMode;
		}

		#region Finalizer and Dispose

		~PrintPro()
		{
			Dispose(false);
		}

		/// <summary>Releases the unmanaged resources used by the PrintPro and optionally 
		/// releases the managed resources.
		/// </summary>
		///
		/// <param name="disposing">true to release both managed and unmanaged resources; false 
		/// to release only unmanaged resources.</param>
		/// 
		/// <remarks>
		/// Calling Dispose allows the resources used by the PrintPro to be reallocated for other purposes
		/// 
		/// Dispose frees the internal objects created on construction.
		/// 
		/// Note: The Dispose method calls the private PrintPro cleanup code as well as the Dispose 
		/// method of its parent class and will set a flag to help prevent a double call to the 
		/// Dispose method when the finalize method is called by the garbage collector 
		/// This is why the call to Dispose(false) does not have side effects.  
		/// If called by the finalize method it does nothing, as the clean up has already occurred. 
		/// If called by the IDisposable.Dispose method it prevents the finalize method from being 
		/// called and performing a double clean-up. Dispose() should only be called when the 
		/// PrintPro is finished being used. It is to be used for improved performance, but is 
		/// not necessary.
		///
		/// Each call of the PrintPro constructor should are a paired call to the Dispose method.
		///
		/// It is an error to call the object's methods, or access its fields after the PrintPro
		/// is disposed.
		/// 
		/// </remarks>
		/// 
		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (_workspace != IntPtr.Zero) {
					WorkerImports.PP_FreeWorkspace(ref _workspace);
					_workspace = IntPtr.Zero;
				}

				if (_worker != IntPtr.Zero) {
					WorkerImports.PS_Destroy(ref _worker);
					_worker = IntPtr.Zero;
				}

				WorkerImports.UnloadWorkerDll();
				_disposed = true;
			}
			base.Dispose(disposing);
		}

		public new void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion	//	Finalizer and Dispose

		#region Internal static helper methods

		internal enum BitmapToDibPixelFormat {
			pf1bpp = 1,
			pf4bpp = 2,
			pf8bppColor = 3,
			pf16bppArgb1555 = 4,
			pf16bppGrayScale = 5,
			pf16bppRgb555 = 6,
			pf16bppRgb565 = 7,
			pf24bppRgb = 8,
			pf32bppArgb = 9,
			pf32bppPArgb = 10,
			pf32bppRgb = 11,
			pf48bppRgb = 12,
			pf64bppArgb = 13,
			pf64bppPArgb = 14
		}

		internal enum WorkerPrintUnit {
			Twip = 1,
			Point = 2,
			Pixel = 3,
			Character = 4,
			Inch = 5,
			Millimeter = 6,
			Centimeter = 7
		}

		internal static IntPtr GetDibFromBitmap(IntPtr worker, Bitmap srcBitmap) {
			IntPtr newDib = IntPtr.Zero;
			int[] palette = null;
			uint bitsPerPixel;
			bool hasPalette = false;
			BitmapToDibPixelFormat dibPixelFormat;

			switch (srcBitmap.PixelFormat) {
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
					bitsPerPixel = 16;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf16bppRgb555;
					break;

				case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
					bitsPerPixel = 16;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf16bppRgb565;
					break;

				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
					bitsPerPixel = 24;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf24bppRgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
					bitsPerPixel = 32;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf32bppRgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					bitsPerPixel = 1;
					hasPalette = true;
					dibPixelFormat = BitmapToDibPixelFormat.pf1bpp;
					break;

				case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
					bitsPerPixel = 4;
					hasPalette = true;
					dibPixelFormat = BitmapToDibPixelFormat.pf4bpp;
					break;

				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					bitsPerPixel = 8;
					hasPalette = true;
					dibPixelFormat = BitmapToDibPixelFormat.pf8bppColor;
					break;

				case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
					bitsPerPixel = 16;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf16bppArgb1555;
					break;

				case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
					bitsPerPixel = 32;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf32bppPArgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
					bitsPerPixel = 16;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf16bppGrayScale;
					break;

				case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
					bitsPerPixel = 48;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf48bppRgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
					bitsPerPixel = 64;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf64bppPArgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
					bitsPerPixel = 32;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf32bppArgb;
					break;

				case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
					bitsPerPixel = 64;
					hasPalette = false;
					dibPixelFormat = BitmapToDibPixelFormat.pf64bppArgb;
					break;

				default:
					throw new System.FormatException(Resources.CannotConvertPixelFormat);
			}

			if (hasPalette) {
				palette = new int[srcBitmap.Palette.Entries.Length];

				for (int i = 0; i < srcBitmap.Palette.Entries.Length; i++) {
					palette[i] = Draw.ColorToRgbQuad(srcBitmap.Palette.Entries[i]);
				}
			}

			BitmapData bitmapData = srcBitmap.LockBits(
				new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height),
				ImageLockMode.ReadOnly,
				srcBitmap.PixelFormat
			);

			int result = WorkerImports.PP_PixelDataToDib(
				bitmapData.Scan0,
				bitmapData.Width,
				bitmapData.Height,
				bitmapData.Stride,
				bitsPerPixel,
				palette,
				(uint) srcBitmap.Palette.Entries.Length,
				dibPixelFormat,
				out newDib
			);

			srcBitmap.UnlockBits(bitmapData);

			ErrorHandler.HandleError(worker, result);

			return newDib;
		}

		internal static IntPtr GetDibFromImage(IntPtr worker, System.Drawing.Image srcImage) {
			using (Bitmap clone = (Bitmap) srcImage.Clone()) {
				return GetDibFromBitmap(worker, clone);
			}
		}

		internal static void DestroyDibObtainedFromImage(IntPtr worker, ref IntPtr dibPtr) {
			ErrorHandler.HandleError(worker, WorkerImports.PP_DestroyDib(ref dibPtr));
		}

		internal static bool IsValidFileName(string fileName) {
			int separator = fileName.LastIndexOf(Path.DirectorySeparatorChar);
			string file = fileName.Substring(separator + 1);
			string path = separator < 0 ? "" : fileName.Substring(0, separator);

			return (
				file.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
				path.IndexOfAny(Path.GetInvalidPathChars()) < 0
			);
		}

		#endregion
	}
}
