// Written for the build (not shipped): the checksums Core validates and prints (Luhn, modulus-n with a
// weighting mask, Australian ABN and TFN, New Zealand IRD numbers) and the MD5 of a file. It is the
// checksum validator that barcode conditions and discovery recognition are given.
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Common;

public class ChecksumUtil : IChecksumValidator, PriraTor.Discovery.IChecksumValidator
{
    private readonly ILogger _logger;

    public ChecksumUtil(ILogger logger)
    {
        _logger = logger;
    }

    public bool IsValid(ChecksumValidationTypes validation_type, string input_value, int modulo_number = -1, string modulo_weighting_mask = "")
    {
        return IsChecksumValid(validation_type, input_value, _logger, modulo_number, modulo_weighting_mask);
    }

    bool PriraTor.Discovery.IChecksumValidator.ValidateStringUsingAbnChecksum(string input_value, out string failure_reason) => ValidateStringUsingAbnChecksum(input_value, out failure_reason, _logger);

    bool PriraTor.Discovery.IChecksumValidator.ValidateStringUsingTfnChecksum(string input_value, out string failure_reason) => ValidateStringUsingTfnChecksum(input_value, out failure_reason);

    bool PriraTor.Discovery.IChecksumValidator.ValidateStringUsingIrdChecksum(string input_value, out string failure_reason) => ValidateStringUsingIrdChecksum(input_value, out failure_reason, _logger);

    bool PriraTor.Discovery.IChecksumValidator.ValidateStringUsingLuhnChecksum(string input_value) => ValidateStringUsingLuhnChecksum(input_value);

    /// <summary>
    /// Validates the value with the given checksum; no checksum always passes.
    /// </summary>
    public static bool IsChecksumValid(ChecksumValidationTypes validation_type, string input_value, ILogger logger, int modulo_number = -1, string modulo_weighting_mask = "")
    {
        switch (validation_type)
        {
            case ChecksumValidationTypes.LuhnChecksum:
                return ValidateStringUsingLuhnChecksum(input_value);
            case ChecksumValidationTypes.ModnChecksum:
                return ValidateStringUsingModnChecksum(input_value, modulo_number, modulo_weighting_mask);
            case ChecksumValidationTypes.AbnChecksum:
                return ValidateStringUsingAbnChecksum(input_value, out _, logger);
            case ChecksumValidationTypes.IrdChecksum:
                return ValidateStringUsingIrdChecksum(input_value, out _, logger);
            default:
                return true;
        }
    }

    /// <summary>
    /// The check character to append to a value: for modulus-n the weighted digit sum's complement
    /// (n - sum mod n) mod n as one base-36 digit (0-9, then A-Z for 10 to 35), for Luhn the digit that makes
    /// the Luhn sum a multiple of 10. Mod36 is modulus-n with n 36.
    /// </summary>
    public static char GetChecksum(ChecksumValidationTypes validation_type, string input_value, int modulo_number, string modulo_weighting_mask)
    {
        switch (validation_type)
        {
            case ChecksumValidationTypes.LuhnChecksum:
                for (int digit = 0; digit <= 9; digit++)
                {
                    if (ValidateStringUsingLuhnChecksum(input_value + digit))
                        return (char)('0' + digit);
                }
                throw new ArgumentException($"'{input_value}' is not numeric");
            case ChecksumValidationTypes.ModnChecksum:
                return CheckCharacter(ModnCheckValue(input_value, modulo_number, modulo_weighting_mask));
            case ChecksumValidationTypes.Mod36:
                return CheckCharacter(ModnCheckValue(input_value, 36, modulo_weighting_mask));
            default:
                throw new ArgumentException($"The checksum type {validation_type} gives no check character", nameof(validation_type));
        }
    }

    private const string CHECK_CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    private static char CheckCharacter(int check_value) =>
        check_value < CHECK_CHARACTERS.Length
            ? CHECK_CHARACTERS[check_value]
            : throw new ArgumentException($"The check value {check_value} does not fit one character (modulus over 36)");

