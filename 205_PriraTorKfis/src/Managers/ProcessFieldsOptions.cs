/*
 * Controls one pass over the fields: the skip target and action, validation override, and jump
 * behaviour.
 */
namespace PriraTor.Kfis.Managers;

public class ProcessFieldsOptions
{
	/// <summary>
	/// Starts at -1, below any list index, so the default names no field.
	/// </summary>
	public int SkipToFieldIndex { get; set; } = -1;
	public ProcessFieldsAction Action { get; set; }
	public bool OverrideValidation { get; set; }
	public bool SubmittedBeforeLastField { get; set; }
	public bool StopOnSkipToField { get; set; }
	public bool JumpToNextImportZoneExceptionField { get; set; }
}
