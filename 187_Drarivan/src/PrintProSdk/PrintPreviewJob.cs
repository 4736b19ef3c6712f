/*
 * Sets up a print job whose pages are rendered as previews rather than sent to a printer, then
 * hands the rendered pages back as bitmap handles or images. Every public constructor null-checks
 * its required arguments and forwards to one private setup method. That method picks or copies a
 * printer, prepares image colour management, applies scale, margin and name settings to the shared
 * worker, and starts preview mode. The endPageCalled flag is shared by the page-start, finish and
 * getter methods. It makes sure the preview of the current page is ended exactly once before that
 * page is read back.
 */
using System;
using System.Drawing;

namespace Drarivan.PrintProSdk;

public class PrintPreviewJob : PrintJob
{
	/// <summary>
	/// True once the preview of the current page has been ended. StartNewPrint and
	/// StartNewPrintPage clear it, while Finish and the three getters set it, so the end call is
	/// not repeated for the same page.
	/// </summary>
	private bool endPageCalled;

	/// <summary>
	/// The constructors differ only in which settings they accept. Anything left out is passed on
	/// as its default: Scale1to2, no Icm (null), hardware margins off and no document name (null).
	/// </summary>
	public PrintPreviewJob(Printer printer)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		// With no workspace given, setup copies this printer and takes the workspace from the
		// copy.
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(Printer printer, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(Printer printer, bool useHardwareMargins)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(Printer printer, bool useHardwareMargins, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins, name);
	}

