using System;

namespace Drarivan.TwainProSdk
{
	/// <summary>Worker calls that callers outside the component make with a device id they hold.</summary>
	public static class WorkerImportsHelper
	{
		/// <summary>Tells the source which window owns its dialogs; 0 is success.</summary>
		public static int SetAppWindow(IntPtr twainDeviceId, IntPtr hWnd) => WorkerImports.WorkerSetAppWindow(twainDeviceId, hWnd);
	}

	/// <summary>The component's error handling, for worker results obtained outside it.</summary>
	public static class ErrorHandlerHelper
	{
		public static void HandleError(IntPtr twainDeviceId, int returnCode) => ErrorHandler.HandleError(twainDeviceId, returnCode);
	}
}
