/*
 * Chosen action for registration point errors, with an optional job reference to redirect to.
 */
namespace PriraTor.Kfis.Managers;

using Configuration.Models;

public class RegistrationPointExceptionHandlingOptions
{
	public RegistrationPointExceptionHandlingActions Action { get; set; }
	public NamedObjectReference<JobConfiguration>? RedirectToJob { get; set; }
}
