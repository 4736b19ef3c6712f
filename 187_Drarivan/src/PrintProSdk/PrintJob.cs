/*
 * Runs one print document on a native print worker. A constructor selects or copies a printer,
 * sets up colour management and the optional margin and name settings, then starts the document.
 * Until Finish or Kill, callers add pages, print images, bitmaps and DIBs, or draw through GDI+,
 * and they read or set margins and metrics. Most calls go through the worker handle of the
 * PrintPro taken from the printer, and ErrorHandler checks each result. Image and bitmap calls
 * build a temporary DIB, print it, and free it whether printing succeeds or throws. The
 * _PrintJobFinished flag blocks further printing after the document ends, and Dispose ends an open
 * document before it releases the printer and workspace.
 */
using System;
using System.Drawing;

namespace Drarivan.PrintProSdk
{

	/// <summary>
	/// Implements IDisposable because it holds the printer it selected or copied and the PrintPro
	/// workspace taken from that printer, and it releases both in Dispose.
	/// </summary>
	public class PrintJob
		: IDisposable
	{
		/// <summary>
		/// Set by PrintJobConstructor from SelectPrinter or CopyPrinter, and set to null in Dispose
		/// once the printer is released.
		/// </summary>
		internal Printer _Printer;
		/// <summary>
		/// Both construction paths set this to true, so Dispose always releases _Printer when the
		/// job was built through PrintJobConstructor.
		/// </summary>
		internal bool _ownPrinter;
		/// <summary>
		/// Its _worker handle is used by every native call here; it comes from _Printer._printPro,
		/// not directly from a constructor argument.
		/// </summary>
		internal PrintPro _PrintPro;
		/// <summary>
		/// Stops Dispose from disposing _PrintPro twice and from calling Finish on a workspace that
		/// has already been released.
		/// </summary>
		internal bool _PrintProDisposed;
		/// <summary>
		/// Set by Finish or Kill. Once it is true, NewPage, every print method and GetGraphics
		/// throw the InvalidOperationException from GetPrintJobFinishedException.
		/// </summary>
		internal bool _PrintJobFinished;
		/// <summary>
		/// Built in PrintJobConstructor and owned by this job.
		/// </summary>
		internal Icm _Icm;

		/// <summary>
		/// Does no setup and starts no document, so every field keeps its default. Something must
		/// fill _Printer and _PrintPro before any member that reads them is used.
		/// </summary>
		internal PrintJob()
		{
		}

		/// <summary>
		/// Each public constructor null-checks its required arguments and passes null or false to
		/// PrintJobConstructor for whatever it omits. This overload selects a printer from the
		/// workspace and uses default settings.
		/// </summary>
		public PrintJob(PrintPro printProWorkspace)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}

