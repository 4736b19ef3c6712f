/*
 * Reads and writes the application's identity strings through worker calls keyed by the TWAIN
 * device id. Each getter fetches an ANSI string pointer from the worker, passes the return code to
 * Check and converts the pointer. Each setter hands the string to the worker and checks the code
 * it returns.
 */
using System;
using System.Runtime.InteropServices;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// How the application names itself to the TWAIN source: manufacturer, product family, product
	/// name and version. Each value is kept by the worker of the device.
	/// </summary>
	public class ApplicationIdentity : IDisposable
	{
		private IntPtr _twainDeviceId;

		internal ApplicationIdentity(IntPtr twain_device_id)
		{
			_twainDeviceId = twain_device_id;
		}

		public string Manufacturer
		{
			// Marshal.PtrToStringAnsi gives null for a zero pointer.
			get { Check(WorkerImports.WorkerGetManufacturer(_twainDeviceId, out IntPtr value)); return Marshal.PtrToStringAnsi(value); }
			set => Check(WorkerImports.WorkerSetManufacturer(_twainDeviceId, value));
		}

		public string ProductFamily
		{
			get { Check(WorkerImports.WorkerGetProductFamily(_twainDeviceId, out IntPtr value)); return Marshal.PtrToStringAnsi(value); }
			set => Check(WorkerImports.WorkerSetProductFamily(_twainDeviceId, value));
		}

		public string ProductName
		{
			get { Check(WorkerImports.WorkerGetProductName(_twainDeviceId, out IntPtr value)); return Marshal.PtrToStringAnsi(value); }
			set => Check(WorkerImports.WorkerSetProductName(_twainDeviceId, value));
		}

		public string VersionInfo
		{
			get { Check(WorkerImports.WorkerGetVersionInfo(_twainDeviceId, out IntPtr value)); return Marshal.PtrToStringAnsi(value); }
			set => Check(WorkerImports.WorkerSetVersionInfo(_twainDeviceId, value));
		}

		private void Check(int return_code)
		{
			// Any code other than MTWAIN_SUCCESS goes to ErrorHandler.HandleError along with the
			// device id.
			if (return_code != ReturnCode.MTWAIN_SUCCESS)
				ErrorHandler.HandleError(_twainDeviceId, return_code);
		}

		public void Dispose()
		{
			// Only the stored id is cleared; no worker call is made.
			_twainDeviceId = IntPtr.Zero;
		}
	}
}
