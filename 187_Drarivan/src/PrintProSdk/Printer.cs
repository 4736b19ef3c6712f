/*
 * Wraps one native print worker as a printer object. Settings are read and written through
 * WorkerImports calls, and their result codes go to the error handler. The factory methods first
 * choose a printer on a caller's workspace worker, by default, through the print dialog or by
 * name. They then build a Printer whose constructor creates a fresh, owned PrintPro, copies the
 * workspace's licensing and debug settings into it and selects the same printer number there;
 * dialog choices are copied across afterwards. Lengths come back in twips and are converted to the
 * chosen PrintUnits. Most setters report PRINTER_IN_PRINT_JOB while the internal print-job flag is
 * set, and Dispose releases the owned PrintPro once.
 */
using _ErrorHandler = Drarivan.PrintProSdk.ErrorHandler;
using System;

namespace Drarivan.PrintProSdk
{
    /// <summary>
    /// Encapsulates the settings for the desired print output.
    /// </summary>
    public class Printer : IDisposable
    {
        /// <summary>
        /// Native result codes. The dialog-cancel, user-cancel and paper-unavailable codes are
        /// compared against return values; the others are passed straight to the error handler to
        /// report a condition this class detects itself.
        /// </summary>
        private const int PRINTER_IN_PRINT_JOB = 5001;
        private const int PRINT_DIALOG_CANCELED = 5005;
        private const int PRINTER_DITHERING_STATIC = 5016;
        private const int USER_CANCELED = 5018;
        private const int PRINTER_PAPER_UNAVAILABLE = 5044;
        private const int OPTION_NOT_SUPPORTED = 65502;

        /// <summary>
        /// Workspace whose _worker handle is the target of every native call made through this
        /// instance; each constructor replaces it with a newly created PrintPro.
        /// </summary>
        internal PrintPro _printPro = null;
        /// <summary>
        /// When true, Dispose releases _printPro; every constructor sets it right after creating
        /// its own PrintPro.
        /// </summary>
        internal bool _ownPrintPro = false;
        /// <summary>
        /// Makes Dispose idempotent, so the owned workspace is released at most once even if
        /// Dispose and the finalizer both run.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Set by the file-printer constructor and by ToFilePrinter. It gates FileName and
        /// SaveFileType, and makes CopyValuesToPrinter skip dither, duplex, media type and paper
        /// bin.
        /// </summary>
        private bool _filePrinter = false;
        /// <summary>
        /// While true, most setters report PRINTER_IN_PRINT_JOB before writing. The AutoMargin,
        /// Orientation, RangeFrom, RangeTo, RequestedDpi, TrueType, PaperBin and PrintUnits setters
        /// do not consult it.
        /// </summary>
        private bool _inPrintJob = false;
        /// <summary>
        /// Managed copy of the output format returned by the SaveFileType getter; the worker is
        /// given the same value through PP_SetSaveFileType.
        /// </summary>
        private SaveFileType _saveFileType;

        /// <summary>
        /// Only flips the managed flag; nothing is sent to the worker, so settings already applied
        /// stay as they are.
        /// </summary>
        internal void SetInPrintJob(bool inPrintJob)
        {
            _inPrintJob = inPrintJob;
        }

        /// <summary>
        /// Converts a horizontal length from twips into the current PrintUnits by dividing by the
        /// twips in one unit, or multiplying by its reciprocal. For example 1440 twips gives 1 in
        /// inches, 72 in points (1440/20), 96 in pixels (1440/15) and 12 in characters (1440/120).
        /// </summary>
        internal float FromTwipsX(float inputMeasurement)
        {
            switch (_printUnit)
            {
                // Twips
                case PrintingUnit.PP_TWIPS:
                    // Twips is the default unit, so values pass through unchanged until PrintUnits
                    // is changed.
                    return inputMeasurement;

                // Points
                case PrintingUnit.PP_POINTS:
                    return inputMeasurement * (1 / 20.0f);

                // Pixels
                case PrintingUnit.PP_PIXELS:
                    return inputMeasurement * (1 / 15.0f);

                // Characters
                case PrintingUnit.PP_CHARACTERS:
                    // A horizontal character is 120 twips, half the 240 used by FromTwipsY, so 240
                    // twips is 2 characters across but only 1 character down.
                    return inputMeasurement * (1 / 120.0f);

                // Inches
                case PrintingUnit.PP_INCHES:
                    // 1440 twips per inch: 2880 twips gives 2.
                    return inputMeasurement / 1440.0f;

                // Millimeters
                case PrintingUnit.PP_MILLIMETERS:
                    // 0.01763889 is 25.4/1440, so 1440 twips gives 25.4 millimeters.
                    return inputMeasurement * 0.01763889f;

                // Centimeters
                case PrintingUnit.PP_CENTIMETERS:
                    // One tenth of the millimeter factor: 1440 twips gives 2.54 centimeters.
                    return inputMeasurement * 0.001763889f;

                // 1/100 in
                case PrintingUnit.PP_HUNDREDTH_INCH:
                    // 14.4 twips per hundredth inch: 1440 twips gives 100.
                    return inputMeasurement / 14.40f;

                // 1/300 in
                case PrintingUnit.PP_THREE_HUNDREDTH_INCH:
                    // 4.8 twips per 1/300 inch: 1440 twips gives 300.
                    return inputMeasurement / 4.8f;

                // 1/1000 in
                case PrintingUnit.PP_THOUSANDTH_INCH:
                    // 0.694444 is about 1000/1440, so 1440 twips gives about 1000 thousandths.
                    return inputMeasurement * 0.694444f;

                // .1 mm
                case PrintingUnit.PP_MILLIMETERS_10:
                    // 1440 twips gives about 254 tenths of a millimeter.
                    return inputMeasurement * 0.1763889f;

                // .01 mm
                case PrintingUnit.PP_MILLIMETERS_O1:
                    // 1440 twips gives about 2540 hundredths of a millimeter.
                    return inputMeasurement * 1.763889f;
            }

            // A unit not matched by any case yields 0 rather than an exception, so callers would
            // see a zero length.
            return 0.0f;
        }

        /// <summary>
        /// Vertical counterpart of FromTwipsX. It differs only in the character case, which uses
        /// 240 twips per character instead of 120; every other factor is the same.
        /// </summary>
        internal float FromTwipsY(float inputMeasurement)
        {
            switch (_printUnit)
            {
                // Twips
                case PrintingUnit.PP_TWIPS:
                    return inputMeasurement;

                // Points
                case PrintingUnit.PP_POINTS:
                    return inputMeasurement * (1 / 20.0f);

                // Pixels
                case PrintingUnit.PP_PIXELS:
                    return inputMeasurement * (1 / 15.0f);

                // Characters
                case PrintingUnit.PP_CHARACTERS:
                    // 480 twips gives 2 characters down, where FromTwipsX would give 4 across.
                    return inputMeasurement * (1 / 240.0f);

                // Inches
                case PrintingUnit.PP_INCHES:
                    return inputMeasurement / 1440.0f;

                // Millimeters
                case PrintingUnit.PP_MILLIMETERS:
                    return inputMeasurement * 0.01763889f;

                // Centimeters
                case PrintingUnit.PP_CENTIMETERS:
                    return inputMeasurement * 0.001763889f;

                // 1/100 in
                case PrintingUnit.PP_HUNDREDTH_INCH:
                    return inputMeasurement / 14.40f;

                // 1/300 in
                case PrintingUnit.PP_THREE_HUNDREDTH_INCH:
                    return inputMeasurement / 4.8f;

                // 1/1000 in
                case PrintingUnit.PP_THOUSANDTH_INCH:
                    return inputMeasurement * 0.694444f;

                // .1 mm
                case PrintingUnit.PP_MILLIMETERS_10:
                    return inputMeasurement * 0.1763889f;

                // .01 mm
                case PrintingUnit.PP_MILLIMETERS_O1:
                    return inputMeasurement * 1.763889f;
            }

            // Same zero fallback as FromTwipsX for an unmatched unit.
            return 0.0f;
        }

        /// <summary>
        /// Instance form that converts from this printer's current PrintUnits, using the static
        /// overload below.
        /// </summary>
        internal float ToTwipsX(float inputMeasurement)
        {
            return ToTwipsX(_printUnit, inputMeasurement);
        }