			PrintJobConstructor(printProWorkspace, null, null, false, null);
		}

		public PrintJob(PrintPro printProWorkspace, bool useHardwareMargins)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}

			PrintJobConstructor(printProWorkspace, null, null, useHardwareMargins, null);
		}

		public PrintJob(PrintPro printProWorkspace, Icm imageColorManagement)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, null, imageColorManagement, false, null);
		}
		public PrintJob(PrintPro printProWorkspace, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}

			PrintJobConstructor(printProWorkspace, null, null, false, name);
		}

		public PrintJob(PrintPro printProWorkspace, Icm imageColorManagement, bool useHardwareMargins)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, null, imageColorManagement, useHardwareMargins, null);
		}

		public PrintJob(PrintPro printProWorkspace, Icm imageColorManagement, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, null, imageColorManagement, false, name);
		}

		public PrintJob(PrintPro printProWorkspace, bool useHardwareMargins, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}

			PrintJobConstructor(printProWorkspace, null, null, useHardwareMargins, name);
		}

		public PrintJob(PrintPro printProWorkspace, Icm imageColorManagement, bool useHardwareMargins, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, null, imageColorManagement, useHardwareMargins, name);
		}

		/// <summary>
		/// Printer-only overloads pass a null workspace, so the job's workspace is the one carried
		/// by the copied printer.
		/// </summary>
		public PrintJob(Printer printer)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(null, printer, null, false, null);
		}

		public PrintJob(Printer printer, bool useHardwareMargins)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(null, printer, null, useHardwareMargins, null);
		}

		public PrintJob(Printer printer, Icm imageColorManagement)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(null, printer, imageColorManagement, false, null);
		}

		public PrintJob(Printer printer, string name)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			// Only this overload rejects a null name. The others pass null on, which makes
			// PrintJobConstructor skip PP_SetDocName.
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			PrintJobConstructor(null, printer, null, false, name);
		}

		public PrintJob(Printer printer, Icm imageColorManagement, bool useHardwareMargins)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(null, printer, imageColorManagement, useHardwareMargins, null);
		}

		public PrintJob(Printer printer, Icm imageColorManagement, string name)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(null, printer, imageColorManagement, false, name);
		}

		public PrintJob(Printer printer, bool useHardwareMargins, string name)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(null, printer, null, useHardwareMargins, name);
		}

		public PrintJob(Printer printer, Icm imageColorManagement, bool useHardwareMargins, string name)
		{
			if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(null, printer, imageColorManagement, useHardwareMargins, name);
		}

		/// <summary>
		/// When both a workspace and a printer are given, the printer branch of PrintJobConstructor
		/// is taken and _PrintPro comes from the copy, so printProWorkspace is only null-checked
		/// here.
		/// </summary>
		public PrintJob(PrintPro printProWorkspace, Printer printer)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(printProWorkspace, printer, null, false, null);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, bool useHardwareMargins)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(printProWorkspace, printer, null, useHardwareMargins, null);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, printer, imageColorManagement, false, null);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(printProWorkspace, printer, null, false, name);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, bool useHardwareMargins)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, printer, imageColorManagement, useHardwareMargins, null);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, bool useHardwareMargins, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}

			PrintJobConstructor(printProWorkspace, printer, null, useHardwareMargins, name);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, printer, imageColorManagement, false, name);
		}

		public PrintJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, bool useHardwareMargins, string name)
		{
			if (printProWorkspace == null) {
				throw new ArgumentNullException("printProWorkspace");
			}
			else if (printer == null) {
				throw new ArgumentNullException("printer");
			}
			else if (imageColorManagement == null) {
				throw new ArgumentNullException("imageColorManagement");
			}

			PrintJobConstructor(printProWorkspace, printer, imageColorManagement, useHardwareMargins, name);
		}

		/// <summary>
		/// The order matters. The printer is fixed first because _PrintPro and its worker come from
		/// it. Next the printer is marked as in a job, colour management and the optional settings
		/// are sent to the worker, and only then does the document start.
		/// </summary>
		private void PrintJobConstructor(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, bool useHardwareMargins, string name)
		{
			if (printer == null) {
					// With no printer given, SelectPrinter chooses one using the workspace, and
					// this job owns the result.
					_Printer = Printer.SelectPrinter(printProWorkspace);
					_ownPrinter = true;
					_PrintPro = _Printer._printPro;
			}
			else {
				// The job keeps and later disposes the instance that CopyPrinter returns, not the
				// printer argument itself.
				_Printer = Printer.CopyPrinter(printer);
				_ownPrinter = true;
				_PrintPro = _Printer._printPro;
			}

			// No member in this class calls SetInPrintJob with false afterwards.
			_Printer.SetInPrintJob(true);

			// Without a caller Icm, a fresh one is created on the worker. With one, a new Icm is
			// built from it and all its values are pushed to the worker.
			if (imageColorManagement == null) {
				_Icm = new Icm(_PrintPro._worker, true);
			}
			else {
				_Icm = new Icm(imageColorManagement, true);
				_Icm.SetAllIcmValues(_PrintPro._worker);
			}
		
			// Only true is sent. Passing false leaves the worker's current hardware-margin setting
			// unchanged.
			if (useHardwareMargins) {
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetHardwareMargin(_PrintPro._worker, true));
			}

			if (name != null) {
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetDocName(_PrintPro._worker, name));
			}

			// Runs last, so every setting above has already reached the worker when the document
			// starts.
			StartNewPrint();
		}

		/// <summary>
		/// Virtual so a derived job can change how the document starts. PrintJobConstructor calls
		/// it during construction, so an override runs before any derived constructor body.
		/// </summary>
		internal virtual void StartNewPrint()
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_StartPrintDoc(_PrintPro._worker));
		}

		/// <summary>
		/// The only route NewPage uses to reach the worker, and overridable in the same way as
		/// StartNewPrint.
		/// </summary>
		internal virtual void StartNewPrintPage()
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_NewPage(_PrintPro._worker));
		}

		/// <summary>
		/// Runs the same teardown as Dispose. Dispose(bool) never reads its argument, so this path
		/// also finishes the job and disposes the printer and workspace.
		/// </summary>
		~PrintJob()
		{
			Dispose(false);
		}

		/// <summary>
		/// Returns the job's own printer instance; after Dispose it is null.
		/// </summary>
		public Printer Printer
		{
			get
			{
				return _Printer;
			}
		}
		/// <summary>
		/// Returns the Icm built in the constructor, not the instance the caller passed in.
		/// </summary>
		public Icm Icm
		{
			get
			{
				return _Icm;
			}
		}

		/// <summary>
		/// Ends the document exactly once. A second call, or a call after Kill, throws before the
		/// worker is reached.
		/// </summary>
		public virtual void Finish()
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			int error = WorkerImports.PP_EndPrintDoc(_PrintPro._worker);

			// End the print doc and set the print job finished flag
			// so that the print job is guaranteed to end even if an exception is thrown.
			_PrintJobFinished = true;

			// Throw an error if one occurred when ending the print doc.
			ErrorHandler.HandleError(_PrintPro._worker, error);
		}

		/// <summary>
		/// Abandons the document instead of ending it. The flag is set only after HandleError
		/// returns, so if the worker reports an error the job stays open and Dispose will still try
		/// Finish.
		/// </summary>
		public void Kill()
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_KillPrintDoc(_PrintPro._worker));
			_PrintJobFinished = true;
		}

		/// <summary>
		/// Every guarded member uses this so that all of them throw the same message.
		/// </summary>
		internal InvalidOperationException GetPrintJobFinishedException()
		{
			return new InvalidOperationException("Cannot perform additional printing operations on a print job after it has finished.");
		}

		public void NewPage()
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			StartNewPrintPage();
		}

		/// <summary>
		/// Each get and set goes straight to the worker with no caching here, so the value reflects
		/// changes made after construction.
		/// </summary>
		public bool UseHardwareMargins
		{
			get
			{
				bool useHardwareMargins = false;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetHardwareMargin(_PrintPro._worker, out useHardwareMargins));
				return useHardwareMargins;
			}
			set
			{
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetHardwareMargin(_PrintPro._worker, value));
			}
		}

		/// <summary>
		/// Top and bottom margins use the printer's Y conversions and the left margin uses the X
		/// ones. The getter converts the worker value back with FromTwips and the setter converts
		/// forward with ToTwips.
		/// </summary>
		public float BottomMargin
		{
			get
			{
				float margin = 0.0F;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetBMargin(_PrintPro._worker, out margin));
				return _Printer.FromTwipsY(margin);
			}
			set
			{
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetBMargin(_PrintPro._worker, _Printer.ToTwipsY(value)));
			}
		}

		public float TopMargin
		{
			get
			{
				float margin = 0.0F;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetTMargin(_PrintPro._worker, out margin));
				return _Printer.FromTwipsY(margin);
			}
			set
			{
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetTMargin(_PrintPro._worker, _Printer.ToTwipsY(value)));
			}
		}

		/// <summary>
		/// The X conversion is used because this is a horizontal distance.
		/// </summary>
		public float LeftMargin
		{
			get
			{
				float margin = 0.0F;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetLmargin(_PrintPro._worker, out margin));
				return _Printer.FromTwipsX(margin);
			}
			set
			{
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetLmargin(_PrintPro._worker, _Printer.ToTwipsX(value)));
			}
		}

		/// <summary>
		/// These four page metrics come from the printer, not from the worker, and they need no
		/// finished check.
		/// </summary>
		public float PrintWidth
		{
			get
			{
				return _Printer.PrintWidth;
			}
		}

		public float PrintHeight
		{
			get
			{
				return _Printer.PrintHeight;
			}
		}

		public float PaperWidth
		{
			get
			{
				return _Printer.PaperWidth;
			}
		}

		public float PaperHeight
		{
			get
			{
				return _Printer.PaperHeight;
			}
		}

		/// <summary>
		/// Read from the worker and converted with FromTwipsX; DisplayY does the same with the Y
		/// conversion.
		/// </summary>
		public float DisplayX
		{
			get
			{
				float x = 0.0F;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetDisplayX(_PrintPro._worker, out x));
				return _Printer.FromTwipsX(x);
			}
		}

		public float DisplayY
		{
			get
			{
				float y = 0.0F;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetDisplayY(_PrintPro._worker, out y));
				return _Printer.FromTwipsY(y);
			}

		}

		/// <summary>
		/// Read-only here; the name can only be set through a constructor overload that takes one.
		/// </summary>
		public string Name
		{
			get
			{
				string name = "";
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetDocName(_PrintPro._worker, out name));
				return name;
			}
		}

		/// <summary>
		/// Returns the page number the worker reports; this class keeps no count of NewPage calls
		/// itself.
		/// </summary>
		public int Page
		{
			get
			{
				int page = 0;
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPage(_PrintPro._worker, out page));
				return page;
			}
		}

		/// <summary>
		/// The setter passes the value to the worker without checking it, and any error code the
		/// worker returns goes through HandleError.
		/// </summary>
		public string TemplateFileName
		{
			get
			{
				string templateFileName = "";
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetTemplateFile(_PrintPro._worker, out templateFileName));
				return templateFileName;
			}
			set
			{
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetTemplateFile(_PrintPro._worker, value));
			}
		}

		/// <summary>
		/// The DIB built from the bitmap belongs to this method, which frees it on both the success
		/// path and the exception path.
		/// </summary>
		public void PrintTemplateBitmap(Bitmap bitmap, int line)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (bitmap == null) {
				throw new ArgumentNullException("bitmap");
			}


			// Retrieve a handle to a DIB object handle from a .net bitmap.
			IntPtr dib = PrintPro.GetDibFromBitmap(_PrintPro._worker, bitmap);

			try {

				// Print the dib.
				PrintTemplateDib(dib, line);

			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				// The bare throw rethrows the original exception, with its stack, after the DIB
				// has been freed.
				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		/// <summary>
		/// Works like PrintTemplateBitmap but builds the DIB with GetDibFromImage.
		/// </summary>
		public void PrintTemplateImage(Image image, int line)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (image == null) {
				throw new ArgumentNullException("image");
			}

			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromImage(_PrintPro._worker, image);

			try {

				// Print the dib.
				PrintTemplateDib(dib, line);

			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		/// <summary>
		/// Hands the DIB to the worker only for the template call and then clears it with
		/// IntPtr.Zero; the caller keeps ownership of dib. The results of the two PP_SethDib calls
		/// are not passed to HandleError.
		/// </summary>
		public void PrintTemplateDib(IntPtr dib, int line)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			WorkerImports.PP_SethDib(_PrintPro._worker, dib);
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_PrintTemplateDIB(_PrintPro._worker, line));
			WorkerImports.PP_SethDib(_PrintPro._worker, IntPtr.Zero);
		}

		/// <summary>
		/// Prints the whole image. For example, a 300x200 image sends the source rectangle (0, 0,
		/// 300, 200), while the destination point and size go through ToTwipsX and ToTwipsY.
		/// </summary>
		public void PrintImage(Image image, PointF destination, SizeF destinationSize, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (image == null) {
				throw new ArgumentNullException("image");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromImage(_PrintPro._worker, image);

			try {
				// Source values are passed unconverted, and only destination values go through the
				// printer conversions before _PrintDib.
				_PrintDib(dib, 0, 0, image.Width, image.Height, _Printer.ToTwipsX(destination.X), _Printer.ToTwipsY(destination.Y), _Printer.ToTwipsX(destinationSize.Width), _Printer.ToTwipsY(destinationSize.Height), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		/// <summary>
		/// The source rectangle is passed as given, in the image's own coordinates, with no
		/// conversion.
		/// </summary>
		public void PrintImage(Image image, PointF source, SizeF sourceSize, PointF destination, SizeF destinationSize, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (image == null) {
				throw new ArgumentNullException("image");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromImage(_PrintPro._worker, image);

			try {
				_PrintDib(dib, source.X, source.Y, sourceSize.Width, sourceSize.Height, _Printer.ToTwipsX(destination.X), _Printer.ToTwipsY(destination.Y), _Printer.ToTwipsX(destinationSize.Width), _Printer.ToTwipsY(destinationSize.Height), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		public void PrintImage(Image image, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (image == null) {
				throw new ArgumentNullException("image");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromImage(_PrintPro._worker, image);

			try {
				_PrintDib(dib, 0, 0, image.Width, image.Height, _Printer.ToTwipsX(destinationX), _Printer.ToTwipsY(destinationY), _Printer.ToTwipsX(destinationWidth), _Printer.ToTwipsY(destinationHeight), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		public void PrintImage(Image image, float sourceX, float sourceY, float sourceWidth, float sourceHeight, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (image == null) {
				throw new ArgumentNullException("image");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromImage(_PrintPro._worker, image);

			try {
				_PrintDib(dib, sourceX, sourceY, sourceWidth, sourceHeight, _Printer.ToTwipsX(destinationX), _Printer.ToTwipsY(destinationY), _Printer.ToTwipsX(destinationWidth), _Printer.ToTwipsY(destinationHeight), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		/// <summary>
		/// Prints a DIB the caller owns, so nothing is allocated or freed here. It converts the
		/// destination values itself and calls the worker directly instead of going through
		/// _PrintDib.
		/// </summary>
		public void PrintDib(IntPtr dib, PointF source, SizeF sourceSize, PointF destination, SizeF destinationSize, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, dib));
			// PP_PrintDIB takes the destination before the source, the reverse of this method's
			// parameter order.
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_PrintDIB(_PrintPro._worker, _Printer.ToTwipsX(destination.X), _Printer.ToTwipsY(destination.Y), _Printer.ToTwipsX(destinationSize.Width), _Printer.ToTwipsY(destinationSize.Height), source.X, source.Y, sourceSize.Width, sourceSize.Height, aspect));
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, IntPtr.Zero));
		}

		public void PrintDib(IntPtr dib, float sourceX, float sourceY, float sourceWidth, float sourceHeight, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, dib));
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_PrintDIB(_PrintPro._worker, _Printer.ToTwipsX(destinationX), _Printer.ToTwipsY(destinationY), _Printer.ToTwipsX(destinationWidth), _Printer.ToTwipsY(destinationHeight), sourceX, sourceY, sourceWidth, sourceHeight, aspect));
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, IntPtr.Zero));
		}

		/// <summary>
		/// Expects destination values that the caller has already converted; converting them again
		/// here would scale them twice. It has no finished check, so only guarded public methods
		/// call it.
		/// </summary>
		private void _PrintDib(IntPtr dib, float sourceX, float sourceY, float sourceWidth, float sourceHeight, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, dib));
			// The worker call takes destination first and source second, so the argument order is
			// swapped relative to this method's parameters.
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_PrintDIB(_PrintPro._worker, destinationX, destinationY, destinationWidth, destinationHeight, sourceX, sourceY, sourceWidth, sourceHeight, aspect));
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SethDib(_PrintPro._worker, IntPtr.Zero));
		}

		/// <summary>
		/// The bitmap overloads mirror the Image ones but build the DIB with GetDibFromBitmap, and
		/// the whole-bitmap forms use bitmap.Width and bitmap.Height as the source size.
		/// </summary>
		public void PrintBitmap(Bitmap bitmap, PointF destination, SizeF destinationSize, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (bitmap == null) {
				throw new ArgumentNullException("bitmap");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromBitmap(_PrintPro._worker, bitmap);

			try {
				_PrintDib(dib, 0F, 0F, bitmap.Width, bitmap.Height, _Printer.ToTwipsX(destination.X), _Printer.ToTwipsY(destination.Y), _Printer.ToTwipsX(destinationSize.Width), _Printer.ToTwipsY(destinationSize.Height), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		public void PrintBitmap(Bitmap bitmap, PointF source, SizeF sourceSize, PointF destination, SizeF destinationSize, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (bitmap == null) {
				throw new ArgumentNullException("bitmap");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromBitmap(_PrintPro._worker, bitmap);

			try {
				_PrintDib(dib, source.X, source.Y, sourceSize.Width, sourceSize.Height, _Printer.ToTwipsX(destination.X), _Printer.ToTwipsY(destination.Y), _Printer.ToTwipsX(destinationSize.Width), _Printer.ToTwipsY(destinationSize.Height), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		public void PrintBitmap(Bitmap bitmap, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (bitmap == null) {
				throw new ArgumentNullException("bitmap");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromBitmap(_PrintPro._worker, bitmap);

			try {
				_PrintDib(dib, 0, 0, bitmap.Width, bitmap.Height, _Printer.ToTwipsX(destinationX), _Printer.ToTwipsY(destinationY), _Printer.ToTwipsX(destinationWidth), _Printer.ToTwipsY(destinationHeight), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		public void PrintBitmap(Bitmap bitmap, float sourceX, float sourceY, float sourceWidth, float sourceHeight, float destinationX, float destinationY, float destinationWidth, float destinationHeight, bool aspect)
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}
			if (bitmap == null) {
				throw new ArgumentNullException("bitmap");
			}


			// Retrieve a handle to a DIB object handle from a .net image.
			IntPtr dib = PrintPro.GetDibFromBitmap(_PrintPro._worker, bitmap);

			try {
				_PrintDib(dib, sourceX, sourceY, sourceWidth, sourceHeight, _Printer.ToTwipsX(destinationX), _Printer.ToTwipsY(destinationY), _Printer.ToTwipsX(destinationWidth), _Printer.ToTwipsY(destinationHeight), aspect);
			}
			catch(Exception) {

				// Free the dib.
				PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);

				throw;
			}

			// Free the dib.
			PrintPro.DestroyDibObtainedFromImage(_PrintPro._worker, ref dib);
		}

		/// <summary>
		/// Gives GDI+ access to the worker's device context: a metafile DC for file printers and
		/// the regular DC otherwise. It returns null when the worker returns no DC, and the caller
		/// disposes the Graphics it gets back.
		/// </summary>
		public virtual System.Drawing.Graphics GetGraphics()
		{
			if (_PrintJobFinished) {
				throw GetPrintJobFinishedException();
			}

			IntPtr dc = IntPtr.Zero;

			if (_Printer.IsFilePrinter) {
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GethMetaDC(_PrintPro._worker, out dc));
			}
			else {
				ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GethDC(_PrintPro._worker, out dc));
			}

			if (dc != IntPtr.Zero) {
				return System.Drawing.Graphics.FromHdc(dc);
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Builds a new Draw over the worker and printer on every access, with no finished check.
		/// </summary>
		public Draw Draw
		{
			get
			{
				return new Draw(_PrintPro._worker, _Printer);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Can be called more than once. After the first pass the finished flag is set, _Printer is
		/// null and _PrintProDisposed is true, so a second call does nothing.
		/// </summary>
		public void Dispose(bool disposing)
		{
			//
			// Ensure the print job is finished.
			//
			if (_PrintJobFinished == false) {
				if (_PrintProDisposed == false) {
					// If Finish throws, the error is not passed on, so the printer and workspace
					// are still disposed in this call. The finished flag is already set by then.
					if (_PrintPro != null && _PrintPro._worker != IntPtr.Zero) {
						try {
							Finish();
						}
						catch(Exception) {
						}
					}
				}
			}


			// Finish runs before the printer or the workspace is released because it still needs
			// _PrintPro._worker.
			if (_ownPrinter) {
				if (_Printer != null) {
					_Printer.Dispose();
					_Printer = null;
				}
			}


			// The job disposes the workspace it took from its printer, whichever constructor built
			// it.
			if (_PrintProDisposed == false) {
				if (_PrintPro != null) {
					_PrintPro.Dispose();
					_PrintPro = null;
					_PrintProDisposed = true;
				}
			}


		}
	}
}
