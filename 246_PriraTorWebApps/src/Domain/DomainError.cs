// Written for the build: the error entry that the administration API's controllers (016) document for a
// failed domain operation's bad request (DomainOperationResult.DomainErrors answers each as its message).
namespace PriraTor.WebApps.Domain
{
	public class DomainError
	{
		public string Message { get; set; }
	}
}
