/*
 * Chosen action for validation errors, with an optional job reference to redirect to.
 */
namespace PriraTor.Kfis.Managers;

using Configuration.Models;

public class ValidationErrorHandlingOptions
{
	public ValidationErrorActions Action { get; set; }
	public NamedObjectReference<JobConfiguration>? RedirectToJob { get; set; }
}