        /// <summary>
        /// Converts a horizontal length in the given unit to twips, the inverse of FromTwipsX.
        /// Dividing by a reciprocal is the same as multiplying by twips per unit: 2 points / 0.05
        /// gives 40 twips, and 1 inch * 1440 gives 1440 twips. It is static so a caller can convert
        /// from a unit other than the instance's.
        /// </summary>
        internal static float ToTwipsX(PrintingUnit inputUnit, float inputMeasurement)
        {
            switch (inputUnit)
            {
                // Twips
                case PrintingUnit.PP_TWIPS:
                    return inputMeasurement;

                // Points
                case PrintingUnit.PP_POINTS:
                    // 0.05 is 1/20: 12 points becomes 240 twips.
                    return inputMeasurement / 0.05f;

                // Pixels
                case PrintingUnit.PP_PIXELS:
                    // 0.06666667 is 1/15: 96 pixels becomes about 1440 twips.
                    return inputMeasurement / 0.06666667f;

                // Characters
                case PrintingUnit.PP_CHARACTERS:
                    // 0.008333333 is 1/120, so one character becomes 120 twips across.
                    return inputMeasurement / 0.008333333f;

                // Inches
                case PrintingUnit.PP_INCHES:
                    return inputMeasurement * 1440.0f;

                // Millimeters
                case PrintingUnit.PP_MILLIMETERS:
                    // 25.4 mm / 0.01763889 gives about 1440 twips.
                    return inputMeasurement / 0.01763889f;

                // Centimeters
                case PrintingUnit.PP_CENTIMETERS:
                    return inputMeasurement / 0.001763889f;

                // 1/100 in
                case PrintingUnit.PP_HUNDREDTH_INCH:
                    return inputMeasurement * 14.4f;

                // 1/300 in
                case PrintingUnit.PP_THREE_HUNDREDTH_INCH:
                    return inputMeasurement * 4.8f;

                // 1/1000 in
                case PrintingUnit.PP_THOUSANDTH_INCH:
                    // 1000 thousandths / 0.694444 gives about 1440 twips.
                    return inputMeasurement / 0.694444f;

                // .1 mm
                case PrintingUnit.PP_MILLIMETERS_10:
                    return inputMeasurement / 0.1763889f;

                // .01 mm
                case PrintingUnit.PP_MILLIMETERS_O1:
                    return inputMeasurement / 1.763889f;
            }

            // An unmatched unit converts to 0 twips.
            return 0.0f;
        }

        /// <summary>
        /// Instance form using this printer's current PrintUnits.
        /// </summary>
        internal float ToTwipsY(float inputMeasurement)
        {
            return ToTwipsY(_printUnit, inputMeasurement);
        }

        /// <summary>
        /// Vertical counterpart of the static ToTwipsX; only the character case differs.
        /// </summary>
        internal static float ToTwipsY(PrintingUnit inputUnit, float inputMeasurement)
        {
            switch (inputUnit)
            {
                // Twips
                case PrintingUnit.PP_TWIPS:
                    return inputMeasurement;

                // Points
                case PrintingUnit.PP_POINTS:
                    return inputMeasurement / 0.05f;

                // Pixels
                case PrintingUnit.PP_PIXELS:
                    return inputMeasurement / 0.06666667f;

                // Characters
                case PrintingUnit.PP_CHARACTERS:
                    // 0.004166667 is 1/240, so one character becomes 240 twips down, twice the
                    // horizontal value.
                    return inputMeasurement / 0.004166667f;

                // Inches
                case PrintingUnit.PP_INCHES:
                    return inputMeasurement * 1440.0f;

                // Millimeters
                case PrintingUnit.PP_MILLIMETERS:
                    return inputMeasurement / 0.01763889f;

                // Centimeters
                case PrintingUnit.PP_CENTIMETERS:
                    return inputMeasurement / 0.001763889f;

                // 1/100 in
                case PrintingUnit.PP_HUNDREDTH_INCH:
                    return inputMeasurement * 14.4f;

                // 1/300 in
                case PrintingUnit.PP_THREE_HUNDREDTH_INCH:
                    return inputMeasurement * 4.8f;

                // 1/1000 in
                case PrintingUnit.PP_THOUSANDTH_INCH:
                    return inputMeasurement / 0.694444f;

                // .1 mm
                case PrintingUnit.PP_MILLIMETERS_10:
                    return inputMeasurement / 0.1763889f;

                // .01 mm
                case PrintingUnit.PP_MILLIMETERS_O1:
                    return inputMeasurement / 1.763889f;
            }

            // An unmatched unit converts to 0 twips here as well.
            return 0.0f;
        }

