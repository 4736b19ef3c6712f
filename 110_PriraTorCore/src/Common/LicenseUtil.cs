/*
 * Loads a license from a local file or from a string supplied by a server, checks it against this
 * machine and instance, and rechecks a running server's license. LoadLicense chooses the source,
 * decodes the text through the private LDE reader, then copies LicenseValidation's verdict into a
 * LoadLicenseResult. CheckServerLicense works on the license already held by the app context, and
 * it turns any exception into an invalid result instead of throwing.
 */
using static PriraTor.Core.AuthorityServer.ConcurrentLicense;
using PriraTor.Core.Common.Notifications;
using PriraTor.Licensing.Core;
using PriraTor.Licensing.Models;
using FluentResults;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Text;

namespace PriraTor.Core.Common;

internal class LicenseUtil : ILicensingService
{
	private readonly ILogger _logger;

	public LicenseUtil(ILogger logger) => _logger = logger;

	/// <summary>
	/// The checks are chained so that each later one runs only while the result is still valid:
	/// first the concurrent check, then the validity of the license itself, then throughput.
	/// </summary>
	internal static ConcurrentLicenseResult CheckServerLicense(AppContext app_context, IEventNotifier event_notifier, ILogger logger)
	{
		try
		{
			// A non-concurrent license gets a fresh result marked valid, so the remaining checks
			// decide the outcome.
			var concLicResult = (!app_context.License.IsConcurrent) ? new ConcurrentLicenseResult() { Valid = true } : app_context.ConcurrentLicense.Check(app_context);
			if (concLicResult.Valid && !app_context.License.IsValid)
			{
				// IsValidName picks which warning is logged: the wrong-name message or the
				// expired-period message.
				if (!app_context.License.IsValidName)
					logger.LogWarning($"Your {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} License is no longer valid.  You are no longer licensed to use the software on this server.\n\nPlease install a valid {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} - Server\nor Evaluation license to continue using this product");
				else
					logger.LogWarning($"Your {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} License is no longer valid - the license period has expired.\n\nPlease install a valid {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} - Server\nor Evaluation license to continue using this product");

				concLicResult.Valid = false;
			}

			if (concLicResult.Valid && app_context.Throughput.ThroughputMode)
			{
				// The throughput check replaces Valid with its own answer and is given the event
				// notifier.
				concLicResult.Valid = app_context.Throughput.Check(app_context, event_notifier);
			}

			return concLicResult;
		}
		catch (Exception ex)
		{
			// The exception is logged and returned as an invalid result whose only error is its
			// message.
			logger.LogError("{ex}", ex);

			var result = new ConcurrentLicenseResult
			{
				Valid = false,
				Errors = new List<string> { ex.Message },
			};

			return result;
		}
	}

	/// <summary>
	/// Forwards to the static overload and passes this instance's logger.
	/// </summary>
	LoadLicenseResult ILicensingService.LoadLicense(string license_file_path, string application_path, string allowed_exe_name, string exe_name, int instance_number, string server_name, string server_network) =>
		LoadLicense(license_file_path, application_path, allowed_exe_name, exe_name, instance_number, server_name, server_network, _logger);

