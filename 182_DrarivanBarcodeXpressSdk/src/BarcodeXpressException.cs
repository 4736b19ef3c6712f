using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace Drarivan.BarcodeXpressSdk
{
	/// <summary>
	/// An exception thrown when the barcode symbol's number of columns isn't
	/// enough to hold the given data for the specified error correction level
	/// </summary>
	[Serializable]
	public sealed class ColumnCountException : BarcodeException
	{
		public ColumnCountException()
		{}

		/// <summary>
		/// The error-number constructors keep the engine code, so handlers can tell apart codes
		/// that share one exception type.
		/// </summary>
		public ColumnCountException(int errorNumber) : base(errorNumber)
		{}

		public ColumnCountException(string message) : base(message)
		{}

		public ColumnCountException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public ColumnCountException(string message, Exception innerException) : 
		base(message, innerException)
		{}

		// for deserialization only
		private ColumnCountException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the barcode symbol's number of rows and columns isn't
	/// enough to hold the given data for the specified error correction level
	/// </summary>
	[Serializable]
	public sealed class ErrorCorrectionLevelTooHighException : BarcodeException
	{
		public ErrorCorrectionLevelTooHighException()
		{}

		public ErrorCorrectionLevelTooHighException(int errorNumber) : base(errorNumber)
		{}

		public ErrorCorrectionLevelTooHighException(string message) : base(message)
		{}

		public ErrorCorrectionLevelTooHighException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public ErrorCorrectionLevelTooHighException(string message, Exception innerException) : 
		base(message, innerException)
		{}

		// for deserialization only
		private ErrorCorrectionLevelTooHighException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

    /// <summary>
    /// Maps error numbers returned by the worker to exceptions
    /// </summary>
    internal class ErrorHandler
    {
        private ErrorHandler()
        {
        }

        /// <summary>
        /// Every path through this method throws, including the default case, so code after a call
        /// never runs. Callers must only pass nonzero codes, because 0 would also throw a general
        /// BarcodeException.
        /// </summary>
        public static void HandleBarcodeError(int errorNumber)
        {
            switch (errorNumber)
            {
                case 9000:
                    // Inside this namespace the name OutOfMemoryException refers to the
                    // BarcodeException subclass declared here, not System.OutOfMemoryException.
                    // Callers catching the system type will not see it.
                    throw new OutOfMemoryException(errorNumber, "Out of Memory");

                case 9001:
                    // Codes 9001 and 9002 separate a parameter that is invalid in kind from one
                    // that lies outside its allowed range.
                    throw new InvalidParameterException(errorNumber, "Invalid Parameter");

                case 9002:
                    throw new ParameterOutOfRangeException(errorNumber, "Parameter out of range");

                case 9003:
                    throw new InvalidBitmapException(errorNumber, "Invalid bitmap");

                case 9004:
                    throw new UnableReadBitmapException(errorNumber, "Unable to read bitmap");

                case 9005:
                    throw new UnsupportBarcodeTypeException(errorNumber, "Unsupported barcode type");

                case 9006:
                    throw new InvalidIndexException(errorNumber, "Invalid index");

                case 9007:
                    // Code 9007 is raised when the value set for a barcode breaks the rules of its
                    // symbology.
                    throw new InvalidBarcodeValueException(errorNumber, "Invalid Barcode value set");

                case 9008:
                    throw new InsufficientWidthException(errorNumber, "Insufficient Barcode width");

                case 9009:
                    throw new InsufficientHeightException(errorNumber, "Insufficient Barcode height");

                case 9010:
                    // Code 9010 is specific to building UPC-E symbols.
                    throw new UnableCreateUPCEException(errorNumber, "Unable to create UPC-E Barcode");

                case 9011:
                    // Code 9011 comes from the licensing checks, including keys set through
                    // Licensing.
                    throw new InvalidLicenseException(errorNumber, "Invalid license");

                case 9012:
                    // Code 9012 is reported by the engine as a timeout and becomes
                    // TimeoutErrorException.
                    throw new TimeoutErrorException(errorNumber, "Timeout Error");

                case 9013:
                    throw new ImageNotAvailableException(errorNumber, "Image not available");

                case 9014:
                    throw new InternalErrorException(errorNumber, "Internal Error");

                case 9015:
                    // Code 9015 means the requested area lies outside the range the engine
                    // accepts.
                    throw new InvalidAreaException(errorNumber, "Area is outside required range");

                // Codes from 9100 upward cover PDF417 and two-dimensional symbol sizing. A code
                // with no case of its own, such as 9103, falls through to the general exception.
                case 9100:
                    throw new PDF417EncodingException(errorNumber, "PDF417 encoding error");

                case 9101:
                    throw new RowCountException(errorNumber, "Invalid row count for the barcode type");

                case 9102:
                    // Code 9102 maps to ColumnCountException, while 9101 maps to RowCountException
                    // for the matching row limit.
                    throw new ColumnCountException(errorNumber, "Invalid column count for the barcode type");

                case 9104:
                    throw new LargeDataSizeException(errorNumber, "Barcode data too large for the barcode symbol size");

                case 9105:
                    throw new InvalidErrorCorrectionLevelException(errorNumber, "Error correction level is invalid");

                case 9106:
                    // Code 9106 means the data would fit at a lower correction level. Code 9104
                    // means the data is too large for the symbol at any level.
                    throw new ErrorCorrectionLevelTooHighException(errorNumber, "Error correction level is too high, will not fit in barcode symbol with the data");

                // Code 9200 comes from parsing the text passed to ReadFromStream.
                case 9200:
                    throw new StreamParseErrorException(errorNumber, "An error was encounted while parsing the stream");

                default:
                    {
                        // An empty culture name gives the invariant culture, so the number is
                        // formatted the same way on every machine. For example, 9103 produces
                        // "General Barcode error  --> 9103".
                        CultureInfo culture = new CultureInfo("");
                        string errorNumberString = errorNumber.ToString(culture);
                        // The base type is thrown for unmapped codes, so catching BarcodeException
                        // covers every error this handler raises.
                        throw new BarcodeException(errorNumber, "General Barcode error  --> " + errorNumberString);
                    }
            }
        }
    }

	/// <summary>
	/// An exception thrown when the image is not available
	/// </summary>
	[Serializable]
	public sealed class ImageNotAvailableException : BarcodeException
	{
		public ImageNotAvailableException()
		{}

		public ImageNotAvailableException(int errorNumber) : base(errorNumber)
		{}

		public ImageNotAvailableException(string message) : base(message)
		{}

		public ImageNotAvailableException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public ImageNotAvailableException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private ImageNotAvailableException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the barcode symbol doesn't have enough height
	/// to be readable.
	/// </summary>
	[Serializable]
	public sealed class InsufficientHeightException : BarcodeException
	{
		public InsufficientHeightException()
		{}

		public InsufficientHeightException(int errorNumber) : base(errorNumber)
		{}

		public InsufficientHeightException(string message) : base(message)
		{}

		public InsufficientHeightException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InsufficientHeightException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InsufficientHeightException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the barcode symbol doesn't have enough width
	/// to be readable.
	/// </summary>
	[Serializable]
	public sealed class InsufficientWidthException : BarcodeException
	{
		public InsufficientWidthException()
		{}

		public InsufficientWidthException(int errorNumber) : base(errorNumber)
		{}

		public InsufficientWidthException(string message) : base(message)
		{}

		public InsufficientWidthException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InsufficientWidthException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InsufficientWidthException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for generic internal errors
	/// </summary>
	[Serializable]
	public sealed class InternalErrorException : BarcodeException
	{
		public InternalErrorException()
		{}

		public InternalErrorException(int errorNumber) : base(errorNumber)
		{}

		public InternalErrorException(string message) : base(message)
		{}

		public InternalErrorException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InternalErrorException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InternalErrorException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for invalid area
	/// </summary>
	[Serializable]
	public sealed class InvalidAreaException : BarcodeException
	{
		public InvalidAreaException()
		{}

		public InvalidAreaException(int errorNumber) : base(errorNumber)
		{}

		public InvalidAreaException(string message) : base(message)
		{}

		public InvalidAreaException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidAreaException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidAreaException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for barcode value invalid.
	/// (Example: the value does not match the restrictions of the barcode)
	/// </summary>
	[Serializable]
	public sealed class InvalidBarcodeValueException : BarcodeException
	{
		public InvalidBarcodeValueException()
		{}

		public InvalidBarcodeValueException(int errorNumber) : base(errorNumber)
		{}

		public InvalidBarcodeValueException(string message) : base(message)
		{}

		public InvalidBarcodeValueException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidBarcodeValueException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidBarcodeValueException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for an invalid bitmap
	/// </summary>
	[Serializable]
	public sealed class InvalidBitmapException : BarcodeException
	{
		public InvalidBitmapException()
		{}

		public InvalidBitmapException(int errorNumber) : base(errorNumber)
		{}

		public InvalidBitmapException(string message) : base(message)
		{}

		public InvalidBitmapException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidBitmapException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidBitmapException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the barcode symbol's error correcton level is
	/// invalid.
	/// For information about valid error correction levels, see the documentation
	/// for the particular barcode type.
	/// </summary>
	[Serializable]
	public sealed class InvalidErrorCorrectionLevelException : BarcodeException
	{
		public InvalidErrorCorrectionLevelException()
		{}

		public InvalidErrorCorrectionLevelException(int errorNumber) : base(errorNumber)
		{}

		public InvalidErrorCorrectionLevelException(string message) : base(message)
		{}

		public InvalidErrorCorrectionLevelException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidErrorCorrectionLevelException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidErrorCorrectionLevelException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for invalid index in a SetText or SetValue function
	/// </summary>
	[Serializable]
	public sealed class InvalidIndexException : BarcodeException
	{
		public InvalidIndexException()
		{}

		public InvalidIndexException(int errorNumber) : base(errorNumber)
		{}

		public InvalidIndexException(string message) : base(message)
		{}

		public InvalidIndexException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidIndexException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidIndexException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for invalid license
	/// </summary>
	[Serializable]
	public sealed class InvalidLicenseException : BarcodeException
	{
		public InvalidLicenseException()
		{}

		public InvalidLicenseException(int errorNumber) : base(errorNumber)
		{}

		public InvalidLicenseException(string message) : base(message)
		{}

		public InvalidLicenseException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidLicenseException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidLicenseException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for invalid parameter in a function call
	/// </summary>
	[Serializable]
	public sealed class InvalidParameterException : BarcodeException
	{
		public InvalidParameterException()
		{}

		public InvalidParameterException(int errorNumber) : base(errorNumber)
		{}

		public InvalidParameterException(string message) : base(message)
		{}

		public InvalidParameterException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidParameterException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private InvalidParameterException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the barcode data is too large for the barcode
	/// symbol size
	/// </summary>
	[Serializable]
	public sealed class LargeDataSizeException : BarcodeException
	{
		public LargeDataSizeException()
		{}

		public LargeDataSizeException(int errorNumber) : base(errorNumber)
		{}

		public LargeDataSizeException(string message) : base(message)
		{}

		public LargeDataSizeException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public LargeDataSizeException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private LargeDataSizeException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Licensing settings of a Barcode Xpress instance.
	/// </summary>
	public class Licensing
	{
		private IntPtr BarcodeId = System.IntPtr.Zero;

		/// <summary>
		/// This stores a copy of the handle as it was at construction. The object only works while
		/// the owning component's barcode is still alive.
		/// </summary>
		public Licensing(IntPtr instanceId)
		{
			this.BarcodeId = instanceId;
		}

		/// <summary>
		/// Gets or sets the evaluation mode for the Barcode Xpress control.
		/// </summary>
		/// <returns>EvaluationMode</returns>
		public EvaluationMode EvaluationMode 
		{
			get 
			{ 
				// If the engine returns a mode outside 0 to 2, the getter falls back to
				// TrialDialog instead of throwing.
				EvaluationMode ptLicenseType = EvaluationMode.TrialDialog;

				int nMode = 0;
				// A nonzero return throws before the switch, so nMode is only interpreted after a
				// successful call.
				int ret = WorkerImports.WorkerGetEvalMode(this.BarcodeId, out nMode);
				if (ret != 0)
				{
					ErrorHandler.HandleBarcodeError(ret);
				}
				switch (nMode)
				{
					case 0: ptLicenseType = EvaluationMode.TrialDialog; break;
					case 1: ptLicenseType = EvaluationMode.Timeout; break;
					case 2: ptLicenseType = EvaluationMode.Watermark; break;
				};
				return ptLicenseType;
			}
			set
			{
				// The return code of this call is not checked, so a failure to set the mode raises
				// nothing.
				WorkerImports.WorkerSetEvalMode(this.BarcodeId, value);
			}
		}

		/// <summary>
		/// For Barcode developers, sets the 4-DWORD OEM License key.
		/// </summary>
		/// <example>
		/// <code>
		///    // assign license key in program
		///    BarcodeXpress bx1 = new BarcodeXpress();
		///    bx1.Licensing.SetOEMLicenseKey("OEMLICENSEKEY");
		/// </code>
		/// </example>
		/// <param name="OEMLicenseKey">The four 32bit keys, seperated by semicolon</param>
		public void SetOEMLicenseKey(string OEMLicenseKey)
		{
			// The key is passed to the engine as a single string, with the four 32-bit values
			// separated by semicolons.
			int ret = WorkerImports.WorkerSetOEMLicenseKey (this.BarcodeId, OEMLicenseKey);
			if (ret != 0)
			{
				ErrorHandler.HandleBarcodeError(ret);
			}
		}

		/// <summary>
		/// For Barcode developers only, registers a solution as part of the OEM runtime package.
		/// </summary>
		/// <example>
		/// <code>
		///    // assign license information in the program
		///	   BarcodeXpress1.Licensing.SetSolutionName("My_Solution_Name");
		///	   BarcodeXpress1.Licensing.SetSolutionKey(pw1, pw2, pw3, pw4);
		/// </code>
		/// </example>
		/// <param name="solutionName">The name of the solution to set key of (string)</param>
		public void SetSolutionName(string solutionName)
		{
			int ret = WorkerImports.WorkerSetSolutionName (this.BarcodeId, solutionName);
			if (ret != 0)
			{
				ErrorHandler.HandleBarcodeError(ret);
			}
		}

		/// <summary>
		/// For Barcode developers only, registers a solution as part of the OEM runtime package.
		/// </summary>
		/// <example>
		/// <code>
		///    // assign license information in the program
		///	   BarcodeXpress1.Licensing.SetSolutionName("My_Solution_Name");
		///	   BarcodeXpress1.Licensing.SetSolutionKey(pw1, pw2, pw3, pw4);
		/// </code>
		/// </example>
		/// <param name="pw1">The 1st 32bit password value of the solution (int)</param>
		/// <param name="pw2">The 2nd 32bit password value of the solution (int)</param>
		/// <param name="pw3">The 3rd 32bit password value of the solution (int)</param>
		/// <param name="pw4">The 4th 32bit password value of the solution (int)</param>
		public void SetSolutionKey(long pw1, long pw2, long pw3, long pw4)
		{
			// Each long is cast to uint, which keeps only its low 32 bits in an unchecked context.
			// For example, -1 becomes 4294967295 and 4294967296 becomes 0.
			int ret = WorkerImports.WorkerSetSolutionKey (this.BarcodeId, (uint) pw1, (uint) pw2, (uint) pw3, (uint) pw4);
			if (ret != 0)
			{
				ErrorHandler.HandleBarcodeError(ret);
			}
		}
	}

	/// <summary>
	/// Class that represents a mode transition in a POSTNET or similar barcode
	/// creation/reading.
	/// </summary>
	public class ModeTransition
	{
		/// <summary>
		/// Index into the barcodetext where this transition occurs
		/// </summary>
		public int Index;

		/// <summary>
		/// Type of transition to a new mode
		/// </summary>
		public ModeTransitionType  ModeType;
	}

	/// <summary>
	/// Exception for out of memory errors
	/// </summary>
	[Serializable]
	public sealed class OutOfMemoryException : BarcodeException
	{
		public OutOfMemoryException()
		{}

		public OutOfMemoryException(int errorNumber) : base(errorNumber)
		{}

		public OutOfMemoryException(string message) : base(message)
		{}

		public OutOfMemoryException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public OutOfMemoryException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private OutOfMemoryException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception for parameter out of range
	/// </summary>
	[Serializable]
	public sealed class ParameterOutOfRangeException : BarcodeException
	{
		public ParameterOutOfRangeException()
		{}

		public ParameterOutOfRangeException(int errorNumber) : base(errorNumber)
		{}

		public ParameterOutOfRangeException(string message) : base(message)
		{}

		public ParameterOutOfRangeException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public ParameterOutOfRangeException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private ParameterOutOfRangeException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// An exception thrown when the PDF417 code cannot be encoded with the options
	/// give
	/// </summary>
	[Serializable]
	public sealed class PDF417EncodingException : BarcodeException
	{
		public PDF417EncodingException()
		{}

		public PDF417EncodingException(int errorNumber) : base(errorNumber)
		{}

		public PDF417EncodingException(string message) : base(message)
		{}

		public PDF417EncodingException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public PDF417EncodingException(string message, Exception innerException) : 
			base(message, innerException)
		{}

		// for deserialization only
		private PDF417EncodingException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
