/*
 * Runs a checksum check as one of the input text validators. The constructor fixes the algorithm
 * type, the modulus and an optional weighting mask, and ValidateValue passes them with the text to
 * ChecksumUtil.IsChecksumValid. Empty or null text passes without any check, and the validator
 * keeps no per-field state.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class ChecksumValidator : IInputTextValidator
{
    private readonly ILogger _logger;

    public ChecksumValidator(ChecksumValidationTypes checksum_type, int modulo_value, string? modulo_weighting_mask, ILogger logger)
    {
        _logger = logger;
        ChecksumType = checksum_type;
        ModuloValue = modulo_value;
        ModuloWeightingMask = modulo_weighting_mask;
    }

    public string Name => "Checksum";

    public ChecksumValidationTypes ChecksumType { get; }
    public int ModuloValue { get; }
    public string? ModuloWeightingMask { get; }

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        try
        {
            if (string.IsNullOrEmpty(input_text))
            {
                return InputTextValidationResult.Success();
            }

            // A null weighting mask is passed on as an empty string. If the check throws, the
            // exception is logged and control falls through to the same "Checksum failed" result
            // that an invalid checksum gets.
            if (ChecksumUtil.IsChecksumValid(ChecksumType, input_text ?? string.Empty, _logger, ModuloValue, ModuloWeightingMask ?? string.Empty))
            {
                return InputTextValidationResult.Success();
            }
        }
        catch (Exception e)
        {
            _logger.LogError("Checksum validation error: " + e.Message);
        }

        return InputTextValidationResult.Failure("Checksum failed", ValidationErrorCodes.Fail);

    }
}
