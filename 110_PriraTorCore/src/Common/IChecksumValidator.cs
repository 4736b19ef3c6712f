/*
 * Checks an input string against a chosen checksum type; the modulo arguments are optional.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Common;

public interface IChecksumValidator
{
    bool IsValid(ChecksumValidationTypes validation_type, string input_value, int modulo_number = -1, string modulo_weighting_mask = "");
}
