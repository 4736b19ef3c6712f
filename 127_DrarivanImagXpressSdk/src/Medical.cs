/*
 * Keeps the medical display values of a view: window width and center, rescale slope and
 * intercept, and photometric interpretation, plus a modality and a values-of-interest lookup
 * table. While a nonzero view pointer is held, each setter sends its value to the native worker at
 * once, and each getter reads the current value back into the cached record. Without a pointer,
 * only the cache changes. Flush sends all cached values in a fixed order and then hands the
 * pointer to both lookup tables. After each native call, CheckError reads the view's error code
 * and passes any nonzero code to ErrorHandler.
 */
using System;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Medical display settings for a view.
	/// </summary>
	public class Medical
	{
		internal MedicalData _data;
		internal LookupTable _modalityLookupTable;
		internal LookupTable _valuesOfInterestLookupTable;
		/// <summary>
		/// Zero means detached: no native calls are made, and the values live only in _data.
		/// </summary>
		private IntPtr _viewPointer = IntPtr.Zero;

		/// <summary>
		/// Constructor for Medical. Initializes the member variables
		/// </summary>
		public Medical()
		{
			InitializeData();
		}

		internal Medical(IntPtr viewPointer)
		{
			_viewPointer = viewPointer;
			// The pointer is stored before InitializeData so that both lookup tables are created
			// attached to the same view.
			InitializeData();
		}

		private void InitializeData()
		{
			_data.photometricInterpretation = MedicalPhotometricInterpretation.Monochrome1;
			_data.rescaleIntercept = 0.0;
			_data.rescaleSlope = 1.0;
			_data.windowCenter = 0.0;
			_data.windowWidth = 1.0;
			// The tables take the current pointer, which is zero after the public constructor, so
			// they stay detached until a Flush passes them a view.
			_modalityLookupTable = new LookupTable(_viewPointer, LookupTableType.ModalityType);
			_valuesOfInterestLookupTable = new LookupTable(_viewPointer, LookupTableType.ValuesOfInterestType);
		}

		internal bool IsAttached
		{
			get
			{
				if(_viewPointer == IntPtr.Zero)
				{
					return false;
				}
				return true;
			}
		}

		internal MedicalData Data
		{
			get
			{
				return _data;
			}
		}

		internal void Flush(IntPtr view)
		{
			if(_viewPointer != view)
			{
				_viewPointer = view;
			}

			// Passing zero detaches this object, and Flush then sends nothing, so the lookup
			// tables keep their old pointer.
			Flush();
		}

		internal void Flush()
		{
			if(!IsAttached)
				return;

			// Each value is followed by its own CheckError call, so a failure is reported for the
			// call that caused it.
			WorkerImports.PS_SetMEDWindowWidth(_viewPointer, _data.windowWidth);
			CheckError();

			WorkerImports.PS_SetMEDWindowCenter(_viewPointer, _data.windowCenter);
			CheckError();

			WorkerImports.PS_SetMEDRescaleSlope(_viewPointer, _data.rescaleSlope);
			CheckError();

			WorkerImports.PS_SetMEDRescaleIntercept(_viewPointer, _data.rescaleIntercept);
			CheckError();

			WorkerImports.PS_SetMEDPhotometricInterpretation(_viewPointer, (short)_data.photometricInterpretation);
			CheckError();

			// Each table adopts this pointer. A table whose byte array is null stores the pointer
			// but sends nothing.
			_modalityLookupTable.Flush(_viewPointer);
			_valuesOfInterestLookupTable.Flush(_viewPointer);
		}

		private void CheckError()
		{
			if(IsAttached)
			{
				int nativeVBError = WorkerImports.PS_GetIXError(_viewPointer, false);
				if(nativeVBError != 0)
				{
					// Negative codes are made positive before the cast, so -5 and 5 map to the
					// same Result.
					if(nativeVBError < 0)
						nativeVBError = -nativeVBError;

					ErrorHandler.HandleError(_viewPointer, (Result)nativeVBError);
				}
			}
			else
			{
				ErrorHandler.HandleError(typeof(ImagXpress), Result.ErrorInternalFailure);
			}

			// Keeps this object reachable until the native calls that used its pointer have
			// returned.
			GC.KeepAlive(this);
		}

        public LookupTable ModalityLookupTable
		{
			get
			{
				return _modalityLookupTable;
			}
			set
			{
				_modalityLookupTable = value;
				// The new table takes over this view's pointer and the modality role and pushes
				// its contents at once. Assigning null fails at this call.
				_modalityLookupTable.Flush(_viewPointer, LookupTableType.ModalityType);
			}
		}

        public MedicalPhotometricInterpretation PhotometricInterpretation
		{
			get
			{
				if(IsAttached)
				{
					// When attached, the getter overwrites the cached value with the native one,
					// so the cache follows the view.
					_data.photometricInterpretation = (MedicalPhotometricInterpretation)WorkerImports.PS_GetMEDPhotometricInterpretation(_viewPointer);
					CheckError();
				}
				return _data.photometricInterpretation;
			}
			set
			{
				_data.photometricInterpretation = value;
				// Same test as IsAttached: with no view, only the cached value changes.
				if(_viewPointer != IntPtr.Zero)
				{
					WorkerImports.PS_SetMEDPhotometricInterpretation(_viewPointer, (short)_data.photometricInterpretation);
					CheckError();
				}
			}
		}

        public double RescaleIntercept
		{
			get
			{
				if(IsAttached)
				{
					_data.rescaleIntercept = WorkerImports.PS_GetMEDRescaleIntercept(_viewPointer);
					CheckError();
				}

				return _data.rescaleIntercept;
			}
			set
			{
				_data.rescaleIntercept = value;
				if(IsAttached)
				{
					WorkerImports.PS_SetMEDRescaleIntercept(_viewPointer, _data.rescaleIntercept);
					CheckError();
				}
			}
		}

        public double RescaleSlope
		{
			get
			{
				if(IsAttached)
				{
					_data.rescaleSlope = WorkerImports.PS_GetMEDRescaleSlope(_viewPointer);
					CheckError();
				}
				return _data.rescaleSlope;
			}
			set
			{
				_data.rescaleSlope = value;
				if(IsAttached)
				{
					WorkerImports.PS_SetMEDRescaleSlope(_viewPointer, _data.rescaleSlope);
					CheckError();
				}
			}
		}

        public LookupTable ValuesOfInterestLookupTable
		{
			get
			{
				return _valuesOfInterestLookupTable;
			}
			set
			{
				_valuesOfInterestLookupTable = value;
				_valuesOfInterestLookupTable.Flush(_viewPointer, LookupTableType.ValuesOfInterestType);
			}
		}

        public double WindowCenter
		{
			get
			{
				if(IsAttached)
				{
					_data.windowCenter = WorkerImports.PS_GetMEDWindowCenter(_viewPointer);
					CheckError();
				}

				return _data.windowCenter;
			}
			set
			{
				_data.windowCenter = value;
				if(IsAttached)
				{
					WorkerImports.PS_SetMEDWindowCenter(_viewPointer, _data.windowCenter);
					CheckError();
				}
			}
		}

        public double WindowWidth
		{
			get
			{
				if(IsAttached)
				{
					_data.windowWidth = WorkerImports.PS_GetMEDWindowWidth(_viewPointer);
					CheckError();
				}
				return _data.windowWidth;
			}
			set
			{
				_data.windowWidth = value;
				if(IsAttached)
				{
					WorkerImports.PS_SetMEDWindowWidth(_viewPointer, _data.windowWidth);
					CheckError();
				}
			}
		}
	}
}
