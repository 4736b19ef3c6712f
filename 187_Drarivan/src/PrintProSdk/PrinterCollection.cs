using System;
using System.Collections;

namespace Drarivan.PrintProSdk
{
    /// <summary>
    /// Provides a collection of Printers.
    /// </summary>
	public class PrinterCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Drarivan.PrintProSdk.PrinterCollection"/> class.
		/// </summary>
		/// <param name="code4">Fourth Runtime Code. Use the DEPit.exe file to get it.</param>
		/// <param name="solutionName">Name of your application, used for debugging purposes.</param>
		/// <param name="oemLicenseKey">OEM license key to be used by Printer.Print and MultipagePrinter classes.</param>
		/// <param name="debugLogFile">Debug Log file to which debug information shall be written.</param>
		/// <param name="debugErrorLevel">Specifies default of debug error level.</param>
		/// <param name="debug">Specifies default of debug parameter.</param>
		/// <param name="evaluationMode">Specifies default evaluation mode.</param>
		internal PrinterCollection(IntPtr workerId,uint code1,uint code2,uint code3,uint code4,string solutionName,string oemLicenseKey,
			string debugLogFile, DebugErrorLevel debugErrorLevel, bool debug, EvaluationMode evaluationMode)
		{
			// The worker handle is only stored here and never released by this class; every
			// Printer created below shares it.
			_worker  = workerId;
			colCode1 = code1;
			colCode2 = code2;
			colCode3 = code3;
			colCode4 = code4;
			colSolutionName=solutionName;
			colOEMKey=oemLicenseKey;
			colDebugLogFile=debugLogFile;
			colDebugErrorLevel=debugErrorLevel;
			colDebug=debug;
			colEvaluationMode=evaluationMode;
		}

		#region Internal Fields
		internal uint colCode1;
		internal uint colCode2;
		internal uint colCode3;
		internal uint colCode4;
		internal string colSolutionName=string.Empty;
		internal string colOEMKey=string.Empty;
		internal string colDebugLogFile="";
		internal DebugErrorLevel colDebugErrorLevel;
		internal bool colDebug;
		internal EvaluationMode colEvaluationMode;
        #endregion Internal Fields

        #region Private Fields
        private IntPtr _worker = IntPtr.Zero;
		private Object syncLock = new object();
        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Determines whether a printer is in the collection.
        /// </summary>
        /// <param name="printer">The printer to look for.</param>
        public bool Contains(Printer printer)
		{		
			if (printer == null)
			{
				throw new System.ArgumentNullException("printer");
			}

			// Count is a property that queries the worker, so each pass of this loop, and each
			// this[i] below, asks the worker again; the list can change while the loop runs.
			for(int i=0;i<Count;i++)
			{
				// A printer matches either by reference or by equal port name and name, so a
				// different Printer object for the same installed printer still counts as
				// contained.
				if (this[i]==printer ||
					(this[i].PortName==printer.PortName && this[i].Name==printer.Name && this[i].PortName==printer.PortName))
					return true;
			}

			return false;
		}

        /// <summary>
        /// Copies the whole collection elements into an existing array, starting at the given index within the target array. 
        /// </summary>
        /// <param name="array">The array into which to copy the elements from the collection. </param>
        /// <param name="index">The index of the array at which to start copying. </param>
        public void CopyTo(Printer[] array, int index)
		{
			int numberOfPrinters=0;
			// The count is read once from the worker, not through Count, so the copy covers all
			// printers present at this moment; the array must hold index plus that many slots or
			// an IndexOutOfRangeException is thrown part way.
			ErrorHandler.HandleError(_worker,WorkerImports.PP_GetNumPrinters(_worker, out numberOfPrinters));
			for(int i=0;i<numberOfPrinters;i++)
			{
				// The worker numbers printers from 1, so collection position i maps to worker
				// printer i+1; with index 2, the first printer lands in array[2].
				array[i+index] = new Printer(_worker,i+1,colCode1,colCode2,colCode3,colCode4,colSolutionName,
					colOEMKey,colDebugLogFile,colDebugErrorLevel,colDebug,colEvaluationMode);
			}						
		}

		#endregion Public Methods

		#region Public Properties

		#region Base Class Overrides
        /// <summary>
        /// Gets the number of elements actually contained in the collection.
        /// </summary>
        public override int Count
		{
			get
			{		
				int i=0;
				// A nonzero result is passed to the error handler before the count is used; on an
				// empty printer list this returns 0.
				ErrorHandler.HandleError(_worker,WorkerImports.PP_GetNumPrinters(_worker,out i));	
				return i;
			}
		}
		#endregion Base Class Overrides

        /// <summary>
        /// Gets the thread-safe status of the collection; false, as PrinterCollection is not thread-safe.
        /// </summary>
        public bool IsSynchronized
		{
			get{return false;}
		}

        /// <summary>
        /// Gets the object that can be used to synchronize the collection.
        /// </summary>
        public object SyncRoot
		{
			get{return syncLock;}
		}
        #endregion Public Properties

        #region Base Class Overrides
        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public override IEnumerator GetEnumerator()
		{			
			return new PrinterEnumerator(this);
		}

        #endregion Base Class Overrides

        /// <summary>
        /// Gets the Printer with the specified index.
        /// </summary>
        /// <param name="index">Index of the Printer</param>
        /// <returns>Printer object.</returns>
		/// <remarks>Note that the index starts with 0 here, not 1, as it is a collection and not the actual printer.</remarks>
		public Printer this[int index]
		{
			get
			{
				// Count is read twice on the failing path, once for the test and once for the
				// message; with 3 printers the valid range reported is 0 to 2.
				if (index < 0 || index > (Count - 1))
					throw new System.ArgumentOutOfRangeException("index", String.Format(Resources.OutOfRange, index, 0, (Count - 1)));
				else
					return new Printer(_worker,index+1,colCode1,colCode2,colCode3,colCode4,colSolutionName,
						colOEMKey,colDebugLogFile,colDebugErrorLevel,colDebug,colEvaluationMode);
			}
		}

        /// <summary>
        /// Gets the Printer with the specified title.
        /// </summary>
        /// <param name="index">Title of the Printer</param>
        /// <returns>Printer object.</returns>
        /// <remarks>This returns the selected printer if exists and null if the printer is not found (or installed).
        /// This will be the practical approach to select by explicit printer name.</remarks>
		public Printer this[string index]
		{
			get
			{
				// The worker has one selected printer, and selecting by name changes it, so the
				// current selection is saved first to restore it on failure.
				int currentPrinterId=0;
				//Store the current printer
				ErrorHandler.HandleError(_worker,WorkerImports.PP_GetPrinterNum(_worker,out currentPrinterId));
				//Select printer by name
				int errorCode=WorkerImports.PP_SelectPrinterByName(_worker,index);
				// Zero means the name was found; the returned Printer is built without a position
				// and so refers to the printer the worker now has selected.
				if (errorCode==0)
					return new Printer(_worker,colCode1,colCode2,colCode3,colCode4,colSolutionName,colOEMKey,colDebugLogFile,colDebugErrorLevel,colDebug,colEvaluationMode);
				else
				{
					//Printer not found, set back the original printer
					WorkerImports.PP_SelectPrinter(_worker,currentPrinterId);
					// The original selection is restored before the error is raised, so a failed
					// lookup leaves the worker's selection as it was.
					ErrorHandler.HandleError(_worker,errorCode);
				}
				// Reached only if the error handler returns without throwing for this error code,
				// which gives the null result for a printer that is not found.
				return null;				
			}
		}
	}
}
