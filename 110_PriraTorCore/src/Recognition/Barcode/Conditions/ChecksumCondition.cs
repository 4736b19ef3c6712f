/*
 * Passes a barcode only when its value satisfies the configured checksum validation, using the
 * stored modulo value and weighting mask.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;

namespace PriraTor.Core.Recognition.Barcode.Conditions;

internal class ChecksumCondition : IBarcodeCondition
{
    private readonly IChecksumValidator _validator;
    private readonly ChecksumValidationTypes _validationType;
    private readonly int _moduloValue;
    private readonly string _moduloWeightingMask;

    public ChecksumCondition(IChecksumValidator validator, ChecksumValidationTypes validation_type, int modulo_value, string modulo_weighting_mask)
    {
        _validator = validator;
        _validationType = validation_type;
        _moduloValue = modulo_value;
        _moduloWeightingMask = modulo_weighting_mask;
    }

    /// <summary>
    /// Delegates the whole decision to the validator, passing the barcode's value along with the
    /// stored settings.
    /// </summary>
    public bool Evaluate(BarcodeResult result) =>
        _validator.IsValid(_validationType, result.Value, _moduloValue, _moduloWeightingMask);

}
