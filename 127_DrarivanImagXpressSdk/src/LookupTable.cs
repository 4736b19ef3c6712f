using System;
using System.Globalization;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A lookup table applied to medical images.
	/// </summary>
	public class LookupTable
	{
		internal LookupTableData _data;
		/// <summary>
		/// Sent to the native view only when it is not null; until then Flush does nothing.
		/// </summary>
		internal byte[] _table;
		private LookupTableType _tableType;
		private IntPtr _viewPointer = IntPtr.Zero;

		/// <summary>
		/// Constructor for LookupTable. Initializes the member variables
		/// </summary>
		public LookupTable()
		{
			InitializeData();
		}

		/// <summary>
		/// Used by Medical so that the table is bound to a view and knows which native LUT it sets.
		/// </summary>
		internal LookupTable(IntPtr viewPointer, LookupTableType tableType)
		{
			_viewPointer = viewPointer;
			_tableType = tableType;
			InitializeData();
		}

		private void InitializeData()
		{
			_data.enabled = false;
			// Default depth is 8 bits; the NumberOfBits setter also allows 16.
			_data.numberOfBits = 8;
			_data.firstValueMapped = 0;
		}


		/// <summary>
		/// Returns the state of the LookupTable which can then be set in the C++ LookupTable struct
		/// </summary>
		internal LookupTableData Data
		{
			get
			{
				return _data;
			}
		}


		/// <summary>
		/// Getter or setter for the Enabled attribute
		/// </summary>
        public bool Enabled
		{
			get
			{
				return _data.enabled;
			}
			set
			{
				_data.enabled = value;
				// Every setter pushes the whole table again, so a change reaches an attached view
				// immediately.
				Flush();
			}
		}

		/// <summary>
		/// Getter or setter for the NumberOfBits attribute
		/// </summary>
        public int NumberOfBits
		{
			get
			{
				return _data.numberOfBits;
			}
			set
			{
				// value must be 8 or 16
				if((value == 8 ) || (value == 16))
				{
					_data.numberOfBits = value;
					Flush();
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "NumberOfBits: {0}, must be either 8 or 16.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for FirstValueMapped attribute
		/// </summary>
        public int FirstValueMapped
		{
			get
			{
				return _data.firstValueMapped;
			}
			set
			{
				_data.firstValueMapped = value;
				Flush();
			}
		}

		/// <summary>
		/// Getter or setter for Table attribute
		/// </summary>
        public byte[] Table
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
				Flush();
			}
		}

		/// <summary>
		/// Allows the table to be reassigned between modality and values-of-interest when Medical
		/// swaps it in.
		/// </summary>
		internal void Flush(IntPtr view, LookupTableType tableType)
		{
			if(_tableType != tableType)
			{
				_tableType = tableType;
			}
			Flush(view);
		}

		internal void Flush(IntPtr view)
		{
			if(_viewPointer != view)
			{
				_viewPointer = view;
			}
			Flush();
		}

		/// <summary>
		/// Sets the underlying state of the VB util object
		/// </summary>
		internal void Flush()
		{
			// When detached or when no table is set, the change is only kept locally and sent by a
			// later Flush.
			if(!IsAttached || (_table == null))
				return;

			// Boxed because the native calls take the data by ref as an object.
			object data = _table;
			int dataLength = _table.Length;
			if(_tableType == LookupTableType.ModalityType)
			{ // MedicalLookupTableModality
				WorkerImports.PS_SetMEDModalityLUT(_viewPointer, ref data, dataLength,
					_data.firstValueMapped, _data.numberOfBits);
				WorkerImports.PS_SetMEDModalityLUTEnabled(_viewPointer, _data.enabled);
				CheckError();
			}
			else if(_tableType == LookupTableType.ValuesOfInterestType)
			{ // MedicalLookupTableValuesOfInterest
				WorkerImports.PS_SetMEDValuesOfInterestLUT(_viewPointer, ref data, dataLength,
					_data.firstValueMapped, _data.numberOfBits);
				WorkerImports.PS_SetMEDValuesOfInterestLUTEnabled(_viewPointer, _data.enabled);
				CheckError();
			}
		}

		internal bool IsAttached
		{
			get
			{
				if(_viewPointer == IntPtr.Zero)
					return false;

				return true;
			}
		}

		private void CheckError()
		{
			if(IsAttached)
			{
				// Native codes may be negative; the magnitude is taken so that it maps onto
				// Result.
				int nativeVBError = WorkerImports.PS_GetIXError(_viewPointer, false);
				if(nativeVBError != 0)
				{
					if(nativeVBError < 0)
						nativeVBError = -nativeVBError;

					ErrorHandler.HandleError(_viewPointer, (Result)nativeVBError);
				}
			}
			else
			{
				ErrorHandler.HandleError(typeof(ImagXpress), Result.ErrorInternalFailure);
			}

			// Keeps this object alive until the native calls that use its view pointer have
			// returned.
			GC.KeepAlive(this);
		}
	}
}
