using System;

namespace Drarivan.TwainProSdk
{
	public partial class TwainDevice
	{
		/// <summary>Tells the source which window owns its dialogs.</summary>
		public void SetOwnerWindowHandle(IntPtr hWnd)
		{
			int returnCode = WorkerImports.WorkerSetAppWindow(twainDeviceId, hWnd);
			if (returnCode != ReturnCode.MTWAIN_SUCCESS)
				ErrorHandler.HandleError(twainDeviceId, returnCode);
		}
	}
}
