/*
 * Receives user-facing failure messages, with an optional title that defaults to empty.
 */
namespace PriraTor.AuthorityServer.Discovery
{
	public interface IWarningHandler
	{
		void DisplayWarning(string message, string title = "");
	}
}