	/// <summary>
	/// There are three sources. A local file is used only when it exists and no server_network is
	/// given. Otherwise a server name selects the network string or, if that is empty, a blank
	/// concurrent license. With neither, the license is marked missing and is not validated.
	/// </summary>
	internal static LoadLicenseResult LoadLicense(string license_file_path, string application_path, string allowed_exe_name, string exe_name, int instance_number, string server_name, string server_network, ILogger logger)
	{
		var result = new LoadLicenseResult();

		// A null server_name becomes empty, so the name comparisons in LicenseValidation never
		// receive null.
		var license_options = new LicenseValidationOptions
		{
			ComputerName = System.Environment.MachineName,
			DomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName,
			ServerName = server_name ?? string.Empty,
			AllowedExeName = allowed_exe_name,
			ExeName = exe_name,
			InstanceNumber = instance_number,
			CurrentClientCount = 0,
		};

		// Cleared only for the blank concurrent license. Its validation flags are still stored,
		// but its error messages are not copied.
		bool validate_details = true;

		if (File.Exists(license_file_path) && string.IsNullOrEmpty(server_network))
		{
			result.FilePath = license_file_path;
			// A file that is empty after trimming leaves Loaded false, with FilePath set and
			// IsMissing still false.
			var license_content = File.ReadAllText(license_file_path)?.Trim();
			if (!string.IsNullOrEmpty(license_content))
			{
				result.License = PriraTor.Licensing.Core.LicenseUtil.GetPriraTorLicense(new LDE(), license_content);
				result.Loaded = true;
			}
		}
		else if (!string.IsNullOrEmpty(server_name))
		{
			if (!string.IsNullOrEmpty(server_network))
			{
				var concurrentString = server_network.Trim();
				// A trailing ".N" carries the current client count. For example, "ABC.3" yields
				// the license text "ABC" with a count of 3. "ABC" has no dot, so the whole trimmed
				// string is used and the count becomes -1.
				var dotPosition = server_network.LastIndexOf('.');

				if (dotPosition > -1 && int.TryParse(server_network[(dotPosition + 1)..], out var concurrentCount))
				{
					concurrentString = server_network[..dotPosition];
					license_options.CurrentClientCount = concurrentCount;
				}
				else
				{
					// -1 marks an unknown count, and Validate rejects a concurrent license whose
					// count is below zero.
					license_options.CurrentClientCount = -1;
				}

				// Text such as ".5" leaves nothing before the dot, so no license is loaded and
				// Loaded stays false.
				if (!string.IsNullOrEmpty(concurrentString))
				{
					result.License = PriraTor.Licensing.Core.LicenseUtil.GetPriraTorLicense(new LDE(), concurrentString);
					result.Loaded = true;
				}
			}
			else
			{
				// A server name is configured but no network string has arrived, so a blank
				// concurrent license is substituted.
				result.License = CreateEmptyConcurrentLicense();
				result.Loaded = true;
				validate_details = false;
			}
		}
		else
		{
			result.License = null;
			result.IsMissing = true;
			result.Loaded = false;
		}

		if (result.Loaded)
		{
			var validation_result = LicenseValidation.Validate(result.License, license_options, logger);
			result.IsValid = validation_result.IsValid;
			result.IsValidInstance = validation_result.IsValidInstance;
			result.IsValidName = validation_result.IsValidName;
			result.IsValidSyntax = validation_result.IsValidSyntax;
			if (validate_details)
			{
				result.ErrorMessages.AddRange(validation_result.ErrorMessages);
			}
		}

		return result;
	}

	/// <summary>
	/// Both dates are fixed at 1900, so this license is already expired. It allows one instance and
	/// one admin user.
	/// </summary>
	private static PriraTorLicense CreateDefaultLicense() => new()
	{
		LicensedName = string.Empty,
		LicenseType = default,
		LicenseLevel = default,
		Created = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero),
		Expires = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero),
		ScanAdminUsers = 1,
		LicensedInstances = 1
	};

	private static PriraTorLicense CreateEmptyConcurrentLicense()
	{
		var license = CreateDefaultLicense();
		license.LicensedName = string.Empty;
		license.LicenseType = LicenseTypes.Concurrent;
		license.Options.Expires = true;

		return license;
	}

	/// <summary>
	/// A reader that only decodes: EValue always throws NotSupportedException.
	/// </summary>
	private class LDE : ILValue
	{
		public string EValue(string unencrypted_string) => throw new NotSupportedException();

		/// <summary>
		/// The expected format is "&lt;hex checksum&gt;-&lt;hex payload&gt;". Any malformed part
		/// returns an empty string instead of throwing.
		/// </summary>
		public string DValue(string encrypted_string)
		{
			try
			{
				var split = encrypted_string.Split('-', 2);
				// The split count of 2 keeps any later dashes inside the payload. The payload must
				// have an even, non-zero length so that it splits into whole two-digit pairs.
				if (split.Length == 2 && split[1].Length > 0 && split[1].Length % 2 == 0)
				{
					static IEnumerable<string> SplitToChunks(string value, int chunk_size)
					{
						int index = 0;
						while (index < value.Length)
						{
							yield return value.Substring(index, chunk_size);
							index += chunk_size;
						}
					}

					var chunks = SplitToChunks(split[1], 2);
					char c = (char)0;
					StringBuilder sb = new StringBuilder();
					int checksum = 0;

					foreach (var chunk in chunks)
					{
						if (int.TryParse(chunk, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var number))
						{
							// Each pair is added to the accumulator. A pair of FF (255) keeps
							// accumulating, and the next pair below 255 completes the character.
							// The 1-based output position is then subtracted: for example, "41" in
							// first position gives 65 - 1 = 64.
							c += (char)(ushort)number;
							if (number < byte.MaxValue)
							{
								c -= (char)(sb.Length + 1);
								sb.Append(c);
								// The checksum is the sum of the codes of all emitted characters.
								checksum += c;
								c = (char)0;
							}

						}
						else
						{
							return string.Empty;
						}
					}

					// The hex header must equal that sum; otherwise the result is an empty string.
					if (int.TryParse(split[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var chk) && chk == checksum)
						return sb.ToString();

				}

				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}
}