        /// <summary>
        /// Builds a file printer. The printer number is read from workerId and then selected on a
        /// newly created PrintPro, so the object targets the same device but keeps its own native
        /// state. solutionName and oemLicenseKey must not be null, because their Length is read.
        /// </summary>
        internal Printer(IntPtr workerId, string saveFileName, SaveFileType saveFileType,
            uint code1, uint code2, uint code3, uint code4,
            string solutionName, string oemLicenseKey,
            string debugLogFile, DebugErrorLevel debugErrorLevel,
            bool debug, EvaluationMode evaluationMode)
        {
            // The managed file settings are recorded before any native call is made.
            _filePrinter = true;
            _saveFileName = saveFileName;
            _saveFileType = saveFileType;

            int printerNum = -1;

            // The number is read from the caller's worker, not the new one; a failure to read it
            // is reported before any workspace is created.
            _ErrorHandler.HandleError(workerId, WorkerImports.PP_GetPrinterNum(workerId, out printerNum));
            _number = printerNum;

            // Fresh workspace owned by this Printer; it receives the caller's licensing and debug
            // settings below.
            _printPro = new PrintPro();

            // The solution key is applied only when all four codes are nonzero. For example, codes
            // 5, 0, 7, 9 leave the key unset.
            if (code1 > 0 && code2 > 0 && code3 > 0 && code4 > 0)
            {
                _printPro.Licensing.SetSolutionKey(code1, code2, code3, code4);
            }

            // A zero-length name skips the licensing call.
            if (solutionName.Length > 0)
            {
                _printPro.Licensing.SetSolutionName(solutionName);
            }

            if (oemLicenseKey.Length > 0)
            {
                _printPro.Licensing.SetOEMLicenseKey(oemLicenseKey);
            }

            // Debug settings are copied without any condition.
            _printPro.DebugLogFile = debugLogFile;
            _printPro.DebugErrorLevel = debugErrorLevel;
            _printPro.Debug = debug;

            _printPro.Licensing.EvaluationMode = evaluationMode;

            // Marks the new workspace as owned so Dispose releases it.
            _ownPrintPro = true;

            // The printer is selected on the new worker first. Print-to-file, the output name and
            // the file type are then set on that printer, in that order, with each result code
            // passed to the error handler.
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SelectPrinter(_printPro._worker, _number));
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPrintToFile(_printPro._worker, true));
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetOutputFileName(_printPro._worker, saveFileName));
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetSaveFileType(_printPro._worker, saveFileType));
        }

        /// <summary>
        /// Builds a device printer for an explicit printer number; _CopyPrinter uses it to
        /// reproduce an existing printer. Licensing and debug settings go into a new owned
        /// PrintPro, which then selects printerNum.
        /// </summary>
        internal Printer(IntPtr workerId, int printerNum,
            uint code1, uint code2, uint code3, uint code4,
            string solutionName, string oemLicenseKey,
            string debugLogFile, DebugErrorLevel debugErrorLevel,
            bool debug, EvaluationMode evaluationMode)
        {
            _printPro = new PrintPro();

            // Same rule as the file-printer constructor: the key is set only when all four codes
            // are nonzero.
            if (code1 > 0 && code2 > 0 && code3 > 0 && code4 > 0)
            {
                _printPro.Licensing.SetSolutionKey(code1, code2, code3, code4);
            }

            if (solutionName.Length > 0)
            {
                _printPro.Licensing.SetSolutionName(solutionName);
            }

            if (oemLicenseKey.Length > 0)
            {
                _printPro.Licensing.SetOEMLicenseKey(oemLicenseKey);
            }

            _printPro.DebugLogFile = debugLogFile;
            _printPro.DebugErrorLevel = debugErrorLevel;
            _printPro.Debug = debug;

            _printPro.Licensing.EvaluationMode = evaluationMode;

            _ownPrintPro = true;

            // Stored so _CopyPrinter can rebuild this printer from the same number later.
            _number = printerNum;

            // Selection happens last, after licensing and debug settings are in place on the new
            // workspace.
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SelectPrinter(_printPro._worker, printerNum));
        }

        /// <summary>
        /// Constructor used by every SelectPrinter overload that builds a new Printer. It takes
        /// over whichever printer is currently selected on workerId.
        /// </summary>
        internal Printer(IntPtr workerId,
            uint code1, uint code2, uint code3, uint code4,
            string solutionName, string oemLicenseKey,
            string debugLogFile, DebugErrorLevel debugErrorLevel,
            bool debug, EvaluationMode evaluationMode)
        {
            // All work is done in MiniPrinterConstructor.
            MiniPrinterConstructor(workerId, code1, code2, code3, code4, solutionName, oemLicenseKey,
                debugLogFile, debugErrorLevel, debug, evaluationMode);
        }

        /// <summary>
        /// Reads the printer number currently selected on workerId, then creates and configures an
        /// owned PrintPro the same way as the other constructors and selects that number on it.
        /// Callers run it after a printer has already been chosen on workerId, either by default
        /// selection or through the print dialog.
        /// </summary>
        internal void MiniPrinterConstructor(IntPtr workerId,
            uint code1, uint code2, uint code3, uint code4,
            string solutionName, string oemLicenseKey,
            string debugLogFile, DebugErrorLevel debugErrorLevel,
            bool debug, EvaluationMode evaluationMode)
        {
            int printerNum = -1;

            // Must come before the selection at the end, which uses _number.
            _ErrorHandler.HandleError(workerId, WorkerImports.PP_GetPrinterNum(workerId, out printerNum));
            _number = printerNum;

            _printPro = new PrintPro();

            if (code1 > 0 && code2 > 0 && code3 > 0 && code4 > 0)
            {
                _printPro.Licensing.SetSolutionKey(code1, code2, code3, code4);
            }

            if (solutionName.Length > 0)
            {
                _printPro.Licensing.SetSolutionName(solutionName);
            }

            if (oemLicenseKey.Length > 0)
            {
                _printPro.Licensing.SetOEMLicenseKey(oemLicenseKey);
            }

            _printPro.DebugLogFile = debugLogFile;
            _printPro.DebugErrorLevel = debugErrorLevel;
            _printPro.Debug = debug;

            _printPro.Licensing.EvaluationMode = evaluationMode;

            // Ownership is recorded before the printer is selected, so Dispose releases the
            // workspace whether or not that selection succeeds.
            _ownPrintPro = true;

            // Selecting the same number on the new worker ties this Printer to the device chosen
            // on the source worker.
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SelectPrinter(_printPro._worker, _number));
        }

        /// <summary>
        /// -1 until a constructor stores a printer number.
        /// </summary>
        private int _number = -1;
        /// <summary>
        /// Every length getter converts from twips using this; the default makes every conversion
        /// an identity.
        /// </summary>
        private PrintingUnit _printUnit = PrintingUnit.PP_TWIPS;
        /// <summary>
        /// Stays empty unless the object is built as, or converted to, a file printer.
        /// </summary>
        private string _saveFileName = string.Empty;

        /// <summary>
        /// Gets the output file name from a File Printer.
        /// </summary>
        public string FileName
        {
            get
            {
                // For a device printer this throws InvalidOperationException instead of returning
                // the empty field.
                if (_filePrinter)
                {
                    return _saveFileName;
                }
                throw new InvalidOperationException(Resources.PrinterObjectNotAFilePrinter);
            }
        }

        /// <summary>
        /// Determines if the printer is a FilePrinter or graphic printer.
        /// </summary>
        public bool IsFilePrinter
        {
            // Reflects only the managed flag set by the file-printer constructor or ToFilePrinter.
            get { return _filePrinter; }
        }

        /// <summary>
        /// Gets the SaveFileType: BMP, JPEG, PDF, PNG, TIFF etc 
        /// from a File Printer.
        /// </summary>
        public SaveFileType SaveFileType
        {
            get
            {
                // Same guard as FileName: only file printers return a value.
                if (_filePrinter)
                {
                    return _saveFileType;
                }
                throw new InvalidOperationException(Resources.PrinterObjectNotAFilePrinter);
            }
        }

        /// <summary>
        /// Copies the settings a print dialog left on the workspace worker onto a newly built
        /// printer's worker. Each setting is read from both workers and written to the target only
        /// when the two differ. The order runs from copies, color mode, quality, TrueType and zoom,
        /// through page range and collation, to orientation, paper size, duplex and paper bin.
        /// </summary>
        internal static void CopyDialogValuesToPrinter(IntPtr worker, Printer targetPrinter)
        {
            int worker_copies = 0;
            int target_copies = 0;
            WorkerImports.PP_GetCopies(worker, out worker_copies);
            WorkerImports.PP_GetCopies(targetPrinter._printPro._worker, out target_copies);
            if (worker_copies != target_copies)
            {
                WorkerImports.PP_SetCopies(targetPrinter._printPro._worker, worker_copies);
            }

            PrintColorMode worker_pdcolormode = 0;
            PrintColorMode target_pdcolormode = 0;
            WorkerImports.PP_GetColorMode(worker, out worker_pdcolormode);
            WorkerImports.PP_GetColorMode(targetPrinter._printPro._worker, out target_pdcolormode);
            if (worker_pdcolormode != target_pdcolormode)
            {
                WorkerImports.PP_SetColorMode(targetPrinter._printPro._worker, worker_pdcolormode);
            }

            int worker_dq = 0;
            int target_dq = 0;
            WorkerImports.PP_GetPrintQuality(worker, out worker_dq);
            WorkerImports.PP_GetPrintQuality(targetPrinter._printPro._worker, out target_dq);
            if (worker_dq != target_dq)
            {
                WorkerImports.PP_SetPrintQuality(targetPrinter._printPro._worker, worker_dq);
            }

            TrueTypeOption worker_ttoption = 0;
            TrueTypeOption target_ttoption = 0;
            WorkerImports.PP_GetTTOptions(worker, out worker_ttoption);
            WorkerImports.PP_GetTTOptions(targetPrinter._printPro._worker, out target_ttoption);
            if (worker_ttoption != target_ttoption)
            {
                WorkerImports.PP_SetTTOptions(targetPrinter._printPro._worker, worker_ttoption);
            }

            int worker_ppzoom = 0;
            int target_ppzoom = 0;
            WorkerImports.PP_GetZoom(worker, out worker_ppzoom);
            WorkerImports.PP_GetZoom(targetPrinter._printPro._worker, out target_ppzoom);
            if (worker_ppzoom != target_ppzoom)
            {
                WorkerImports.PP_SetZoom(targetPrinter._printPro._worker, worker_ppzoom);
            }

            int worker_frompage = 0;
            int target_frompage = 0;
            // From and to pages carry the range entered in the dialog.
            WorkerImports.PP_GetPdFromPage(worker, out worker_frompage);
            WorkerImports.PP_GetPdFromPage(targetPrinter._printPro._worker, out target_frompage);
            if (worker_frompage != target_frompage)
            {
                WorkerImports.PP_SetPdFromPage(targetPrinter._printPro._worker, worker_frompage);
            }

            int worker_topage = 0;
            int target_topage = 0;
            WorkerImports.PP_GetPdToPage(worker, out worker_topage);
            WorkerImports.PP_GetPdToPage(targetPrinter._printPro._worker, out target_topage);
            if (worker_topage != target_topage)
            {
                WorkerImports.PP_SetPdToPage(targetPrinter._printPro._worker, worker_topage);
            }

            PrintRangeSelection worker_range = PrintRangeSelection.NoSelection;
            PrintRangeSelection target_range = PrintRangeSelection.NoSelection;
            // The selection kind, such as all pages or a page range, is copied separately from the
            // page numbers.
            WorkerImports.PP_GetPdRange(worker, out worker_range);
            WorkerImports.PP_GetPdRange(targetPrinter._printPro._worker, out target_range);
            if (worker_range != target_range)
            {
                WorkerImports.PP_SetPdRange(targetPrinter._printPro._worker, worker_range);
            }

            bool worker_collate = false;
            bool target_collate = false;
            WorkerImports.PP_GetCollate(worker, out worker_collate);
            WorkerImports.PP_GetCollate(targetPrinter._printPro._worker, out target_collate);
            if (worker_collate != target_collate)
            {
                WorkerImports.PP_SetCollate(targetPrinter._printPro._worker, worker_collate);
            }

            Orientation worker_orientation = Orientation.Portrait;
            Orientation target_orientation = Orientation.Portrait;
            WorkerImports.PP_GetOrientation(worker, out worker_orientation);
            WorkerImports.PP_GetOrientation(targetPrinter._printPro._worker, out target_orientation);
            if (worker_orientation != target_orientation)
            {
                WorkerImports.PP_SetOrientation(targetPrinter._printPro._worker, worker_orientation);
            }

            int worker_papersize = 0;
            int target_papersize = 0;
            WorkerImports.PP_GetPaperSize(worker, out worker_papersize);
            WorkerImports.PP_GetPaperSize(targetPrinter._printPro._worker, out target_papersize);
            // Paper size gets a verified write. The target's current size is saved, the dialog's
            // size is set, and the result is read back; if the target reports a different size,
            // the saved size is restored, so a size it cannot take leaves it as it was.
            if (worker_papersize != target_papersize)
            {
                // tempTargetPapersize holds the target's size before the write;
                // tempWorkerPapersize holds what it reports after.
                int tempTargetPapersize = 0;
                int tempWorkerPapersize = 0;
                WorkerImports.PP_GetPaperSize(targetPrinter._printPro._worker, out tempTargetPapersize);
                WorkerImports.PP_SetPaperSize(targetPrinter._printPro._worker, worker_papersize);
                WorkerImports.PP_GetPaperSize(targetPrinter._printPro._worker, out tempWorkerPapersize);
                if (tempWorkerPapersize != worker_papersize)
                {
                    WorkerImports.PP_SetPaperSize(targetPrinter._printPro._worker, tempTargetPapersize);
                }
            }

            PrintDuplex worker_duplex = PrintDuplex.Simplex;
            PrintDuplex target_duplex = PrintDuplex.Simplex;
            WorkerImports.PP_GetDuplex(worker, out worker_duplex);
            WorkerImports.PP_GetDuplex(targetPrinter._printPro._worker, out target_duplex);
            // Duplex is written only when the target reports duplex capability; otherwise it keeps
            // its own mode.
            if (worker_duplex != target_duplex)
            {
                bool canduplex = false;
                WorkerImports.PP_GetDuplexCap(targetPrinter._printPro._worker, out canduplex);
                if (canduplex)
                {
                    WorkerImports.PP_SetDuplex(targetPrinter._printPro._worker, worker_duplex);
                }
            }

            int worker_paperbin = 0;
            int target_paperbin = 0;
            WorkerImports.PP_GetPaperBin(worker, out worker_paperbin);
            WorkerImports.PP_GetPaperBin(targetPrinter._printPro._worker, out target_paperbin);
            // The raw bin id is copied directly, without mapping through bin indexes.
            if (worker_paperbin != target_paperbin)
            {
                WorkerImports.PP_SetPaperBin(targetPrinter._printPro._worker, worker_paperbin);
            }
        }

        /// <summary>
        /// Copies this printer's settings onto targetPrinter, writing each only where the two
        /// workers differ. Both printers are switched to twips for the duration. Both end with this
        /// printer's original unit, so the target loses its own PrintUnits choice. Dither, duplex,
        /// media type and paper bin are skipped when this printer is a file printer.
        /// </summary>
        internal void CopyValuesToPrinter(Printer targetPrinter)
        {
            // Saved so it can be restored on both printers at the end.
            PrintingUnit origPrintUnits = _printUnit;
            PrintUnits = PrintingUnit.PP_TWIPS;
            targetPrinter.PrintUnits = PrintingUnit.PP_TWIPS;

            // Set Auto Margin.
            bool autoMargin = false;
            bool targetAutoMargin = false;
            // Auto margin is compared and copied for both file and device printers.
            WorkerImports.PP_GetAutoMargin(_printPro._worker, out autoMargin);
            WorkerImports.PP_GetAutoMargin(targetPrinter._printPro._worker, out targetAutoMargin);
            if (autoMargin != targetAutoMargin)
            {
                WorkerImports.PP_SetAutoMargin(targetPrinter._printPro._worker, autoMargin);
            }

            // Set Collate.
            bool collate = false;
            bool targetCollate = false;
            WorkerImports.PP_GetCollate(_printPro._worker, out collate);
            WorkerImports.PP_GetCollate(targetPrinter._printPro._worker, out targetCollate);
            if (collate != targetCollate)
            {
                WorkerImports.PP_SetCollate(targetPrinter._printPro._worker, collate);
            }

            // Set Color Mode.
            PrintColorMode colorMode = PrintColorMode.Monochrome;
            PrintColorMode targetColorMode = PrintColorMode.Monochrome;
            WorkerImports.PP_GetColorMode(_printPro._worker, out colorMode);
            WorkerImports.PP_GetColorMode(targetPrinter._printPro._worker, out targetColorMode);
            if (colorMode != targetColorMode)
            {
                WorkerImports.PP_SetColorMode(targetPrinter._printPro._worker, colorMode);
            }

            // Set Copies.
            int copies = 0;
            int targetCopies = 0;
            WorkerImports.PP_GetCopies(_printPro._worker, out copies);
            WorkerImports.PP_GetCopies(targetPrinter._printPro._worker, out targetCopies);
            if (copies != targetCopies)
            {
                WorkerImports.PP_SetCopies(targetPrinter._printPro._worker, copies);
            }

            // Set Dither.
            int ditherTypeInt;
            // The raw integer is kept because driver-specific dither values can fall outside
            // PrintDitherType.
            WorkerImports.PP_GetDitherType(_printPro._worker, out ditherTypeInt);

            // Values not defined in the enum map to UserDefined. The enum value is used only for
            // the NotApp and NotSet test; the raw integer is what gets copied.
            PrintDitherType pdDither = Enum.IsDefined(typeof(PrintDitherType), ditherTypeInt) ?
                (PrintDitherType)ditherTypeInt : PrintDitherType.UserDefined;

            // Skipped for file printers and when this printer reports NotApp or NotSet.
            if (!_filePrinter &&
                pdDither != PrintDitherType.NotApp
                && pdDither != PrintDitherType.NotSet)
            {
                int targetDitherTypeInt;
                WorkerImports.PP_GetDitherType(targetPrinter._printPro._worker, out targetDitherTypeInt);
                if (ditherTypeInt != targetDitherTypeInt)
                {
                    WorkerImports.PP_SetDitherType(targetPrinter._printPro._worker, ditherTypeInt);
                }
            }

            // Set Duplex.
            if (!_filePrinter)
            {
                // Duplex is copied only between device printers, and only if the target reports
                // duplex capability.
                PrintDuplex duplex = PrintDuplex.Simplex;
                PrintDuplex targetDuplex = PrintDuplex.Simplex;
                WorkerImports.PP_GetDuplex(_printPro._worker, out duplex);
                WorkerImports.PP_GetDuplex(targetPrinter._printPro._worker, out targetDuplex);
                if (duplex != targetDuplex)
                {
                    bool duplexAvailable = false;
                    WorkerImports.PP_GetDuplexCap(targetPrinter._printPro._worker, out duplexAvailable);
                    if (duplexAvailable)
                    {
                        WorkerImports.PP_SetDuplex(targetPrinter._printPro._worker, duplex);
                    }
                }
            }

            // Set MediaType.
            int mediaTypeInt = 0;
            WorkerImports.PP_GetMediaType(_printPro._worker, out mediaTypeInt);
            // Same mapping as for dither: undefined values become UserDefined, but the raw integer
            // is what gets written.
            MediaType mediaType = Enum.IsDefined(typeof(MediaType), mediaTypeInt) ?
                (MediaType)mediaTypeInt : MediaType.UserDefined;

            // Skipped for file printers and when this printer reports NotApp.
            if (!_filePrinter && mediaType != MediaType.NotApp)
            {
                int targetMediaType = 0;
                WorkerImports.PP_GetMediaType(targetPrinter._printPro._worker, out targetMediaType);
                if (mediaTypeInt != targetMediaType)
                {
                    WorkerImports.PP_SetMediaType(targetPrinter._printPro._worker, mediaTypeInt);
                }
            }

            // Set Orientation.
            Orientation orientation = Orientation.Portrait;
            Orientation targetOrientation = Orientation.Portrait;
            WorkerImports.PP_GetOrientation(_printPro._worker, out orientation);
            WorkerImports.PP_GetOrientation(targetPrinter._printPro._worker, out targetOrientation);
            if (orientation != targetOrientation)
            {
                WorkerImports.PP_SetOrientation(targetPrinter._printPro._worker, orientation);
            }

            // Set Paper.
            int paperSize = 0;
            int paperNum = 0;
            int numPapers = 0;
            // Paper size is copied only when this printer lists at least one paper and its size is
            // nonzero. The raw size id is written to the target without a read-back check.
            WorkerImports.PP_GetNumPapers(_printPro._worker, out numPapers);
            if (numPapers > 0)
            {
                WorkerImports.PP_GetPaperSize(_printPro._worker, out paperSize);
                WorkerImports.PP_PaperNum(_printPro._worker, paperSize, out paperNum);
                if (paperSize != 0)
                {
                    int targetPaperNum = 0;
                    WorkerImports.PP_PaperID(targetPrinter._printPro._worker, paperNum, out targetPaperNum);
                    WorkerImports.PP_SetPaperSize(targetPrinter._printPro._worker, paperSize);
                }
            }

            // Paper bins are copied only between device printers where this one has at least one
            // bin; the raw bin id is written.
            if (!_filePrinter)
            {
                // Set Paper Bin.
                int paperBin = 0;
                int binNum = 0;
                int numBins = 0;

                WorkerImports.PP_GetNumBins(_printPro._worker, out numBins);
                if (numBins > 0)
                {
                    WorkerImports.PP_GetPaperBin(_printPro._worker, out paperBin);
                    WorkerImports.PP_BinNum(_printPro._worker, paperBin, out binNum);

                    int targetBinNum = 0;
                    WorkerImports.PP_BinID(targetPrinter._printPro._worker, binNum, out targetBinNum);
                    WorkerImports.PP_SetPaperBin(targetPrinter._printPro._worker, paperBin);
                }
            }

            // Set Print Quality.
            int printQuality = 0;
            int targetPrintQuality = 0;
            WorkerImports.PP_GetPrintQuality(_printPro._worker, out printQuality);
            WorkerImports.PP_GetPrintQuality(targetPrinter._printPro._worker, out targetPrintQuality);
            if (printQuality != targetPrintQuality)
            {
                WorkerImports.PP_SetPrintQuality(targetPrinter._printPro._worker, printQuality);
            }

            // Set From Page.
            int fromPage = 0;
            int targetFromPage = 0;
            WorkerImports.PP_GetPdFromPage(_printPro._worker, out fromPage);
            WorkerImports.PP_GetPdFromPage(targetPrinter._printPro._worker, out targetFromPage);
            if (fromPage != targetFromPage)
            {
                WorkerImports.PP_SetPdFromPage(targetPrinter._printPro._worker, fromPage);
            }

            // Set To Page.
            int toPage = 0;
            int targetToPage = 0;
            WorkerImports.PP_GetPdToPage(_printPro._worker, out toPage);
            WorkerImports.PP_GetPdToPage(targetPrinter._printPro._worker, out targetToPage);
            if (toPage != targetToPage)
            {
                WorkerImports.PP_SetPdToPage(targetPrinter._printPro._worker, toPage);
            }

            // Set Requested DPI.
            int reqdpi = 0;
            int targetReqdpi = 0;
            // Requested DPI is copied for file printers too, where it may set the output
            // resolution.
            WorkerImports.PP_GetRequestedDpi(_printPro._worker, out reqdpi);
            WorkerImports.PP_GetRequestedDpi(targetPrinter._printPro._worker, out targetReqdpi);
            if (reqdpi != targetReqdpi)
            {
                WorkerImports.PP_SetRequestedDpi(targetPrinter._printPro._worker, reqdpi);
            }

            // Set TrueType.
            TrueTypeOption tto = TrueTypeOption.PrintAsGraphics;
            TrueTypeOption targetTto = TrueTypeOption.PrintAsGraphics;
            WorkerImports.PP_GetTTOptions(_printPro._worker, out tto);
            WorkerImports.PP_GetTTOptions(targetPrinter._printPro._worker, out targetTto);
            if (tto != targetTto)
            {
                WorkerImports.PP_SetTTOptions(targetPrinter._printPro._worker, tto);
            }

            // Set Zoom.
            int pdZoom = 0;
            int targetPdZoom = 0;
            WorkerImports.PP_GetZoom(_printPro._worker, out pdZoom);
            WorkerImports.PP_GetZoom(targetPrinter._printPro._worker, out targetPdZoom);
            if (pdZoom != targetPdZoom)
            {
                WorkerImports.PP_SetZoom(targetPrinter._printPro._worker, pdZoom);
            }

            // Restores the unit saved on entry to both printers; the target gets this printer's
            // unit, not the one it had before.
            PrintUnits = origPrintUnits;
            targetPrinter.PrintUnits = origPrintUnits;
        }

        /// <summary>
        /// Dispatches on IsFilePrinter. Each path builds a Printer with its own owned PrintPro and
        /// then copies settings with CopyValuesToPrinter.
        /// </summary>
        internal static Printer CopyPrinter(Printer sourcePrinter)
        {
            if (!sourcePrinter.IsFilePrinter)
            {
                return sourcePrinter._CopyPrinter();
            }
            return sourcePrinter._CopyFilePrinter();
        }

        internal Printer _CopyFilePrinter()
        {
            // The new file printer takes its printer number, licensing and debug settings from
            // this printer's workspace, and its file name and type from this printer, so both
            // write to the same file name.
            Printer newPrinter = CreateFilePrinter(
                _printPro,
                FileName,
                this.SaveFileType);

            CopyValuesToPrinter(newPrinter);

            return newPrinter;
        }

        internal Printer _CopyPrinter()
        {
            // Rebuilds a device printer from the stored number and from this workspace's licensing
            // and debug settings.
            Printer newPrinter = new Printer(_printPro._worker, _number,
                _printPro.Licensing._code1, _printPro.Licensing._code2,
                _printPro.Licensing._code3, _printPro.Licensing._code4,
                _printPro.Licensing._solutionName, _printPro.Licensing._oemKey,
                _printPro.DebugLogFile, _printPro.DebugErrorLevel, _printPro.Debug,
                _printPro.Licensing.EvaluationMode);

            // Settings are copied after construction, once the new worker has selected the
            // printer.
            CopyValuesToPrinter(newPrinter);

            return newPrinter;
        }

        /// <summary>
        /// Enables Printing To File.
        /// </summary>
        /// <param name="fileName">The name of the file to create.</param>
        /// <param name="saveFileType">The type of the file to create.</param>
        public void ToFilePrinter(string fileName, SaveFileType saveFileType)
        {
            // Converts this printer in place: the managed fields come first, then print-to-file,
            // the file name and the type on the worker, in that order. Unlike the file-printer
            // constructor, no printer is reselected.
            _filePrinter = true;
            _saveFileName = fileName;
            _saveFileType = saveFileType;

            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPrintToFile(_printPro._worker, true));
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetOutputFileName(_printPro._worker, fileName));
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetSaveFileType(_printPro._worker, saveFileType));
        }

        /// <summary>
        /// Instantiates a Printer object as a File Printer.
        /// </summary>
        /// <param name="printProWorkspace">The parent/encapsulating print pro workspace.</param>
        /// <param name="fileName">Name of the file to create.</param>
        /// <param name="saveFileType">The save file type: BMP, JPEG, PDF, PNG or TIFF.</param>
        public static Printer CreateFilePrinter(PrintPro printProWorkspace,
            string fileName, SaveFileType saveFileType)
        {
            // Delegates to the file-printer constructor. It reads the printer number currently
            // selected on the workspace's worker and copies the workspace's licensing and debug
            // settings into a new owned PrintPro.
            Printer newPrinter = new Printer(printProWorkspace._worker,
                fileName, saveFileType,
                printProWorkspace.Licensing._code1,
                printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3,
                printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName,
                printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile,
                printProWorkspace.DebugErrorLevel,
                printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            return newPrinter;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace)
        {
            // Selects the default printer on the workspace worker first, because the constructor
            // takes over whichever printer number that worker has selected. The workspace stays
            // switched to the default printer afterwards.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SelectDefaultPrinter(printProWorkspace._worker));

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace, bool showDialog)
        {
            // Without a dialog, this is the same as the default-printer overload.
            if (showDialog == false)
            {
                return SelectPrinter(printProWorkspace);
            }

            // The dialog runs on the workspace worker, and its return code decides what happens
            // next.
            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            // Cancelling is not treated as an error: null is returned and no Printer is built, so
            // callers must check for null.
            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            // Any other failure code goes to the error handler before construction.
            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            // The constructor carries over only the chosen printer number; copies, pages, range,
            // paper and the other dialog choices are transferred here.
            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace, PrintRangeAvailable availableRange)
        {
            // Limits which range options the dialog offers; the cast passes the enum's underlying
            // value.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, (int)availableRange));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            // Same cancel and error handling as the dialog overload above.
            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            PrintRangeAvailable availableRange, PrintRangeSelection defaultRangeSelection)
        {
            // defaultRangeSelection is set on the worker before the enabled ranges and before the
            // dialog runs.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRange(printProWorkspace._worker, defaultRangeSelection));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, (int)availableRange));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace, string name)
        {
            // The only overload with an explicit null check, which throws ArgumentNullException.
            if (printProWorkspace == null)
            {
                throw new ArgumentNullException("printProWorkspace");
            }

            // Lookup by name is delegated to the workspace's Printers indexer; no dialog is shown
            // and no settings are copied here.
            return printProWorkspace.Printers[name];
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            bool showDialog, int minPage, int maxPage)
        {
            // Without a dialog, the default printer is selected and the page bounds become the new
            // printer's from and to pages, written to its own worker.
            if (showDialog == false)
            {
                _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SelectDefaultPrinter(printProWorkspace._worker));

                Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

                // minPage becomes RangeFrom and maxPage becomes RangeTo; for example, 3 and 8 give
                // a 3-to-8 range.
                _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdFromPage(retVal._printPro._worker, minPage));
                _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdToPage(retVal._printPro._worker, maxPage));

                return retVal;
            }

            // With a dialog, the bounds become limits instead. Minimum and maximum pages are set,
            // range enabling is fixed at 1, and Pages is preselected before the dialog runs.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMinPage(printProWorkspace._worker, minPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMaxPage(printProWorkspace._worker, maxPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, 1));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRange(printProWorkspace._worker, PrintRangeSelection.Pages));

            int result2 = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            // Cancelling returns null here as well.
            if (result2 == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result2);

            Printer retVal2 = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            // Dialog choices are copied onto the new printer just as in the other dialog
            // overloads.
            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal2);

            return retVal2;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            int minPage, int maxPage, PrintRangeAvailable availableRange)
        {
            // Page limits and the enabled range options are preset, while the range selection is
            // left as the worker already has it.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMinPage(printProWorkspace._worker, minPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMaxPage(printProWorkspace._worker, maxPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, (int)availableRange));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            int minPage, int maxPage,
            PrintRangeAvailable availableRange,
            PrintRangeSelection defaultRangeSelection)
        {
            // As above, plus defaultRangeSelection. Here it is set after the range options are
            // enabled, the reverse of the overload without page limits.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMinPage(printProWorkspace._worker, minPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMaxPage(printProWorkspace._worker, maxPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, (int)availableRange));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRange(printProWorkspace._worker, defaultRangeSelection));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }


        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            int minPage, int maxPage, int fromPage, int toPage, PrintRangeAvailable availableRange)
        {
            // Presets the limits, the initial from and to pages, the enabled ranges and the Pages
            // selection. For example, min 1, max 20, from 5 and to 10 open the dialog with pages 5
            // to 10 chosen out of 1 to 20.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMinPage(printProWorkspace._worker, minPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMaxPage(printProWorkspace._worker, maxPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdFromPage(printProWorkspace._worker, fromPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdToPage(printProWorkspace._worker, toPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, (int)availableRange));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRange(printProWorkspace._worker, PrintRangeSelection.Pages));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Instantiates a Printer using a PrintPro workspace.
        /// </summary>
        public static Printer SelectPrinter(PrintPro printProWorkspace,
            int minPage, int maxPage, int fromPage, int toPage)
        {
            // Same as the previous overload, except that range enabling is fixed at 1 instead of a
            // caller value.
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMinPage(printProWorkspace._worker, minPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdMaxPage(printProWorkspace._worker, maxPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdFromPage(printProWorkspace._worker, fromPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdToPage(printProWorkspace._worker, toPage));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRangeEnable(printProWorkspace._worker, 1));
            _ErrorHandler.HandleError(printProWorkspace._worker, WorkerImports.PP_SetPdRange(printProWorkspace._worker, PrintRangeSelection.Pages));

            int result = WorkerImports.PP_PrintDialog(printProWorkspace._worker);

            if (result == PRINT_DIALOG_CANCELED)
            {
                return null;
            }

            _ErrorHandler.HandleError(printProWorkspace._worker, result);

            Printer retVal = new Printer(printProWorkspace._worker,
                printProWorkspace.Licensing._code1, printProWorkspace.Licensing._code2,
                printProWorkspace.Licensing._code3, printProWorkspace.Licensing._code4,
                printProWorkspace.Licensing._solutionName, printProWorkspace.Licensing._oemKey,
                printProWorkspace.DebugLogFile, printProWorkspace.DebugErrorLevel, printProWorkspace.Debug,
                printProWorkspace.Licensing.EvaluationMode);

            CopyDialogValuesToPrinter(printProWorkspace._worker, retVal);

            return retVal;
        }

        /// <summary>
        /// Sets the instance of Printer as the Default.
        /// </summary>
        public void SetAsDefault()
        {
            // PRINTER_IN_PRINT_JOB is reported through the error handler before the worker is
            // asked to make this printer the default.
            if (_inPrintJob)
            {
                _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
            }

            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetDefaultPrinter(_printPro._worker));
        }

        /// <summary>
        /// Gets or Sets Printer.AutoMargin.
        /// </summary>
        public bool AutoMargin
        {
            get
            {
                bool autoMargin = false;
                // Like every getter here, it reads from the owned worker, passes the result code
                // to the error handler and returns the out value.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetAutoMargin(_printPro._worker, out autoMargin));
                return autoMargin;
            }

            set
            {
                // No print-job check, unlike Collate.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetAutoMargin(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Collate.
        /// </summary>
        public bool Collate
        {
            get
            {
                bool collate = false;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetCollate(_printPro._worker, out collate));
                return collate;
            }

            set
            {
                // During a print job this is reported before the write is attempted.
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetCollate(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets Printer.ColorMode.
        /// </summary>
        public PrintColorMode ColorMode
        {
            get
            {
                PrintColorMode colorMode = PrintColorMode.Monochrome;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetColorMode(_printPro._worker, out colorMode));
                return colorMode;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetColorMode(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Copies.
        /// </summary>
        public int Copies
        {
            get
            {
                int copies = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetCopies(_printPro._worker, out copies));
                return copies;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetCopies(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets the user dithering level Printer.DitherType.
        /// </summary>
        public int UserDither
        {
            get
            {
                int ditherType = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDitherType(_printPro._worker, out ditherType));
                return ditherType;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // The write is made only when the current Dither is not NotApp; otherwise
                // PRINTER_DITHERING_STATIC is reported.
                if (Dither != PrintDitherType.NotApp)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetDitherType(_printPro._worker, value));
                }
                else
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_DITHERING_STATIC);
                }

                // The value is read back, and any difference is reported as OPTION_NOT_SUPPORTED.
                // For example, writing 300 and reading back 2 gives that error.
                if (UserDither == value)
                {
                    return;
                }

                _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Dither.
        /// </summary>
        public PrintDitherType Dither
        {
            get
            {
                int ditherType = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDitherType(_printPro._worker, out ditherType));
                // Driver values outside the enum are returned as UserDefined; UserDither gives the
                // raw number.
                if (!Enum.IsDefined(typeof(PrintDitherType), ditherType))
                {
                    return PrintDitherType.UserDefined;
                }
                return (PrintDitherType)ditherType;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // A printer whose dither is NotApp reports OPTION_NOT_SUPPORTED before any write.
                if (Dither == PrintDitherType.NotApp)
                {
                    _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
                }

                // Both branches below overwrite this initial value.
                int ditherType = 1;

                // UserDefined cannot be written as itself. Instead the current raw value is read
                // and written back, leaving the user-defined setting in place; UserDither picks a
                // specific number.
                if (value == PrintDitherType.UserDefined)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDitherType(_printPro._worker, out ditherType));
                }
                else
                {
                    ditherType = (int)value;
                }
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetDitherType(_printPro._worker, ditherType));
            }
        }

        /// <summary>
        /// Gets the driver name of the printer.
        /// </summary>
        public string DriverName
        {
            get
            {
                string driverName = string.Empty;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPrinterDriverName(_printPro._worker, out driverName));
                return driverName;
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Duplex.
        /// </summary>
        public PrintDuplex Duplex
        {
            get
            {
                PrintDuplex redDuplex = PrintDuplex.Simplex;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDuplex(_printPro._worker, out redDuplex));
                return redDuplex;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // Capability is checked first; the write is then verified by reading the value
                // back.
                if (!DuplexAvailable)
                {
                    _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetDuplex(_printPro._worker, value));
                PrintDuplex prevValue = PrintDuplex.Simplex;
                // prevValue holds the value read after the write, despite its name.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDuplex(_printPro._worker, out prevValue));

                if (value == prevValue)
                {
                    return;
                }

                // Reached when the worker did not keep the requested duplex mode.
                _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Gets if duplexing is available on the printer.
        /// </summary>
        public bool DuplexAvailable
        {
            get
            {
                bool cap = false;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetDuplexCap(_printPro._worker, out cap));
                return cap;
            }
        }

        /// <summary>
        /// Gets Printer.MaxCopies on the printer.
        /// </summary>
        public int MaxCopies
        {
            get
            {
                int numCopies = 0;
                // Maximum copy count as the worker reports it; the Copies setter does not check
                // against it.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetNumCopies(_printPro._worker, out numCopies));
                return numCopies;
            }
        }

        /// <summary>
        /// Gets the Maximum DPI for the device.
        /// </summary>
        public int MaxDpi
        {
            get
            {
                int maxDpi = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetMaxDpi(_printPro._worker, out maxDpi));
                return maxDpi;
            }
        }

        /// <summary>
        /// Gets the supported DPI resolutions for the device.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<System.Drawing.Printing.PrinterResolution> SupportedDpis
        {
            get
            {
                int dpiX = 0;
                int dpiY = 0;
                int numDpis = 0;
                // The count is read first, then each index from 0 to numDpis - 1 is fetched. A
                // count of 0 gives an empty collection, and a negative count makes the List
                // constructor throw ArgumentOutOfRangeException.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetNumSupportedDpis(_printPro._worker, out numDpis));

                System.Collections.Generic.List<System.Drawing.Printing.PrinterResolution> list =
                    new System.Collections.Generic.List<System.Drawing.Printing.PrinterResolution>(numDpis);

                for (int index = 0; index < numDpis; index++)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetSupportedDpis(_printPro._worker, index, out dpiX, out dpiY));

                    System.Drawing.Printing.PrinterResolution resolution = new System.Drawing.Printing.PrinterResolution();
                    // Custom kind, because X and Y come straight from the worker rather than from
                    // a named resolution.
                    resolution.Kind = System.Drawing.Printing.PrinterResolutionKind.Custom;
                    resolution.X = dpiX;
                    resolution.Y = dpiY;
                    list.Add(resolution);
                }

                // A new read-only collection is built on every access, so it reflects the worker
                // at that moment.
                return new System.Collections.ObjectModel.ReadOnlyCollection<System.Drawing.Printing.PrinterResolution>(list);
            }
        }

        /// <summary>
        /// Gets or Sets the user media type of the printer. Printer.MediaType.
        /// </summary>
        public int UserMediaType
        {
            get
            {
                int mediaType = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetMediaType(_printPro._worker, out mediaType));
                return mediaType;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // Writes the raw integer without a read-back check, unlike the MediaType setter.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetMediaType(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets the Printer.MediaType.
        /// </summary>
        public MediaType MediaType
        {
            get
            {
                int mediaType = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetMediaType(_printPro._worker, out mediaType));
                if (!Enum.IsDefined(typeof(MediaType), mediaType))
                {
                    return MediaType.UserDefined;
                }
                return (MediaType)mediaType;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // Both branches below overwrite this initial value.
                int mediaType = 1;

                // Like Dither, UserDefined rewrites the current raw value.
                if (value == MediaType.UserDefined)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetMediaType(_printPro._worker, out mediaType));
                }
                else
                {
                    mediaType = (int)value;
                }
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetMediaType(_printPro._worker, mediaType));

                int prevValue = 0;
                // A read-back that differs from what was written is reported as
                // OPTION_NOT_SUPPORTED.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetMediaType(_printPro._worker, out prevValue));

                if (prevValue == mediaType)
                {
                    return;
                }

                _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Gets the name of the printer.
        /// </summary>
        public string Name
        {
            get
            {
                string name = string.Empty;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPrinterName(_printPro._worker, out name));
                return name;
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Orientation.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                Orientation orientation = Orientation.Portrait;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetOrientation(_printPro._worker, out orientation));
                return orientation;
            }

            set
            {
                // No print-job check is made before changing orientation.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetOrientation(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets the paper size for the current printer.
        /// </summary>
        public Paper Paper
        {
            get
            {
                int paperSize = 0;
                int paperNum = 0;
                int numPapers = 0;

                // With no papers listed, PRINTER_PAPER_UNAVAILABLE is reported and paperSize stays
                // 0 for the lookup below.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetNumPapers(_printPro._worker, out numPapers));

                if (numPapers > 0)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPaperSize(_printPro._worker, out paperSize));
                }
                else
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_PAPER_UNAVAILABLE);
                }

                // The size id is mapped to a paper index. This result is inspected before it
                // reaches the error handler.
                int result = WorkerImports.PP_PaperNum(_printPro._worker, paperSize, out paperNum);

                // A size the worker cannot map comes back as a UserPaper built from the raw size
                // id instead of an error.
                if (result == PRINTER_PAPER_UNAVAILABLE)
                {
                    return new UserPaper(_printPro._worker, paperSize);
                }

                _ErrorHandler.HandleError(_printPro._worker, result);

                // Known sizes are returned as a Paper built from the mapped index, not the raw id.
                return new Paper(_printPro._worker, paperNum);
            }

            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // The Paper object applies itself to the workspace; the setter only checks for
                // null and for a print job.
                value.SetPaperSize(_printPro);
            }
        }


        /// <summary>
        /// Gets or Sets Printer.UserPaper.
        /// </summary>
        public int UserPaper
        {
            get
            {
                int userPaper = 0;
                // Returns the raw size id, where Paper returns an object.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPaperSize(_printPro._worker, out userPaper));
                return userPaper;
            }

            set
            {
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // Verified write with rollback. For example, with a previous size of 9, setting 5
                // and reading back 9 restores 9 and reports PRINTER_PAPER_UNAVAILABLE.
                int prevUserPaper = 0;
                int newUserPaper = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPaperSize(_printPro._worker, out prevUserPaper));
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPaperSize(_printPro._worker, value));
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPaperSize(_printPro._worker, out newUserPaper));

                if (newUserPaper == value)
                {
                    return;
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPaperSize(_printPro._worker, prevUserPaper));
                _ErrorHandler.HandleError(_printPro._worker, PRINTER_PAPER_UNAVAILABLE);
            }
        }

        /// <summary>
        /// Gets a PaperCollection for the current printer.
        /// </summary>
        public PaperCollection Papers
        {
            get
            {
                // A new collection is built from the worker on every access.
                return new PaperCollection(_printPro._worker);
            }
        }

        /// <summary>
        /// Gets the paper width for the current printer, in the current print units.
        /// </summary>
        public float PaperWidth
        {
            get
            {
                float paperWidth = 0.0f;
                // The worker reports twips, which FromTwipsX converts; 12240 twips read in inches
                // gives 8.5.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPWidth(_printPro._worker, out paperWidth));
                return FromTwipsX(paperWidth);
            }
        }

        /// <summary>
        /// Gets the paper height for the current printer, in the current print units.
        /// </summary>
        public float PaperHeight
        {
            get
            {
                float paperHeight = 0.0f;
                // Converted with FromTwipsY; 15840 twips read in inches gives 11.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPHeight(_printPro._worker, out paperHeight));
                return FromTwipsY(paperHeight);
            }
        }

        /// <summary>
        /// Gets or Sets the PaperBin value.
        /// </summary>
        public PaperBin PaperBin
        {
            get
            {
                int paperBin = 0;
                int binNum = 0;
                int numBins = 0;

                // With no bins, binNum stays 0 and a PaperBin for index 0 is returned.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetNumBins(_printPro._worker, out numBins));

                if (numBins > 0)
                {
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPaperBin(_printPro._worker, out paperBin));
                    // The raw bin id is mapped to its index, which is what PaperBin is built from.
                    _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_BinNum(_printPro._worker, paperBin, out binNum));
                }

                return new PaperBin(_printPro._worker, binNum);
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                int paperBin = 0;
                // The reverse mapping: value.Id is turned into a raw bin id before writing. No
                // print-job check is made.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_BinID(_printPro._worker, value.Id, out paperBin));
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPaperBin(_printPro._worker, paperBin));
            }
        }

        /// <summary>
        /// Gets a PaperBinCollection for the current printer.
        /// </summary>
        public PaperBinCollection PaperBins
        {
            get
            {
                return new PaperBinCollection(_printPro._worker);
            }
        }

        /// <summary>
        /// Gets the name of the port for the current printer.
        /// </summary>
        public string PortName
        {
            get
            {
                string name = string.Empty;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPrinterPortName(_printPro._worker, out name));
                return name;
            }
        }

        /// <summary>
        /// Gets or Sets the print quality of the printer.
        /// </summary>
        public PrintQuality PrintQuality
        {
            get
            {
                int printQuality = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPrintQuality(_printPro._worker, out printQuality));
                // Wraps the raw quality value read from the worker.
                return new PrintQuality(printQuality);
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                // InternalValue supplies the raw value the worker expects.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPrintQuality(_printPro._worker, value.InternalValue));
            }
        }

        /// <summary>
        /// Changes only the managed unit used by the conversions; nothing is sent to the worker.
        /// </summary>
        public PrintingUnit PrintUnits
        {
            get
            {
                return _printUnit;
            }

            set
            {
                _printUnit = value;
            }
        }

        /// <summary>
        /// Gets the print resolution (dots-per-inch) for the current printer.
        /// </summary>
        public System.Drawing.Size PrintResolution
        {
            get
            {
                int resX = 0;
                int resY = 0;
                // X and Y resolutions are read separately into a Size, with Width holding the X
                // value.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetResX(_printPro._worker, out resX));
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetResY(_printPro._worker, out resY));
                return new System.Drawing.Size(resX, resY);
            }
        }

        /// <summary>
        /// Gets the height value for the current printer.
        /// </summary>
        public float PrintHeight
        {
            get
            {
                float scaleHeight = 0.0f;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetScaleHeight(_printPro._worker, out scaleHeight));
                // Printable height from the worker, converted from twips with FromTwipsY.
                return FromTwipsY(scaleHeight);
            }
        }

        /// <summary>
        /// Gets the width value for the current printer.
        /// </summary>
        public float PrintWidth
        {
            get
            {
                float scaleWidth = 0.0f;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetScaleWidth(_printPro._worker, out scaleWidth));
                // Printable width, converted with FromTwipsX.
                return FromTwipsX(scaleWidth);
            }
        }

        /// <summary>
        /// Gets the range selection state for the current printer.
        /// </summary>
        public PrintRangeSelection RangeSelection
        {
            get
            {
                PrintRangeSelection selection = PrintRangeSelection.NoSelection;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPdRange(_printPro._worker, out selection));
                return selection;
            }
        }

        /// <summary>
        /// Internal way to change the range selection, which has no public setter; no print-job
        /// check is made.
        /// </summary>
        internal void SetRangeSelection(PrintRangeSelection selection)
        {
            _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPdRange(_printPro._worker, selection));
        }

        /// <summary>
        /// Gets or Sets Printer.RangeFrom - the first page to be printed.
        /// </summary>
        public int RangeFrom
        {
            get
            {
                int fromPage = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPdFromPage(_printPro._worker, out fromPage));
                return fromPage;
            }

            set
            {
                // Written directly, with no check against the page limits or the print-job flag.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPdFromPage(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets Printer.RangeTo - the last page to be printed.
        /// </summary>
        public int RangeTo
        {
            get
            {
                int toPage = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetPdToPage(_printPro._worker, out toPage));
                return toPage;
            }

            set
            {
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetPdToPage(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Gets or Sets Printer.RequestedDpi.
        /// </summary>
        public int RequestedDpi
        {
            get
            {
                int reqDpi = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetRequestedDpi(_printPro._worker, out reqDpi));
                return reqDpi;
            }

            set
            {
                // No print-job check and no read-back verification.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetRequestedDpi(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Shows the device driver's setup dialog.
        /// </summary>
        public void SetupDialog()
        {
            // USER_CANCELED returns quietly; any other code goes to the error handler.
            int retVal = WorkerImports.PP_SetupDialog(_printPro._worker);
            if (retVal == USER_CANCELED)
            {
                return;
            }
            _ErrorHandler.HandleError(_printPro._worker, retVal);
        }

        /// <summary>
        /// Gets or Sets Printer.TrueType.
        /// </summary>
        public TrueTypeOption TrueType
        {
            get
            {
                TrueTypeOption tto = TrueTypeOption.PrintAsGraphics;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetTTOptions(_printPro._worker, out tto));
                return tto;
            }

            set
            {
                // Written and then read back; a mismatch is reported as OPTION_NOT_SUPPORTED.
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetTTOptions(_printPro._worker, value));
                TrueTypeOption prevValue = TrueTypeOption.PrintAsGraphics;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetTTOptions(_printPro._worker, out prevValue));

                if (value == prevValue)
                {
                    return;
                }

                _ErrorHandler.HandleError(_printPro._worker, OPTION_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Gets the number of Twips (1 twip = 1/20th of a printer's point, 
        /// or 1/1440th of an inch) per pixel on the X axis.
        /// </summary>
        public float TwipsPerPixelX
        {
            get
            {
                float twipsPerPixelX = 0.0f;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetTwipsPerPixelX(_printPro._worker, out twipsPerPixelX));
                // Returned as is, without PrintUnits conversion; the pixel unit conversions use a
                // fixed 15 twips per pixel rather than this value.
                return twipsPerPixelX;
            }
        }

        /// <summary>
        /// Gets the number of Twips (1 twip = 1/20th of a printer's point, 
        /// or 1/1440th of an inch) per pixel on the Y axis.
        /// </summary>
        public float TwipsPerPixelY
        {
            get
            {
                float twipsPerPixelY = 0.0f;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetTwipsPerPixelY(_printPro._worker, out twipsPerPixelY));
                return twipsPerPixelY;
            }
        }

        /// <summary>
        /// Gets or Sets Printer.Zoom - The zoom level on this printer.
        /// </summary>
        public int Zoom
        {
            get
            {
                int ppZoom = 0;
                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_GetZoom(_printPro._worker, out ppZoom));
                return ppZoom;
            }

            set
            {
                // Zoom changes are refused with PRINTER_IN_PRINT_JOB while a job is running.
                if (_inPrintJob)
                {
                    _ErrorHandler.HandleError(_printPro._worker, PRINTER_IN_PRINT_JOB);
                }

                _ErrorHandler.HandleError(_printPro._worker, WorkerImports.PP_SetZoom(_printPro._worker, value));
            }
        }

        /// <summary>
        /// Function Dispose.
        /// </summary>
        /// <param name="disposing">Dispose.</param>
        protected void Dispose(bool disposing)
        {
            // Second and later calls return at once.
            if (_disposed == true)
            {
                return;
            }

            // Only an owned workspace is released. The field is then cleared, so properties that
            // reach _printPro._worker must not be used after disposal.
            if (_ownPrintPro == true)
            {
                if (_printPro != null)
                {
                    _printPro.Dispose();
                    _printPro = null;
                }
            }

            // Set even when nothing was owned, so later calls skip the work.
            _disposed = true;
        }

        /// <summary>
        /// Function Dispose.
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize keeps the finalizer from running Dispose(false) after an explicit
            // Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Finalizer.
        /// </summary>
        ~Printer()
        {
            // Runs only when Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }
    }
}
