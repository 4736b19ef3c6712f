using System.Runtime.InteropServices;
using System.Text;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc;

/// <summary>
/// Native methods
/// </summary>
internal static class NativeMethods
{
	/// <summary>
	/// Allcate environment for ODBC call
	/// </summary>
	/// <param name="EnvHandle"></param>
	/// <returns></returns>
	[DllImport("odbc32.dll")]
	internal extern static int SQLAllocEnv(out nint EnvHandle);


	/// <summary>
	/// Return a list of ODBC drivers from the API
	/// </summary>
	/// <param name="EnvHandle"></param>
	/// <param name="Direction"></param>
	/// <param name="ServerName"></param>
	/// <param name="ServerNameBufferLenIn"></param>
	/// <param name="ServerNameBufferLenOut"></param>
	/// <param name="Driver"></param>
	/// <param name="DriverBufferLenIn"></param>
	/// <param name="DriverBufferLenOut"></param>
	/// <returns></returns>
	[DllImport("odbc32.dll")]
	internal extern static int SQLDataSources(nint EnvHandle, int Direction,
		StringBuilder ServerName, int ServerNameBufferLenIn, out int ServerNameBufferLenOut,
		StringBuilder Driver, int DriverBufferLenIn, out int DriverBufferLenOut);
}
