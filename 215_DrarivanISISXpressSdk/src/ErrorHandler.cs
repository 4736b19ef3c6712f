/*
 * Turns a nonzero worker result code into a thrown exception of the matching ISISXpress type. The
 * exception carries the code and the driver's scan error text.
 */
using System;
using System.Runtime.InteropServices;

namespace Drarivan.ISISXpressSdk
{
	internal class ErrorHandler
	{
		private ErrorHandler(){}// There's no good reason to create an instance of this class

		/// <summary>
		/// Never returns normally, because every case, including the default, throws. The error
		/// string is fetched first, even for 10016 and 10017, whose messages leave it out.
		/// </summary>
		public static void HandleIsisError(int errorNumber, IntPtr ISISid)
		{
			IntPtr tempBStr;
			WorkerImports.WrkrGetScanErrorString(ISISid, out tempBStr);
			string str = Marshal.PtrToStringAnsi(tempBStr);
			// The empty name gives the invariant culture, which is used only to format the unknown
			// code in the default message.
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("");

			switch(errorNumber)
			{
				case 10000:
					throw new IsisDriverException(10000, "General ISIS driver error " + str);

				case 10001:
					throw new ScannerLoadedException(10001, "No scanner is loaded " + str);

				case 10002:
					throw new OutOfRangeException(10002, "Index out of range " + str);

				case 10003:
					throw new StringTooLongException(10003, "String too long " + str);

				case 10004:
					throw new OutOfMemoryException(10004, "Out of memory "+ str);

				case 10005:
					throw new InvalidSettingException(10005, "Invalid scanner setting " + str);

				case 10006:
					throw new InvalidSchemaException(10006, "Invalid filename schema " + str);

				case 10007:
					throw new SettingUnavailableException(10007, "Setting not available " + str);

				case 10008:
					throw new ConfigFileException(10008, "Configuration File error " + str);
				
				case 10009:
					throw new CancelException(10009, "Cancel performed " + str);
				
				case 10010:
					throw new DibUnavailableException(10010, "No Dib available " + str);

				case 10014:
					throw new SequenceException(10014,"Sequence error " + str);

				case 10015:
					throw new SaveTypeException(10015, "Save type error " + str);

				case 10016:
					throw new InvalidLicenseException(10016, "No license");

				case 10017:
					throw new GeneralIsisException(10017, "ISIS will not work on Windows 95");
				
				// Unlisted codes become a GeneralIsisException numbered 10100, with the original
				// code kept in the message. For example, code 10011 gives Number 10100 and a
				// message naming 10011.
				default:
					throw new GeneralIsisException(10100, "General ISIS error  --> " + errorNumber.ToString(culture) + " " + str);
			}
		}
		
	}
}