    public static bool ValidateStringUsingLuhnChecksum(string input_value)
    {
        string digits = new string((input_value ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        if (digits.Length < 2 || !digits.All(char.IsDigit))
            return false;

        int sum = 0;
        bool double_it = false;
        for (int i = digits.Length - 1; i >= 0; i--)
        {
            int d = digits[i] - '0';
            if (double_it)
            {
                d *= 2;
                if (d > 9)
                    d -= 9;
            }
            sum += d;
            double_it = !double_it;
        }
        return sum % 10 == 0;
    }

    /// <summary>
    /// The last character is the check value of the digits before it (see GetChecksum); the modulus
    /// must be 2 or more. The weights are the mask's digits (or its comma-separated numbers), lined
    /// up from the right and repeated; no mask weighs every digit 1.
    /// </summary>
    public static bool ValidateStringUsingModnChecksum(string input_value, int modulo_number, string modulo_weighting_mask)
    {
        if (modulo_number < 2)
            throw new ArgumentException($"The modulus {modulo_number} is not valid", nameof(modulo_number));

        string value = (input_value ?? string.Empty).Trim();
        for (int check_length = 1; check_length <= Math.Min(value.Length - 1, (modulo_number - 1).ToString().Length); check_length++)
        {
            string data = value[..^check_length];
            string check = value[^check_length..];
            if (data.All(char.IsDigit) && ModnCheckValue(data, modulo_number, modulo_weighting_mask) is var check_value
                && (check_value.ToString() == check || (check.Length == 1 && check_value < CHECK_CHARACTERS.Length && CHECK_CHARACTERS[check_value] == char.ToUpperInvariant(check[0]))))
                return true;
        }
        return false;
    }

    private static int ModnCheckValue(string data, int modulo_number, string modulo_weighting_mask)
    {
        if (modulo_number < 2)
            throw new ArgumentException($"The modulus {modulo_number} is not valid", nameof(modulo_number));
        if (!data.All(char.IsDigit))
            throw new ArgumentException($"'{data}' is not numeric", nameof(data));

        int[] weights = string.IsNullOrWhiteSpace(modulo_weighting_mask)
            ? [1]
            : modulo_weighting_mask.Contains(',')
                ? modulo_weighting_mask.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(w => int.Parse(w.Trim())).ToArray()
                : modulo_weighting_mask.Where(char.IsDigit).Select(c => c - '0').ToArray();
        if (weights.Length == 0)
            throw new ArgumentException($"The weighting mask '{modulo_weighting_mask}' holds no weights", nameof(modulo_weighting_mask));

        long sum = 0;
        for (int i = 0; i < data.Length; i++)
        {
            int digit = data[data.Length - 1 - i] - '0';
            int weight = weights[weights.Length - 1 - (i % weights.Length)];
            sum += digit * weight;
        }
        return (int)((modulo_number - sum % modulo_number) % modulo_number);
    }

    /// <summary>
    /// An ABN is 11 digits: with 1 taken from the first digit, the digits weighted
    /// 10,1,3,5,7,9,11,13,15,17,19 sum to a multiple of 89.
    /// </summary>
    public static bool ValidateStringUsingAbnChecksum(string input_value, out string failure_reason, ILogger logger)
    {
        string digits = new string((input_value ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        if (digits.Length != 11 || !digits.All(char.IsDigit))
        {
            failure_reason = "An ABN must be 11 digits";
            return false;
        }

        int[] weights = [10, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19];
        int sum = 0;
        for (int i = 0; i < 11; i++)
        {
            int d = digits[i] - '0' - (i == 0 ? 1 : 0);
            sum += d * weights[i];
        }

        failure_reason = sum % 89 == 0 ? string.Empty : "The ABN checksum is not valid";
        if (failure_reason.Length > 0)
            logger.LogDebug("ABN '{abn}' failed its checksum", digits);
        return failure_reason.Length == 0;
    }

    /// <summary>
    /// A TFN is 8 or 9 digits whose weighted sum (1,4,3,7,5,8,6,9,10 or 10,7,8,4,6,3,5,1) is a
    /// multiple of 11.
    /// </summary>
    public static bool ValidateStringUsingTfnChecksum(string input_value, out string failure_reason)
    {
        string digits = new string((input_value ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        if ((digits.Length != 8 && digits.Length != 9) || !digits.All(char.IsDigit))
        {
            failure_reason = "A TFN must be 8 or 9 digits";
            return false;
        }

        int[] weights = digits.Length == 9 ? [1, 4, 3, 7, 5, 8, 6, 9, 10] : [10, 7, 8, 4, 6, 3, 5, 1];
        int sum = digits.Select((c, i) => (c - '0') * weights[i]).Sum();
        failure_reason = sum % 11 == 0 ? string.Empty : "The TFN checksum is not valid";
        return failure_reason.Length == 0;
    }

    /// <summary>
    /// An IRD number is 8 or 9 digits between 10,000,000 and 150,000,000; its last digit checks the
    /// others with the weights 3,2,7,6,5,4,3,2 (or 7,4,3,2,5,2,7,6 when the first give 10), modulus 11.
    /// </summary>
    public static bool ValidateStringUsingIrdChecksum(string input_value, out string failure_reason, ILogger logger)
    {
        string digits = new string((input_value ?? string.Empty).Where(c => char.IsDigit(c)).ToArray());
        if ((input_value ?? string.Empty).Any(c => !char.IsDigit(c) && c != '-' && !char.IsWhiteSpace(c)) || (digits.Length != 8 && digits.Length != 9))
        {
            failure_reason = "An IRD number must be 8 or 9 digits";
            return false;
        }

        long number = long.Parse(digits);
        if (number < 10_000_000 || number > 150_000_000)
        {
            failure_reason = "The IRD number is out of range";
            return false;
        }

        string padded = digits.PadLeft(9, '0');
        int check = padded[8] - '0';
        int calculated = IrdCheckDigit(padded[..8], [3, 2, 7, 6, 5, 4, 3, 2]);
        if (calculated == 10)
            calculated = IrdCheckDigit(padded[..8], [7, 4, 3, 2, 5, 2, 7, 6]);

        failure_reason = calculated == check ? string.Empty : "The IRD number checksum is not valid";
        if (failure_reason.Length > 0)
            logger.LogDebug("IRD number '{ird}' failed its checksum", digits);
        return failure_reason.Length == 0;
    }

    private static int IrdCheckDigit(string base_digits, int[] weights)
    {
        int remainder = base_digits.Select((c, i) => (c - '0') * weights[i]).Sum() % 11;
        return remainder == 0 ? 0 : 11 - remainder;
    }

    /// <summary>
    /// The MD5 hash of the file's content as lowercase hex.
    /// </summary>
    public static string GetMD5String(string file_path)
    {
        using var stream = File.OpenRead(file_path);
        return Convert.ToHexStringLower(MD5.HashData(stream));
    }
}

/// <summary>
/// The checksum setting of a field or barcode, asked whether and how a value is checked.
/// </summary>
internal static class ChecksumValidationTypesExtensions
{
    /// <summary>
    /// True when a checksum is set and there is a value to check; a modulus checksum also needs its
    /// modulus.
    /// </summary>
    public static bool ValueRequiresChecksumValidation(this ChecksumValidationTypes validation_type, string value, string modulo_value, string modulo_weighting_mask, ModuloModes modulo_mode, ILogger logger)
    {
        if (validation_type is ChecksumValidationTypes.NoChecksum || string.IsNullOrEmpty(value))
            return false;

        if (validation_type is ChecksumValidationTypes.ModnChecksum
            && string.IsNullOrWhiteSpace(modulo_value))
        {
            logger.LogDebug("No modulus is set for the {mode} checksum, so it is not checked", modulo_mode);
            return false;
        }

        return true;
    }

    public static bool IsChecksumValid(this ChecksumValidationTypes validation_type, string value, ILogger logger, int modulo_number = -1, string modulo_weighting_mask = "")
        => ChecksumUtil.IsChecksumValid(validation_type, value, logger, modulo_number, modulo_weighting_mask);
}
