/*
 * Turns a nonzero status code from the worker library into a thrown exception, so callers such as
 * DataSourceCollection and Licensing call HandleError only after a nonzero return and treat the
 * call as one that never returns. Every case, including the default, ends in a throw. Codes 7000
 * to 7040 and 7101 to 7111 each map to an exception type and a fixed message, and several codes
 * share one type. Code 7000 is the only case that queries the worker for more detail before it
 * throws.
 */
using System;

using System.Runtime.InteropServices;

using System.Drawing;

using System.Globalization;



namespace Drarivan.TwainProSdk {
	/// <summary>
	/// Turns error codes into the matching exceptions.
	/// </summary>
	internal class ErrorHandler 
    {
        
            /// <summary>
            /// The private constructor stops instances from being created, because HandleError is
            /// static and the class keeps no state.
            /// </summary>
            private ErrorHandler() {}

		/// <summary>
		/// Throws the exception that describes the error that has occured.
		/// </summary>
		/// <param name="twainDeviceId">TwainDevice Id value.</param>
		/// <param name="errorNumber">Error code of the problem.</param>
		public static void HandleError(IntPtr twainDeviceId, int errorNumber) 
		{
			switch(errorNumber)
			{
				// A TWAIN-level failure: the exception is built first and then filled with the
				// condition code and description that the worker holds for this device handle, so
				// the handle passed in must be the one whose call failed.
				case 7000:
					int retVal = 0;
					TwainException twainProException = new TwainException(errorNumber, "TWAIN error, check the ConditionCode and ConditionDescription.");
					
					
					WorkerImports.WorkerGetTwainConditionCode(twainDeviceId, out retVal);
					
					IntPtr temp;
					WorkerImports.WorkerGetTwainConditionDescription(twainDeviceId, out temp);
					// The worker hands back a pointer to an ANSI string, which is copied into a
					// managed string here before it is attached to the exception.
					string conditionDescription = Marshal.PtrToStringAnsi(temp);

					twainProException.SetConditionCode(retVal);
					twainProException.SetConditionDescription(conditionDescription);
					throw twainProException;
				
				// Codes 7001 and 7101 to 7104 all raise TwainDllLoadException, and only the
				// message and error number tell which Data Source Manager version or bitness
				// failed to load.
				case 7001:
					throw new TwainDllLoadException(errorNumber, "Can't find or load TWAIN DSM (TWAINDSM.dll, Version 2).  The 32-bit version should be installed in the SYSTEM32 directory on native 32-bit Windows systems. On native 64-bit Windows systems, the 32-bit version should be installed in the SYSWOW64 directory. The latest version can be found at www.twain.org.");
					
				case 7002:
					throw new FileOpenException(errorNumber, "Can't open file.");

				case 7003:
					throw new OutOfMemoryException(errorNumber, "Out of memory.");

				case 7004:
					throw new OperationCancelledException(errorNumber, "User cancelled operation.");
				
				case 7005:
					throw new FileCreateException(errorNumber, "Can't create file.");

				case 7006:
					throw new FileWriteException(errorNumber, "Error writing file.");
				
				case 7007:
					throw new UnsupportedFileFormatException(errorNumber, "File format not supported.");

				case 7008:
					throw new StringIsTooLongException(errorNumber, "The length of the string is invalid.");
				
				case 7009:
					throw new ValueOutOfRangeException(errorNumber, "The value is out of range.");
				
				case 7010:
					throw new ImageNotAvailableException(errorNumber, "No Image available.");

				case 7011:
					throw new PegasusFilesNotInstalledException(errorNumber, "Pegasus dll files not installed.");
				
				case 7012:
					throw new InternetFilesNotInstalledException(errorNumber, "Internet files not installed.");
				
				case 7013:
					throw new FtpTransferException(errorNumber, "FTP transfer error.");
				
				case 7014:
					throw new SequenceException(errorNumber, "Illegal operation for current Source manager or Source state.");
				
				case 7015:
					throw new IndexOutOfRangeException(errorNumber, "Index out of range.");

				case 7016:
					throw new InvalidPropertyException(errorNumber, "Invalid property for current capability.");
				
				case 7017:
					throw new ClipboardException(errorNumber, "Error copying data to clipboard.");
				
				case 7018:
					throw new InternalErrorException(errorNumber, "Internal error.");
				
				case 7019:
					throw new InvalidBitDepthException(errorNumber, "Invalid image resolution for selected file format.");
				
				case 7020:
					throw new PropertyOrMethodNotAvailableException(errorNumber, "Property or Method is not available at this time.");
				
				case 7021:
					throw new CompressedImageNotAvailableException(errorNumber, "No Source-Compressed Image available.");
				
				case 7022:
					throw new DataSourceInvalidOperationException(errorNumber, "Data Source performed an illegal operation. The application should be closed immediately.");
				
				case 7023:
					throw new InvalidLicenseException(errorNumber, "Invalid license.");
				
				case 7024:
					throw new TiffTagNotFoundException(errorNumber, "TIFF tag not found.");
				
				case 7025:
					throw new TiffTagItemNotFoundException(errorNumber, "TIFF tag item not found.");
				
				case 7026:
					throw new FileReadException(errorNumber, "Error reading file.");
				
				// Codes 7027 to 7033, 7035, 7036 and 7039 all raise LoadSettingsException, so a
				// handler has to read the error number or message to tell these settings-file
				// failures apart.
				case 7027:
					throw new LoadSettingsException(errorNumber, "An error occurred while initializing the settings file reader system.");
				
				case 7028:
					throw new LoadSettingsException(errorNumber, "An error occurred while terminating the settings file reader system.");
				
				case 7029:
					throw new LoadSettingsException(errorNumber, "An error occurred when opening the settings file.");
				
				case 7030:
					throw new LoadSettingsException(errorNumber, "The TwainDevice Name attribute was not found in the settings file.");
				
				case 7031:
					throw new LoadSettingsException(errorNumber, "Settings for the current scanner were not found in the settings file.");

				case 7032:
					throw new LoadSettingsException(errorNumber, "The Capability Enum attribute was not found in the settings file.");

				case 7033:
					throw new LoadSettingsException(errorNumber, "Invalid filename.");

				// Code 7034 uses the framework's FileNotFoundException, which carries only the
				// message, so the error number is not kept on this exception.
				case 7034:
					throw new System.IO.FileNotFoundException("The specified file was not found for the current LoadSettings operation.");

				case 7035:
					throw new LoadSettingsException(errorNumber, "The specified path of the filename was not found.");

				case 7036:
					throw new LoadSettingsException(errorNumber, "The file is in use by another process, and cannot be opened.");

				case 7037:
					// The second argument of this IOException constructor is the HResult, so code
					// 7037, and 7038 below, can be read back from the exception's HResult.
					throw new System.IO.IOException("The file close operation could not be completed.", errorNumber);

				case 7038:
					throw new System.IO.IOException("The file reset operation could not be completed.", errorNumber);

				case 7039:
					throw new LoadSettingsException(errorNumber, "The Capability Type attribute was not found in the settings file.");

				case 7040:
					throw new CapabilityNotSupportedException(errorNumber, "The Capability is not supported.");
				
				case 7101:
					throw new TwainDllLoadException(errorNumber, "Can't find or load TWAIN DSM (twain_32.dll, Version 1) in the Windows directory.  The latest version can be found at www.twain.org.");
				
				case 7102:
					throw new TwainDllLoadException(errorNumber, "Can't find or load any version of the Twain Data Source Manager.  The latest version can be found at www.twain.org.");

				case 7103:
					throw new TwainDllLoadException(errorNumber, "On native 64-bit systems, Version 1 of the DSM (twain_32.dll) can't be used, you must use at least Version 2 (TWAINDSM.dll).");

				case 7104:
					throw new TwainDllLoadException(errorNumber, "Can't find or load TWAIN DSM (TWAINDSM.dll, Version 2).  The 64-bit version of TwainDSM.dll should be installed in the SYSTEM32 directory. The latest version can be found at www.twain.org.");

				case 7105:
					// Code 7105 raises a plain ArgumentException, which also carries no TwainPro
					// error number.
					throw new System.ArgumentException("DataSourceManagerVersion can't be set to None, please choose a valid version to use.");

				case 7106:
					throw new SourceCompressedImageOnlyException(errorNumber, "The image was compressed directly in hardware by the source and not by TwainPro, please use SaveSoureCompressedImageToFile() or SaveSourceCompressedImageToStream() to save the scanned image.");

				case 7107:
					throw new TwainProCompressedImageOnlyException(errorNumber, "Hardware compression isn't available so only TwainPro can compress the image, please use SaveToFile() or SaveToStream() to save the scanned image.");

				case 7108:
					// Codes 7108 to 7111 reuse ValueOutOfRangeException, as code 7009 does, with
					// messages that name the JPEG or PNG setting that was rejected.
					throw new ValueOutOfRangeException(errorNumber, "The JPEG Luminance value is out of range.  It should be within the range of 0 to 255.");

				case 7109:
					throw new ValueOutOfRangeException(errorNumber, "The JPEG Chrominance value is out of range.  It should be within the range of 0 to 255.");

				case 7110:
					throw new ValueOutOfRangeException(errorNumber, "The JPEG Subsampling value is incorrect.  It should be one of the available enumeration values: 111, 211, 411, or 211v.");

				case 7111:
					throw new ValueOutOfRangeException(errorNumber, "The PNG Filter value is incorrect.  Please check the enumeration declaration for supported values.");

				// Any code not listed, including one outside both ranges, becomes a base
				// TwainProException whose message ends with the number itself.
				default:
					// A CultureInfo built from an empty name is the invariant culture, so the
					// number is formatted the same on every machine; for example, 9999 gives
					// "General error  --> 9999".
					CultureInfo myCulture = new CultureInfo("");
					string sVal = errorNumber.ToString(myCulture);

					throw new TwainProException(errorNumber, "General error  --> " + sVal);

			}  // end of switch
		}  // end of HandleError
	}
}