	/// <summary>
	/// Passing no printer makes setup select one for this workspace. Every overload that passes a
	/// null printer has first checked the workspace, so setup always has one of the two.
	/// </summary>
	public PrintPreviewJob(PrintPro printProWorkspace)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, null, useHardwareMargins, name);
	}

	/// <summary>
	/// When a printer is given, setup takes the workspace from the printer copy. The workspace
	/// argument here is then only checked for null and is not otherwise used.
	/// </summary>
	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, null, useHardwareMargins, name);
	}

	/// <summary>
	/// Overloads taking an Icm reject null for it. Overloads without one pass null, which makes
	/// setup build a fresh Icm on the worker.
	/// </summary>
	public PrintPreviewJob(PrintPro printProWorkspace, Icm imageColorManagement)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Icm imageColorManagement, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, name);
	}

	public PrintPreviewJob(Printer printer, Icm imageColorManagement)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(Printer printer, Icm imageColorManagement, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(Printer printer, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(Printer printer, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, PrintPreviewScale.Scale1to2, imageColorManagement, useHardwareMargins, name);
	}

	/// <summary>
	/// The scale overloads forward the caller's scale value unchanged; it is applied to the worker
	/// during setup.
	/// </summary>
	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, null, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, null, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, null, useHardwareMargins, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, Icm imageColorManagement)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, imageColorManagement, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, Icm imageColorManagement, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, imageColorManagement, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, null, printPreviewScale, imageColorManagement, useHardwareMargins, name);
	}

	/// <summary>
	/// These full overloads still pass a null name when none is taken, so the worker's document
	/// name is left untouched.
	/// </summary>
	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, printPreviewScale, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, printPreviewScale, imageColorManagement, useHardwareMargins, name);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, PrintPreviewScale printPreviewScale, bool useHardwareMargins)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, printPreviewScale, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(PrintPro printProWorkspace, Printer printer, PrintPreviewScale printPreviewScale, bool useHardwareMargins, string name)
		: base()
	{
		if (printProWorkspace == null)
		{
			throw new ArgumentNullException("printProWorkspace");
		}
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(printProWorkspace, printer, printPreviewScale, null, useHardwareMargins, name);
	}

	/// <summary>
	/// Printer-only scale overloads pass a null workspace, so the workspace always comes from the
	/// printer copy.
	/// </summary>
	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, null, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, null, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, bool useHardwareMargins)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, null, useHardwareMargins, null);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, bool useHardwareMargins, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, null, useHardwareMargins, name);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, imageColorManagement, useHardwareMargins: false, null);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, imageColorManagement, useHardwareMargins: false, name);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, imageColorManagement, useHardwareMargins, null);
	}

	public PrintPreviewJob(Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins, string name)
		: base()
	{
		if (printer == null)
		{
			throw new ArgumentNullException("printer");
		}
		if (imageColorManagement == null)
		{
			throw new ArgumentNullException("imageColorManagement");
		}
		PrintPreviewJobConstructor(null, printer, printPreviewScale, imageColorManagement, useHardwareMargins, name);
	}

	/// <summary>
	/// Shared setup behind every constructor. The order matters: the printer and workspace must
	/// exist before any worker call, and preview is started only after scale, margins and name are
	/// set.
	/// </summary>
	private void PrintPreviewJobConstructor(PrintPro printProWorkspace, Printer printer, PrintPreviewScale printPreviewScale, Icm imageColorManagement, bool useHardwareMargins, string name)
	{
		if (printer == null)
		{
			// Reached only with a non-null workspace (see the constructors), so selection always
			// has a workspace to work from. _PrintPro is then taken from the selected printer
			// rather than from the argument.
			_Printer = Printer.SelectPrinter(printProWorkspace);
			_ownPrinter = true;
			_PrintPro = _Printer._printPro;
		}
		else
		{
			// File printers are rejected before anything is copied or changed, so a failed
			// construction leaves the caller's printer untouched.
			if (printer.IsFilePrinter)
			{
				throw new ArgumentException(Resources.CannotCreatePrintPreviewJobFromFilePrinter);
			}
			// The job keeps the result of CopyPrinter rather than the caller's object, and marks
			// it as its own just as in the selection branch.
			_Printer = Printer.CopyPrinter(printer);
			_ownPrinter = true;
			_PrintPro = _Printer._printPro;
		}
		// The printer is flagged as being in a print job before any worker settings are applied.
		_Printer.SetInPrintJob(inPrintJob: true);
		// With no Icm supplied, a new one is built directly on the worker. A supplied Icm is
		// passed to a new Icm instance, and its values are then pushed to the worker explicitly
		// with SetAllIcmValues.
		if (imageColorManagement == null)
		{
			_Icm = new Icm(_PrintPro._worker, selectWhenDone: true);
		}
		else
		{
			_Icm = new Icm(imageColorManagement, selectWhenDone: true);
			_Icm.SetAllIcmValues(_PrintPro._worker);
		}
		// Every worker call returns an error number, and ErrorHandler.HandleError is given each
		// one together with the worker.
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetPrintPreviewScale(_PrintPro._worker, printPreviewScale));
		// Only true is ever sent. When false, no call is made and the worker keeps whatever margin
		// setting it already has.
		if (useHardwareMargins)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetHardwareMargin(_PrintPro._worker, bUseHardwareMargins: true));
		}
		// A null name skips the call, leaving the worker's document name unchanged. An empty
		// string is still sent.
		if (name != null)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetDocName(_PrintPro._worker, name));
		}
		// Starts the first preview page now that all settings are in place.
		StartNewPrint();
	}

	/// <summary>
	/// Clears the ended flag for the fresh first page. It switches the worker to preview-only
	/// output before starting the preview, so the preview-only setting is in force when preview
	/// begins.
	/// </summary>
	internal override void StartNewPrint()
	{
		endPageCalled = false;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetPrintPreviewOnly(_PrintPro._worker, preview: true));
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_StartPrintPreview(_PrintPro._worker));
	}

	/// <summary>
	/// The order is end, new page, start. This closes the preview of the page just drawn, advances
	/// the worker to the next page, and reopens preview for it. The flag is cleared so the getters
	/// will end this new page before reading it.
	/// </summary>
	internal override void StartNewPrintPage()
	{
		endPageCalled = false;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_EndPrintPreview(_PrintPro._worker));
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_NewPage(_PrintPro._worker));
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_StartPrintPreview(_PrintPro._worker));
	}

	/// <summary>
	/// Can run only once; a second call throws the base class's finished-job exception.
	/// </summary>
	public override void Finish()
	{
		if (_PrintJobFinished)
		{
			throw GetPrintJobFinishedException();
		}
		// The end call is made directly rather than through HandleError, so its result can be
		// filtered first. A result of 0 or 5024 is ignored, and only other numbers reach
		// HandleError.
		int errorNumOther = WorkerImports.PP_EndPrintPreview(_PrintPro._worker);
		if (errorNumOther != 0 && errorNumOther != 5024)
		{
			ErrorHandler.HandleError(_PrintPro._worker, errorNumOther);
		}
		// Setting endPageCalled as well means a later getter call for the current page will not
		// try to end the preview again.
		_PrintJobFinished = true;
		endPageCalled = true;
	}

	/// <summary>
	/// Returns a raw DIB handle for the given page. If the caller asks for the page still being
	/// drawn (equal to the base Page) and its preview is not yet ended, it is ended first. For
	/// example, a job on page 3 asked for page 3 ends page 3 and sets the flag, so a second request
	/// for page 3 skips the end call. Earlier pages go straight to selection.
	/// </summary>
	public IntPtr GetPrintPreviewDib(int page)
	{
		if (page == Page && !endPageCalled)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_EndPrintPreview(_PrintPro._worker));
			endPageCalled = true;
		}
		// Selects the requested page on the worker; the following call then fetches the handle for
		// that selected page.
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreview(_PrintPro._worker, page));
		IntPtr dib = IntPtr.Zero;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreviewDib(_PrintPro._worker, out dib));
		// The handle is returned as the worker supplies it, with no zero check. This differs from
		// the two image getters, which turn a zero handle into null.
		return dib;
	}

	/// <summary>
	/// Uses the same end-once check and page selection as GetPrintPreviewDib. It asks the worker
	/// for a device-dependent bitmap rather than a DIB.
	/// </summary>
	public Image GetPrintPreviewImage(int page)
	{
		if (page == Page && !endPageCalled)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_EndPrintPreview(_PrintPro._worker));
			endPageCalled = true;
		}
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreview(_PrintPro._worker, page));
		IntPtr hbitmap = IntPtr.Zero;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreviewDdb(_PrintPro._worker, out hbitmap));
		// A zero handle yields null instead of an exception. A non-zero handle is wrapped by
		// Image.FromHbitmap into a GDI+ bitmap.
		if (hbitmap != IntPtr.Zero)
		{
			return Image.FromHbitmap(hbitmap);
		}
		return null;
	}

	/// <summary>
	/// Same steps as GetPrintPreviewImage. Image.FromHbitmap already returns a Bitmap, so the
	/// result needs no cast for this return type.
	/// </summary>
	public System.Drawing.Bitmap GetPrintPreviewBitmap(int page)
	{
		if (page == Page && !endPageCalled)
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_EndPrintPreview(_PrintPro._worker));
			endPageCalled = true;
		}
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreview(_PrintPro._worker, page));
		IntPtr hbitmap = IntPtr.Zero;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreviewDdb(_PrintPro._worker, out hbitmap));
		if (hbitmap != IntPtr.Zero)
		{
			return Image.FromHbitmap(hbitmap);
		}
		return null;
	}

	/// <summary>
	/// Gives the caller a Graphics for drawing onto the current preview page through the worker's
	/// metafile device context. It refuses once the job is finished.
	/// </summary>
	public override System.Drawing.Graphics GetGraphics()
	{
		if (_PrintJobFinished)
		{
			throw GetPrintJobFinishedException();
		}
		IntPtr metafileDc = IntPtr.Zero;
		ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GethMetaDC(_PrintPro._worker, out metafileDc));
		// Returns null rather than throwing when the worker supplies no device context.
		if (metafileDc != IntPtr.Zero)
		{
			return System.Drawing.Graphics.FromHdc(metafileDc);
		}
		return null;
	}

	/// <summary>
	/// Not cached: every get reads the scale back from the worker and every set writes it straight
	/// through. Changes therefore take effect on the worker immediately, just as the constructor's
	/// setting did.
	/// </summary>
	public PrintPreviewScale PrintPreviewScale
	{
		get
		{
			// Only a starting value for the out argument; the returned scale is whatever the
			// worker reports.
			PrintPreviewScale printPreviewScale = PrintPreviewScale.Scale1to2;
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_GetPrintPreviewScale(_PrintPro._worker, out printPreviewScale));
			return printPreviewScale;
		}
		set
		{
			ErrorHandler.HandleError(_PrintPro._worker, WorkerImports.PP_SetPrintPreviewScale(_PrintPro._worker, value));
		}
	}
}
