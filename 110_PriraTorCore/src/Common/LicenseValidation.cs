/*
 * Judges a license against the local environment. It records the name, syntax and instance checks
 * separately, then combines them with the remaining days and, for concurrent licenses, the client
 * count into IsValid. Each failure adds a readable message and logs a warning.
 */
using PriraTor.Licensing.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Common;

internal static class LicenseValidation
{
	public static LicenseValidationResult Validate(PriraTorLicense license, LicenseValidationOptions options, ILogger logger)
	{
		var result = new LicenseValidationResult();

		try
		{
			// Validate name (co_name) matches our local co_name!
			switch (license.LicenseType)
			{
				// Server-bound types compare the license name with the machine name, ignoring
				// case. Domain and concurrent types compare it with the configured server name. An
				// empty licensed name never matches.
				case LicenseTypes.Svr:
					result.IsValidName = string.Equals(license.LicensedName, options.ComputerName, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(license.LicensedName);
					break;
				case LicenseTypes.Ltd:
					result.IsValidName = string.Equals(license.LicensedName, options.ComputerName, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(license.LicensedName);
					break;
				case LicenseTypes.Domain:
					result.IsValidName = string.Equals(license.LicensedName, options.ServerName, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(license.LicensedName);
					break;
				case LicenseTypes.Evaluation:
					result.IsValidName = true;
					break;
				case LicenseTypes.Concurrent:
					result.IsValidName = string.Equals(license.LicensedName, options.ServerName, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(license.LicensedName);
					if (!result.IsValidName)
					{
						var msg = $"The Authority Server name in the license file \"{license.LicensedName}\" does not match the actual Authority Server Name \"{options.ServerName}\"";

						result.ErrorMessages.Add(msg);
						logger.LogWarning(msg);
					}
					break;
				// Any license type not listed fails the name check.
				default:
					result.IsValidName = false;
					break;
			}

			// Validate syntax of license  (here)
			result.IsValidSyntax = license.IsCreatedDateSet;

			// Validate allowed instance
			if (options.InstanceNumber > 0)
			{
				// The instance must lie between 1 and LicensedInstances. With 2 licensed
				// instances, instance 3 fails. Zero or a negative number takes the else branch.
				if (options.InstanceNumber <= license.LicensedInstances)
				{
					logger.LogInformation($"Running instance #{options.InstanceNumber}.");
					result.IsValidInstance = true;
				}
				else
				{
					var msg = $"Unable to use Instance {options.InstanceNumber} as it exceeds the maximum licensed instance. You are licensed to run only {license.LicensedInstances} instance(s) at a time.";

					result.ErrorMessages.Add(msg);
					logger.LogWarning(msg);

					result.IsValidInstance = false;
				}
			}
			else
			{
				var msg = $"{options.ExeName} is not a licensed application. You are licensed to run only {license.LicensedInstances} instance(s) at a time.";

				result.ErrorMessages.Add(msg);
				logger.LogWarning(msg);

				result.IsValidInstance = false;
			}

			// A DaysRemaining of 0 still counts as valid.
			result.IsValid = result.IsValidSyntax && license.DaysRemaining >= 0 && result.IsValidName && result.IsValidInstance;
			if (license.LicenseType == LicenseTypes.Concurrent)
			{
				// The count must lie between 0 and ConcurrentLimit - 1, so a limit of 5 accepts
				// counts 0 to 4. The unknown count of -1 always fails.
				result.IsValid = result.IsValid && options.CurrentClientCount > -1 && options.CurrentClientCount < license.ConcurrentLimit;
			}
		}
		catch (Exception ex)
		{
			// IsValid is assigned last, so after an exception it keeps its default of false.
			var msg = "Unknown license error.";

			result.ErrorMessages.Add(msg);
			logger.LogError("{ex}", ex);
		}

		return result;
	}
}

internal class LicenseValidationOptions
{
	public required string ComputerName { get; init; }
	public required string DomainName { get; init; }
	public required string ServerName { get; init; }
	public required string ExeName { get; init; }
	public required string AllowedExeName { get; init; }
	public int InstanceNumber { get; init; }
	/// <summary>
	/// Settable after construction because LoadLicense fills it in once the network string has been
	/// parsed.
	/// </summary>
	public int CurrentClientCount { get; set; }
}

internal class LicenseValidationResult
{
	public bool IsValid { get; set; }
	public bool IsValidName { get; set; }
	public bool IsValidSyntax { get; set; }
	public bool IsValidInstance { get; set; }
	public List<string> ErrorMessages { get; } = [];
}
