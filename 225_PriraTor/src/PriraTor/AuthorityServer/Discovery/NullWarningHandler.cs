/*
 * Warning handler that discards every message; use the shared Instance, since the constructor is
 * private.
 */
namespace PriraTor.AuthorityServer.Discovery
{
	public class NullWarningHandler : IWarningHandler
	{
		private NullWarningHandler() { }

		public void DisplayWarning(string message, string title = "")
		{
		}

		public static NullWarningHandler Instance { get; } = new NullWarningHandler();
	}
}
