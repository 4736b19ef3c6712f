/*
 * Settings for processing a document: the required import options, the handling modes for manual
 * fields, empty fields and grid errors, and three error-handling option objects.
 */
namespace PriraTor.Kfis.Managers;

using Configuration.Models;

public class ProcessKfiOptions
{
	public required ImportFileOptions ImportOptions { get; init; }
	public ManualFieldHandling ManualFieldHandling { get; init; }
	public EmptyFieldHandling EmptyFieldHandling { get; init; }
	public AutoGridProcessingErrorHandling AutoGridProcessingErrorHandling { get; set; }
	/// <summary>
	/// These three are get-only and created with the instance, so they are never null. Callers
	/// change their Action and RedirectToJob in place rather than replacing the objects.
	/// </summary>
	public ValidationErrorHandlingOptions GroupValidationErrorHandling { get; } = new ValidationErrorHandlingOptions ();
	public ValidationErrorHandlingOptions FieldValidationErrorHandling { get; } = new ValidationErrorHandlingOptions ();
	public RegistrationPointExceptionHandlingOptions RegistrationPointErrorHandling { get; } = new RegistrationPointExceptionHandlingOptions ();
}
