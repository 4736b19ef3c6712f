namespace PriraTor.Kfis.InputTextValidation;

/// <summary>
/// Per-field state that an input text validator keeps between validation passes (held in
/// IProcessingFieldState.ValidatorStates under the validator's name).
/// </summary>
public interface IInputTextValidatorState
{
}
