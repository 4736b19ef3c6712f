/*
 * Converts licenses between the PriraTorLicense model and an encrypted text form made of delimited
 * numbers. Encoding packs module switches into bit-flag words on a compact license, writes them as
 * pipe-separated and letter-marked fields, and passes the text to the supplied ILValue to encrypt.
 * Decoding reverses this: it decrypts, splits the text with one regular expression, then runs the
 * compact license through a chain of Load methods that apply level, type, evaluation and
 * creation-date rules before expanding the flags back into per-module switches. The Load methods
 * all fill the same compact license and read the level, type, option flags and Created values set
 * before them, and LoadMainLicense can change level, type and name, so their call order matters.
 * These rules run only while decoding, so a decoded license can differ from the one that was
 * encoded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.Licensing.Models;

namespace PriraTor.Licensing.Core
{
	/// <summary>
	/// Stateless helpers. The only public members are the two conversion methods, the format
	/// constants, the unset-date value and the nested load-options class.
	/// </summary>
	public static class LicenseUtil
	{
		/// <summary>
		/// Quoted slashes and colons are literal, so the text does not change with a culture's own
		/// separators. Created is written with the combined format, and the parser tries that
		/// format before any other.
		/// </summary>
		public const string SYSTEM_DATE_FORMAT = "yyyy'/'MM'/'dd";
		public const string SYSTEM_TIME_FORMAT = "HH':'mm':'ss";
		public const string SYSTEM_DATETIME_FORMAT = SYSTEM_DATE_FORMAT + " " + SYSTEM_TIME_FORMAT;
		/// <summary>
		/// "No date given": the default of PriraTorLicense.Expires and Created.
		/// </summary>
		public static readonly DateTimeOffset UNSET_DATE_TIME = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);

		/// <summary>
		/// Requires a non-null lvalue. The license is not checked or normalised here, so its module
		/// switches are written as they stand, and the decode side later applies its own rules on
		/// top of them.
		/// </summary>
		public static string GetEncryptedLicenseString(ILValue lvalue, PriraTorLicense license_file)
		{
			// The compact form is built first, then serialised, then encrypted by lvalue.
			// GetPriraTorLicense reverses these steps in the opposite order.
			var license_string = LicenseToString(LicenseToCompact(license_file));
			return lvalue.EValue(license_string);
		}

		/// <summary>
		/// Throws NullReferenceException when the decrypted text does not give exactly one regex
		/// match. Throws FormatException when the required main, EDRMS or upload fields are
		/// missing.
		/// </summary>
		public static PriraTorLicense GetPriraTorLicense(ILValue lvalue, string license_text)
		{
			// Decryption runs before parsing, so text that DValue cannot turn back into the
			// expected layout shows up as a failed match or a parse error below.
			var compact_license = LicenseFromString(lvalue.DValue(license_text));
			if (compact_license == null) { throw new NullReferenceException("compact_license is null"); }
			return LicenseFromCompact(compact_license);
		}

		/// <summary>
		/// Returns null unless the text gives exactly one match. The pattern needs four literal
		/// pipes, so the name, expiry, user counts and creation time sit in the pipe-separated
		/// head, and each later field starts with its own one-character marker.
		/// </summary>
		private static PriraTorCompactLicense LicenseFromString(string license_string)
		{
			var compact_license = new PriraTorCompactLicense();

			// Group map: 1 name, 2 expiry, 3 scan-admin users, 4 view-profile users, 5 creation
			// time, 6 '-' main, 7 '+' (never read), 8 '_' EDRMS, 9 '*' upload, 10 '%' routing with
			// inbound limit, 11 '@' KFI, 12 '~' concurrent, 13 ':' instances, 14 ':' (never read),
			// 15 L level, 16 T type, 17 F options, 18 R routing types, 19 D drivers, 20 U second
			// upload word, 21 Q quota pair, 22 B bulk import. Each marker may be followed by one
			// '-' for a negative value, and the name cannot contain a pipe.
			var regex = @"([^|]+)?\|([0-9/]+)?\|([0-9]+)?\|([0-9]+)?\|([0-9/: APM]+)?(--?[0-9]+)?(\+-?[0-9]+)?(_-?[0-9]+)?(\*-?[0-9]+)?(%-?[0-9]+)?(@-?[0-9]+)?(~-?[0-9]+)?(:-?[0-9]+)?(:-?[0-9]+)?(L-?[0-9]+)?(T-?[0-9]+)?(F-?[0-9]+)?(R-?[0-9]+)?(D-?[0-9]+)?(U-?[0-9]+)?(Q-?[0-9]+,-?[0-9]+)?(B-?[0-9]+)?";
			var matches = Regex.Matches(license_string, regex);

			// Groups always holds group 0 for a successful match, so the test that matters is the
			// match count. Two or more matches also end in null.
			if (matches.Count == 1 && matches[0].Groups.Count > 0)
			{
				var licence_groups = matches[0].Groups;
				// Level, type and option flags are read first because every Load call below
				// depends on them. A missing L, T or F marker gives 0.
				compact_license.LicenseLevel = (LicenseLevels)ExtractDelimitedInt32(licence_groups[15], 0);
				compact_license.LicenseType = (LicenseTypes)ExtractDelimitedInt32(licence_groups[16], 0);
				compact_license.OptionFlags = (LicenseOptionFlags)ExtractDelimitedInt32(licence_groups[17], 0);

				// A non-zero T field means the type came from the string. When it is zero,
				// LoadMainLicense works the type out from the licensed name instead.
				var load_options = new LicenseLoadOptions { ExplicitType = (int)compact_license.LicenseType != 0 };

				// LoadMainLicense replaces this value with its own result. Nothing reads the field
				// in between.
				compact_license.MainLicenseFlags = (MainLicenseFlags)ExtractDelimitedInt32(licence_groups[6], 0);
				compact_license.LicensedName = licence_groups[1].Value;
				// If parsing fails, Expires keeps its initial value. The slashes in this format
				// are date separators, and the invariant culture uses '/' for them.
				if (DateTimeOffset.TryParseExact(licence_groups[2].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var date_expires)) { compact_license.Expires = date_expires; }
				// A missing or non-numeric count becomes 0, for this field and the next.
				if (int.TryParse(licence_groups[3].Value, out int int_instances)) { compact_license.ScanAdminUsers = int_instances; } else { compact_license.ScanAdminUsers = 0; }
				if (int.TryParse(licence_groups[4].Value, out int int_viewers)) { compact_license.ViewProfileUsers = int_viewers; } else { compact_license.ViewProfileUsers = 0; }
				// The first format that parses wins. Order: the written format, then day-first and
				// month-first forms with and without an AM/PM designator and with no separator
				// between year and hour, and last a plain TryParse under the current culture,
				// which can read the same text differently on another machine. If all fail,
				// Created stays unchanged, and the date cutoffs below compare against that value.
				if (DateTimeOffset.TryParseExact(licence_groups[5].Value, SYSTEM_DATETIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var date_created) || // several potential date formats
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "d/M/yyyyh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) ||
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "d/MM/yyyyh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) ||
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "M/d/yyyyh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) ||
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "d/M/yyyyh:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) ||
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "d/MM/yyyyh:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) ||
					DateTimeOffset.TryParseExact(licence_groups[5].Value, "M/d/yyyyh:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date_created) || 
					DateTimeOffset.TryParse(licence_groups[5].Value, out date_created)) { compact_license.Created = date_created;  }

				// Order matters: LoadMainLicense may set LicenseLevel, LicenseType and
				// CompleteEvaluation and shorten the name, and the later loaders read those
				// results. Its main-flags field has no default, so a missing '-' field makes
				// int.Parse throw FormatException.
				LoadMainLicense((MainLicenseFlags)ExtractDelimitedInt32(licence_groups[6]), LicenseLevels.Pro, load_options, compact_license);
				// Bulk import falls back to 0 when the B marker is absent.
				LoadBulkImportLicense((BulkImportLicenseFlags)ExtractDelimitedInt32(licence_groups[22], 0), compact_license);
				// EDRMS here and upload on the next line are also read without a default, so their
				// '_' and '*' fields are required.
				LoadEdrmsLicense((EdrmsLicenseFlags)ExtractDelimitedInt32(licence_groups[8]), compact_license);
				// The second upload word comes from the U field and defaults to 0.
				LoadUploadLicense((UploadLicenseFlags)ExtractDelimitedInt32(licence_groups[9]), (UploadLicenseFlags2)ExtractDelimitedInt32(licence_groups[20], 0), compact_license);
				// Routing flags and the inbound limit share the '%' number. The routing types come
				// from the R field.
				LoadRoutingLicense((RoutingLicenseFlags)ExtractDelimitedInt32(licence_groups[10], 0), (RoutingTypesLicenseFlags)ExtractDelimitedInt32(licence_groups[18], 0), compact_license);
				LoadKFILicense((KfiLicenseFlags)ExtractDelimitedInt32(licence_groups[11], 0), compact_license);
				LoadConcurrentLicense(ExtractDelimitedInt32(licence_groups[12], 0), compact_license);
				// A missing ':' field gives 0, which LoadExeInstance raises to 1.
				LoadExeInstance(ExtractDelimitedInt32(licence_groups[13], 0), compact_license);
				LoadScannerDrivers((ScannerManufacturerDriverFlags)ExtractDelimitedInt32(licence_groups[19], 0), compact_license);
				// The Q value keeps its comma, so "Q01,500" arrives as "01,500". An absent group
				// gives an empty string.
				LoadThroughputQuota((ExtractDelimitedString(licence_groups[21]) ?? string.Empty), compact_license);
				return compact_license;
			}
			// A null here makes GetPriraTorLicense throw.
			return null;
		}

		/// <summary>
		/// Drops the one-character field marker, so "L02" becomes "02" and "--998" becomes "-998".
		/// An empty value comes back unchanged, and a null capture gives null.
		/// </summary>
		private static string ExtractDelimitedString(Capture capture)
		{
			return !string.IsNullOrEmpty(capture?.Value) ? capture.Value.Substring(1) : capture?.Value;
		}

		/// <summary>
		/// Without a default the value must parse: int.Parse throws FormatException on the empty
		/// string an absent group gives. With a default, empty or unparsable text returns that
		/// default.
		/// </summary>
		private static int ExtractDelimitedInt32(Capture capture, int? default_invalid_to = null)
		{
			var value = ExtractDelimitedString(capture);
			if (default_invalid_to == null) { return int.Parse(value); }
			if (!int.TryParse(value, out int result)) { return default_invalid_to.GetValueOrDefault(); }
			return result;
		}

		/// <summary>
		/// Cutoff shared by LoadMainLicense and LoadBulkImportLicense. Like the other cutoffs, it
		/// is built with Created's own offset before comparing.
		/// </summary>
		private static readonly DateTime DATE_BULK_IMPORT_WAS_ADDED = new DateTime(2018, 11, 08);

		/// <summary>
		/// True for licenses created before a fixed cutoff. These store evaluation codes and "all"
		/// markers in another form: LoadMainLicense negates their main flags, and the module
		/// loaders compare the bitwise complement of their flags against All.
		/// </summary>
		private static bool UsesPositiveEvalCodes(PriraTorCompactLicense license)
		{
			// Building the cutoff with Created.Offset puts both values at the same offset, so the
			// cutoff falls at midnight in the license's own offset.
			return license.Created < new DateTimeOffset(new DateTime(2007, 5, 28), license.Created.Offset);
		}

		/// <summary>
		/// RUO counts as an evaluation type, both for the Expires option and for complete
		/// evaluation.
		/// </summary>
		private static bool IsAnyEvaluationType(PriraTorCompactLicense license)
		{
			return (license.LicenseType == LicenseTypes.Evaluation || license.LicenseType == LicenseTypes.RUO);
		}

		/// <summary>
		/// Needs both the CompleteEvaluation option and an evaluation type; either one alone gives
		/// false. Used while decoding, and by LicenseToCompact to set do_all.
		/// </summary>
		private static bool IsCompleteEvaluation(PriraTorCompactLicense license)
		{
			return license.OptionFlags.HasFlag(LicenseOptionFlags.CompleteEvaluation) && IsAnyEvaluationType(license);
		}

		private static bool IsPro(PriraTorCompactLicense license)
		{
			return license.LicenseLevel == LicenseLevels.Pro;
		}

		private static bool IsLite(PriraTorCompactLicense license)
		{
			return license.LicenseLevel == LicenseLevels.Lite;
		}

		private static bool IsEvaluation(PriraTorCompactLicense license)
		{
			return license.LicenseType == LicenseTypes.Evaluation;
		}

		private static bool IsProEvaluation(PriraTorCompactLicense license)
		{
			return IsPro(license) && IsEvaluation(license);
		}

		private static bool IsLiteEvaluation(PriraTorCompactLicense license)
		{
			return IsLite(license) && IsEvaluation(license);
		}

		/// <summary>
		/// Chooses level and type when the string gave none, works out the final main flags from
		/// level, evaluation state and creation date, and stores them. It runs first among the
		/// loaders because it may change LicenseLevel, LicenseType, OptionFlags and LicensedName.
		/// </summary>
		private static void LoadMainLicense(MainLicenseFlags main_flags, LicenseLevels default_level, LicenseLoadOptions load_options, PriraTorCompactLicense license)
		{
			if (UsesPositiveEvalCodes(license))
			{
				// Example: a stored 999 negates to -999. As a uint that is 4294966297, and adding
				// 999 wraps to 0, so the test passes. A stored 5 negates to -5, and (uint)-5 + 999
				// wraps to 994, so main_flags keeps its stored value.
				var negated = (MainLicenseFlags)unchecked(-(int)main_flags);
				if (unchecked((uint)negated + 999 <= 1)) { main_flags = negated; } // test for -999 || -998
			}

			// Runs only when there was no T field. The type is then taken from the name, and the
			// level from the main flags.
			if (load_options.ExplicitType == false)
			{
				// An empty name leaves the type at the parsed value of 0.
				if (!string.IsNullOrEmpty(license.LicensedName))
				{
					// Example: "Sample_RUO" becomes "Sample" with type RUO. LastIndexOf finds the
					// suffix's own underscore, so earlier underscores in the name are kept.
					if (license.LicensedName.EndsWith("_RUO", StringComparison.InvariantCulture))
					{
						license.LicensedName = license.LicensedName.Substring(0, license.LicensedName.LastIndexOf("_", StringComparison.InvariantCulture));
						license.LicenseType = LicenseTypes.RUO;
					}
					else if (license.LicensedName.Contains("."))
					{
						// A dot anywhere in the name, as in "a.b", selects CountryUnlimited. Any
						// other non-empty name selects Production.
						license.LicenseType = LicenseTypes.CountryUnlimited;
					}
					else
					{
						license.LicenseType = LicenseTypes.Production;
					}
				}

				// The legacy evaluation codes fix the level. Any other value gives default_level,
				// which the caller passes as Pro.
				switch (main_flags)
				{
					case MainLicenseFlags.LegacyProEvaluation:
						license.LicenseLevel = LicenseLevels.Pro;
						// Uses the type just taken from the name, so the name decides whether the
						// legacy Pro code becomes a complete evaluation.
						if (IsAnyEvaluationType(license))
						{
							// main_flags still holds the legacy code at this point. For a complete
							// evaluation it is replaced by the full set further down.
							license.OptionFlags |= LicenseOptionFlags.CompleteEvaluation;
						}
						break;
					case MainLicenseFlags.LegacyLiteEvaluation:
						license.LicenseLevel = LicenseLevels.Lite;
						// None of the Lite legacy value is kept. Twain is added back later for
						// every Lite license.
						main_flags = MainLicenseFlags.None;
						break;
					default:
						license.LicenseLevel = default_level;
						break;
				}

				if (IsAnyEvaluationType(license))
				{
					// Evaluation and RUO licenses whose type was worked out from the name always
					// get the Expires option.
					license.OptionFlags |= LicenseOptionFlags.Expires;
				}
			}
			else
			{
				// Pro keeps the parsed flags. Every other level starts again from None, and the
				// steps below may then add Twain, BulkImport or BarcodePrinting.
				switch (license.LicenseLevel) // explicitly set in license string
				{
					case LicenseLevels.Pro: // do nothing
						break;
					case LicenseLevels.Lite:
						if (license.Created < new DateTimeOffset(new DateTime(2012, 4, 12), license.Created.Offset))
						{
							main_flags = MainLicenseFlags.None; // Lite was first created on 12-04-2012, revert to original limitations
						}
						else
						{
							main_flags = MainLicenseFlags.None;
						}
						break;
					default:
						main_flags = MainLicenseFlags.None; // These licenses have private & opportunity limitations.
						break;
				}
			}

			// A Pro complete evaluation drops the parsed flags and takes every single-bit value of
			// the enum from SetAllFlags.
			if (IsPro(license) && IsCompleteEvaluation(license))
			{
				// BarcodePrinting can come back at the last check below, which adds it for Pro
				// licenses that still hold Bcr.
				main_flags = Enum<MainLicenseFlags>.SetAllFlags;

				// remove Barcode Printing from eval licenses
				main_flags &= ~MainLicenseFlags.BarcodePrinting;
			}
			else
			{
				// Twain is granted to every Lite license here, and on the next test to any license
				// created before a cutoff, on top of the parsed flags.
				if (IsLite(license))
				{
					main_flags |= MainLicenseFlags.Twain;
				}

				if (license.Created < new DateTimeOffset(new DateTime(2010, 7, 8), license.Created.Offset))
				{
					main_flags |= MainLicenseFlags.Twain;
				}

				// Older licenses gain BulkImport here. For non-Pro levels the next block removes
				// it again, so only Pro keeps it.
				if (license.Created < new DateTimeOffset(DATE_BULK_IMPORT_WAS_ADDED, license.Created.Offset))
				{
					main_flags |= MainLicenseFlags.BulkImport;
				}
			}

			// Runs after all the additions, so no non-Pro license keeps these four modules,
			// whatever the string or the steps above set.
			if (!IsPro(license))
			{
				if (main_flags.HasFlag(MainLicenseFlags.EmailCapture))
				{
					main_flags &= ~MainLicenseFlags.EmailCapture;
				}

				if (main_flags.HasFlag(MainLicenseFlags.OfficeCapture))
				{
					main_flags &= ~MainLicenseFlags.OfficeCapture;
				}

				if (main_flags.HasFlag(MainLicenseFlags.ComplianceSearch))
				{
					main_flags &= ~MainLicenseFlags.ComplianceSearch;
				}

				if (main_flags.HasFlag(MainLicenseFlags.BulkImport))
				{
					main_flags &= ~MainLicenseFlags.BulkImport;
				}
			}

			// Adds BarcodePrinting for Pro licenses with Bcr and for the Recognition level. The
			// first test only keeps a flag that is already set.
			if (main_flags.HasFlag(MainLicenseFlags.BarcodePrinting)
				|| (IsPro(license) && main_flags.HasFlag(MainLicenseFlags.Bcr))
				|| (license.LicenseLevel == LicenseLevels.Recognition))
			{
				main_flags |= MainLicenseFlags.BarcodePrinting;
			}

			// This is the only place the field is written. It replaces the value stored earlier in
			// LicenseFromString.
			license.MainLicenseFlags = main_flags;
		}

		/// <summary>
		/// Non-Pro licenses end with no bulk-import modules. For Pro, a complete evaluation or an
		/// "all" marker expands to every single-bit flag, and licenses older than the bulk-import
		/// cutoff also gain Ftp, Sftp, Imap and Pop3.
		/// </summary>
		private static void LoadBulkImportLicense(BulkImportLicenseFlags bulk_import_flags, PriraTorCompactLicense license)
		{
			if (IsPro(license))
			{
				// For licenses old enough to use the other code form, the complement is compared,
				// so the stored value must be the complement of All to count as "all". The stored
				// flags themselves are not complemented when they are kept.
				if (IsCompleteEvaluation(license)
						|| (UsesPositiveEvalCodes(license) ? ~bulk_import_flags : bulk_import_flags) == BulkImportLicenseFlags.All)
				{
					bulk_import_flags = Enum<BulkImportLicenseFlags>.SetAllFlags;
				}

				if (license.Created < new DateTimeOffset(DATE_BULK_IMPORT_WAS_ADDED, license.Created.Offset))
				{
					bulk_import_flags |= BulkImportLicenseFlags.Ftp;
					bulk_import_flags |= BulkImportLicenseFlags.Sftp;
					bulk_import_flags |= BulkImportLicenseFlags.Imap;
					bulk_import_flags |= BulkImportLicenseFlags.Pop3;
				}
			}
			else
			{
				// Any bulk-import bits in the string are dropped for non-Pro levels.
				bulk_import_flags = BulkImportLicenseFlags.None;
			}

			license.BulkImportLicenseFlags = bulk_import_flags;
		}

		/// <summary>
		/// Uses the same pattern as bulk import. Date cutoffs then add modules to older licenses
		/// that held related ones: Sftp to any older license with some EDRMS module, WorkSite to
		/// ODMA holders, and Authority6 with VelviNixEcm to licenses holding both ODMA and Trim5.
		/// </summary>
		private static void LoadEdrmsLicense(EdrmsLicenseFlags edrms_flags, PriraTorCompactLicense license)
		{
			if (IsPro(license))
			{
				if (IsCompleteEvaluation(license)
						|| (UsesPositiveEvalCodes(license) ? ~edrms_flags : edrms_flags) == EdrmsLicenseFlags.All)
				{
					edrms_flags = Enum<EdrmsLicenseFlags>.SetAllFlags;
				}

				// The None test keeps a license with no EDRMS modules at None.
				if (license.Created < new DateTimeOffset(new DateTime(2011, 10, 26), license.Created.Offset) && edrms_flags != EdrmsLicenseFlags.None)
				{
					edrms_flags |= EdrmsLicenseFlags.Sftp; // TFS 10454
				}

				if (license.Created < new DateTimeOffset(new DateTime(2011, 12, 7), license.Created.Offset) && edrms_flags.HasFlag(EdrmsLicenseFlags.ODMA_DEPRECATED))
				{
					edrms_flags |= EdrmsLicenseFlags.WorkSite; // TFS 10750
				}

				if (license.Created < new DateTimeOffset(new DateTime(2012, 1, 11), license.Created.Offset) && edrms_flags.HasFlag(EdrmsLicenseFlags.ODMA_DEPRECATED) && edrms_flags.HasFlag(EdrmsLicenseFlags.Trim5))
				{
					edrms_flags |= EdrmsLicenseFlags.Authority6; // TFS 11009
					edrms_flags |= EdrmsLicenseFlags.VelviNixEcm; // TFS 11185
				}
			}
			else
			{
				edrms_flags = EdrmsLicenseFlags.None;
			}

			license.EdrmsLicenseFlags = edrms_flags;
		}

		/// <summary>
		/// For a complete evaluation or "all" marker, the full set leaves out Ocr, so Ocr stays off
		/// even if it was stored. Licenses before a cutoff also gain Omr, and non-Pro levels get no
		/// KFI modules.
		/// </summary>
		private static void LoadKFILicense(KfiLicenseFlags kfi_flags, PriraTorCompactLicense license)
		{
			if (IsPro(license))
			{
				if (IsCompleteEvaluation(license)
					|| (UsesPositiveEvalCodes(license) ? ~kfi_flags : kfi_flags) == KfiLicenseFlags.All)
				{
					kfi_flags = Enum<KfiLicenseFlags>.SetAllFlags & ~KfiLicenseFlags.Ocr; // exclude OCR
				}

				if (license.Created < new DateTimeOffset(new DateTime(2009, 9, 3), license.Created.Offset))
				{
					kfi_flags |= KfiLicenseFlags.Omr; // TFS 10814
				}
			}
			else
			{
				kfi_flags = KfiLicenseFlags.None;
			}

			license.KfiLicenseFlags = kfi_flags;
		}

		/// <summary>
		/// Upload uses two flag words. Only the first is tested for "all", but a match fills both,
		/// minus FinancialEdgeNxt and NetDocuments in the second. Older licenses then gain or lose
		/// modules by creation-date cutoffs, and non-Pro levels clear both words.
		/// </summary>
		private static void LoadUploadLicense(UploadLicenseFlags upload_flags, UploadLicenseFlags2 upload_flags2, PriraTorCompactLicense license)
		{
			if (IsPro(license))
			{
				if (IsCompleteEvaluation(license)
						|| (UsesPositiveEvalCodes(license) ? ~upload_flags : upload_flags) == UploadLicenseFlags.All)
				{
					upload_flags = Enum<UploadLicenseFlags>.SetAllFlags;
					upload_flags2 = Enum<UploadLicenseFlags2>.SetAllFlags;

					upload_flags2 &= ~UploadLicenseFlags2.FinancialEdgeNxt;
					upload_flags2 &= ~UploadLicenseFlags2.NetDocuments;
				}

				// Sftp is added only to a license that already has some upload module.
				if (license.Created < new DateTimeOffset(new DateTime(2011, 10, 26), license.Created.Offset) && upload_flags != UploadLicenseFlags.None)
				{
					upload_flags |= UploadLicenseFlags.Sftp; // TFS 10454
				}

				// Authority6 and VelviNixEcm are granted only when both Trim and DocuShare are
				// present.
				if (license.Created < new DateTimeOffset(new DateTime(2012, 1, 11), license.Created.Offset) && upload_flags.HasFlag(UploadLicenseFlags.Trim) && upload_flags.HasFlag(UploadLicenseFlags.DocuShare))
				{
					upload_flags |= UploadLicenseFlags.Authority6; // TFS 11009
					upload_flags |= UploadLicenseFlags.VelviNixEcm; // TFS 11185
				}

				if (license.Created < new DateTimeOffset(new DateTime(2015, 8, 24), license.Created.Offset) && upload_flags.HasFlag(UploadLicenseFlags.Sage300)) // Sage50_v15.4
				{
					// The AND keeps only bits present in All or in the listed modules. It applies
					// to licenses before this cutoff that hold Sage300.
					upload_flags &= UploadLicenseFlags.All | UploadLicenseFlags.Odbc | UploadLicenseFlags.DocuWare | UploadLicenseFlags.Objective | UploadLicenseFlags.WorkSite | UploadLicenseFlags.PriraTorArchiver | UploadLicenseFlags.WebDav; // TFS 16217
				}

				// Licenses before this cutoff lose Sage200 here, and VelviNixFinancials in the
				// next block, even when the string sets them.
				if (license.Created < new DateTimeOffset(new DateTime(2015, 10, 14), license.Created.Offset) && upload_flags.HasFlag(UploadLicenseFlags.Sage200)) // Sage200_v1.2.2
				{
					upload_flags &= ~UploadLicenseFlags.Sage200; // TFS 16429				
				}

				if (license.Created < new DateTimeOffset(new DateTime(2015, 10, 14), license.Created.Offset) && upload_flags.HasFlag(UploadLicenseFlags.VelviNixFinancials))
				{
					upload_flags &= ~UploadLicenseFlags.VelviNixFinancials; // TFS 16428				
				}
			}
			else
			{
				upload_flags = UploadLicenseFlags.None;
				upload_flags2 = UploadLicenseFlags2.None;
			}

			license.UploadLicenseFlags = upload_flags;
			license.UploadLicenseFlags2 = upload_flags2;
		}

		/// <summary>
		/// The '%' field holds the routing flags in its last digit and the inbound limit in the
		/// digits above. This method splits the two and fills the routing types. Non-Pro levels end
		/// with no routing flags, a limit of 0, and no routing types.
		/// </summary>
		private static void LoadRoutingLicense(RoutingLicenseFlags routing_flags, RoutingTypesLicenseFlags routing_type_flags, PriraTorCompactLicense license)
		{
			// One digit, so the multiplier is 10, matching LicenseToString.
			var limit_digits = 2.ToString().Length;

			if (IsPro(license))
			{
				if (IsCompleteEvaluation(license)
						|| (UsesPositiveEvalCodes(license) ? ~routing_flags : routing_flags) == RoutingLicenseFlags.All)
				{
					// Adds an inbound limit of 20 (20 × 10 = 200) on top of every single-bit flag.
					// If those flags total 3, the packed value is 203.
					routing_flags = Enum<RoutingLicenseFlags>.SetAllFlags + (20 * (int)Math.Pow(10, limit_digits));
				}
			}
			else
			{
				routing_flags = RoutingLicenseFlags.None;
				routing_type_flags = RoutingTypesLicenseFlags.None;
			}

			// With no routing flags, only IntegrationServices can remain among the types. With
			// routing flags but no types, every routing type is granted.
			if (routing_flags == RoutingLicenseFlags.None)
			{
				routing_type_flags &= RoutingTypesLicenseFlags.IntegrationServices;
			}
			else if (routing_type_flags == RoutingTypesLicenseFlags.None)
			{
				routing_type_flags = Enum<RoutingTypesLicenseFlags>.SetAllFlags;
			}

			// HasFlag tests the packed number before the limit is removed. Example: 53 with the
			// Inbound bit present gives a limit of 53 / 10 = 5, and after the subtraction below
			// the flags are 3.
			if (routing_flags.HasFlag(RoutingLicenseFlags.Inbound))
			{
				license.InboundRoutingLimit = ((int)routing_flags / (int)Math.Pow(10, limit_digits));
			}
			else
			{
				license.InboundRoutingLimit = 0;
			}

			// Without Inbound the limit is 0 and nothing is subtracted, so the packed number is
			// stored whole.
			routing_flags -= ((int)Math.Pow(10, limit_digits) * license.InboundRoutingLimit);

			license.RoutingLicenseFlags = routing_flags;
			license.RoutingTypesLicenseFlags = routing_type_flags;
		}

		private static void LoadConcurrentLicense(int concurrent_limit, PriraTorCompactLicense license)
		{
			// Only Pro and Lite keep a concurrent limit; every other level gets 0.
			if (IsPro(license) || IsLite(license)) { license.ConcurrentLimit = concurrent_limit; }
			else { license.ConcurrentLimit = 0; }
		}

		private static void LoadExeInstance(int licensed_instance, PriraTorCompactLicense license)
		{
			try
			{
				// Pro takes the absolute value with a floor of 1, so 0 becomes 1 and -3 becomes 3.
				// Every other level gets 1.
				if (IsPro(license)) { license.LicensedInstances = Math.Max(1, Math.Abs(licensed_instance)); }
				else { license.LicensedInstances = 1; } // default is 1
			}
			catch { /* ignore exceptions, as there may be no int value at the end of the licence string */ }
		}

		private static void LoadScannerDrivers(ScannerManufacturerDriverFlags driver_flags, PriraTorCompactLicense license)
		{
			// An absent or zero D field, or a complete evaluation, gives the fixed set of six
			// driver families. Any other value is stored as given.
			if (driver_flags == ScannerManufacturerDriverFlags.None || IsCompleteEvaluation(license)) // default to included if not appropriately licensed
			{
				driver_flags = ScannerManufacturerDriverFlags.VelnetoDrivers | ScannerManufacturerDriverFlags.CanonDrivers | ScannerManufacturerDriverFlags.FujitsuDrivers | ScannerManufacturerDriverFlags.AvisionDrivers | ScannerManufacturerDriverFlags.HPDrivers | ScannerManufacturerDriverFlags.EpsonDrivers;
			}
			license.ScannerManufacturerDrivers = driver_flags;
		}

		private static void LoadThroughputQuota(string license_value, PriraTorCompactLicense license)
		{
			// The TryParse filter runs first, so int.Parse on the parts that remain cannot throw.
			var usages = license_value.Split(',').Where(s => int.TryParse(s, out _)).Select(s => int.Parse(s)).ToList();
			// Example: "01,500" gives type 1 and quota 500, and an empty value gives type Both and
			// quota 0. Parts that are not integers are dropped before indexing, so "x,7" gives
			// type 7 and quota 0.
			license.ThroughputQuotaTypes = (ThroughputQuotaTypes)(usages.Count > 0 ? usages[0] : (int)ThroughputQuotaTypes.Both);
			license.ThroughputQuota = usages.Count > 1 ? usages[1] : 0;
		}

		/// <summary>
		/// Writes the layout that LicenseFromString's pattern reads. Numbers are zero-padded, and a
		/// negative number keeps its sign after the marker: main flags of -998 become "--998",
		/// which the pattern allows.
		/// </summary>
		private static string LicenseToString(PriraTorCompactLicense license)
		{
			var license_string = new StringBuilder();

			license_string.Append(license.LicensedName);
			license_string.Append('|');
			// Only the date part of Expires is kept, and the parser reads it back day-first.
			license_string.Append(license.Expires.ToString("dd'/'MM'/'yyyy"));
			license_string.Append('|');
			license_string.Append(license.ScanAdminUsers);
			license_string.Append('|');
			license_string.Append(license.ViewProfileUsers);
			license_string.Append('|');
			// Must contain no '-', '|' or letters other than A, P and M. Group 5 allows only
			// digits, slashes, colons, spaces and those letters, and the '-' marks where the field
			// ends.
			license_string.Append(license.Created.ToString(SYSTEM_DATETIME_FORMAT));
			license_string.Append('-');
			license_string.Append(((int)license.MainLicenseFlags).ToString("000"));
			license_string.Append('+');
			// The '+' field is always "000". The parser matches it as group 7 and never reads it.
			license_string.Append("000");
			license_string.Append('_');
			license_string.Append(((int)license.EdrmsLicenseFlags).ToString("000"));
			license_string.Append('*');
			license_string.Append(((int)license.UploadLicenseFlags).ToString("000"));
			license_string.Append('%');

			var limit_digits = 2.ToString().Length; // number of digits needed to save a bit value (0 or 1)
			// Example: routing flags 3 with an inbound limit of 5 give 3 + 10 × 5 = 53, written
			// "000053". LoadRoutingLicense splits by dividing by 10, so only flag values below 10
			// come back intact.
			var combined_value = (int)license.RoutingLicenseFlags + ((int)Math.Pow(10, limit_digits) * license.InboundRoutingLimit);
			license_string.Append(combined_value.ToString("000000"));

			license_string.Append('@');
			license_string.Append(((int)license.KfiLicenseFlags).ToString("000"));
			license_string.Append('~');
			license_string.Append(license.ConcurrentLimit.ToString("000"));
			license_string.Append(':');
			// Read back as group 13. The "00" after the next colon is group 14 and is never read.
			license_string.Append(license.LicensedInstances.ToString("00"));
			license_string.Append(':');
			license_string.Append("00"); // for future use
			license_string.Append('L');
			// L, T and F are read first when decoding. A non-zero T stops LoadMainLicense from
			// working the type out from the name.
			license_string.Append(((int)license.LicenseLevel).ToString("00"));
			license_string.Append('T');
			license_string.Append(((int)license.LicenseType).ToString("00"));
			license_string.Append('F');
			license_string.Append(((int)license.OptionFlags).ToString("00"));
			license_string.Append('R');
			license_string.Append(((int)license.RoutingTypesLicenseFlags).ToString("00"));
			license_string.Append('D');
			license_string.Append(((int)license.ScannerManufacturerDrivers).ToString("00"));
			license_string.Append('U');
			license_string.Append(((int)license.UploadLicenseFlags2).ToString("000"));
			license_string.Append('Q');
			// Two numbers share one marker; LoadThroughputQuota splits them on the comma.
			license_string.Append(((int)license.ThroughputQuotaTypes).ToString("00"));
			license_string.Append(',');
			license_string.Append(license.ThroughputQuota.ToString("000"));
			license_string.Append('B');
			license_string.Append(((int)license.BulkImportLicenseFlags).ToString("000"));

			return license_string.ToString();
		}

		/// <summary>
		/// Copies the scalar fields and expands each compact flag word into per-module switches. No
		/// rules are applied here, so it relies on the Load methods having run. A null name becomes
		/// an empty string.
		/// </summary>
		private static PriraTorLicense LicenseFromCompact(PriraTorCompactLicense compact_license)
		{
			var reconstructed_license = new PriraTorLicense
			{
				LicensedName = compact_license.LicensedName ?? string.Empty,
				LicenseLevel = compact_license.LicenseLevel,
				LicenseType = compact_license.LicenseType,
				LicensedInstances = compact_license.LicensedInstances,
				Expires = compact_license.Expires,
				Created = compact_license.Created,
				ScanAdminUsers = compact_license.ScanAdminUsers,
				ConcurrentLimit = compact_license.ConcurrentLimit,
			};
			var option_flags = compact_license.OptionFlags;
			// Every non-Production type expires, whatever the flag says. A Production license
			// expires only when the Expires flag is set.
			reconstructed_license.Options.Expires = compact_license.LicenseType != LicenseTypes.Production || option_flags.HasFlag(LicenseOptionFlags.Expires);
			// Unlike IsCompleteEvaluation, this reports complete evaluation only for the
			// Evaluation type, never for RUO.
			reconstructed_license.Options.CompleteEvaluation = compact_license.LicenseType == LicenseTypes.Evaluation && option_flags.HasFlag(LicenseOptionFlags.CompleteEvaluation);

			var main_flags = compact_license.MainLicenseFlags;
			// Each switch is just the presence of its bit. Bits with no switch here are not
			// carried into the model.
			reconstructed_license.Main.BulkImport = main_flags.HasFlag(MainLicenseFlags.BulkImport);
			reconstructed_license.Main.Edrms = main_flags.HasFlag(MainLicenseFlags.Edrms);
			reconstructed_license.Main.Kfi = main_flags.HasFlag(MainLicenseFlags.Kfi);
			reconstructed_license.Main.Bcr = main_flags.HasFlag(MainLicenseFlags.Bcr);
			reconstructed_license.Main.Upload = main_flags.HasFlag(MainLicenseFlags.Upload);
			reconstructed_license.Main.Routing = main_flags.HasFlag(MainLicenseFlags.Routing);
			reconstructed_license.Main.Audit = main_flags.HasFlag(MainLicenseFlags.Audit);
			reconstructed_license.Main.AdvancedOcr = main_flags.HasFlag(MainLicenseFlags.AdvancedOcr);
			reconstructed_license.Main.CostRecovery = main_flags.HasFlag(MainLicenseFlags.CostRecovery);
			reconstructed_license.Main.Isis = main_flags.HasFlag(MainLicenseFlags.Isis);
			reconstructed_license.Main.Twain = main_flags.HasFlag(MainLicenseFlags.Twain);
			reconstructed_license.Main.EmailCapture = main_flags.HasFlag(MainLicenseFlags.EmailCapture);
			reconstructed_license.Main.OfficeCapture = main_flags.HasFlag(MainLicenseFlags.OfficeCapture);
			reconstructed_license.Main.BarcodePrinting = main_flags.HasFlag(MainLicenseFlags.BarcodePrinting);
			reconstructed_license.Main.ComplianceSearch = main_flags.HasFlag(MainLicenseFlags.ComplianceSearch);

			var bulk_import_flags = compact_license.BulkImportLicenseFlags;
			// Bulk-import switches, one per module key, each read from a single bit.
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.ThirdPartyConnectors].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.ThirdPartyConnectors);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.AzureBlobStorage].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.AzureBlobStorage);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Box].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Box);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Dropbox].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Dropbox);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Ftp].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Ftp);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.GoogleDrive].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.GoogleDrive);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.HpeContentManager].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.HpeContentManager);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Imap].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Imap);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.MicrosoftOffice365Outlook].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.MicrosoftOffice365Outlook);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.MicrosoftOneDrive].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.MicrosoftOneDrive);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Objective].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Objective);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Odbc].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Odbc);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Peppol].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Peppol);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Pop3].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Pop3);
			reconstructed_license.BulkImport.Licenses[BulkImportModuleLicenses.Sftp].Enabled = bulk_import_flags.HasFlag(BulkImportLicenseFlags.Sftp);

			var edrms_flags = compact_license.EdrmsLicenseFlags;
			// EDRMS switches, read the same way from the EDRMS word.
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Alfresco].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Alfresco);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.AltusEcm].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.AltusEcm);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.AzureBlobStorage].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.AzureBlobStorage);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Authority6].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Authority6);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.DocuShare].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.DocuShare);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Box].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Box);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.LanlaRio].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.LanlaRio);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Dropbox].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Dropbox);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.GoogleDrive].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.GoogleDrive);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Trim5].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Trim5);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.WorkSite].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.WorkSite);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.InforPathway].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.InforPathway);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Laserfiche].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Laserfiche);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.CyviRel].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.CyviRel);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.InfoXpert].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.InfoXpert);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.MicrosoftOffice365Outlook].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.MicrosoftOffice365Outlook);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.MicrosoftOneDrive].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.MicrosoftOneDrive);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Objective].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Objective);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.LiveLink].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.LiveLink);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.PowerDocs].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.PowerDocs);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Sftp].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Sftp);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.SharePoint].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.SharePoint);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.VelviNixEcm].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.VelviNixEcm);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.Therefore].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.Therefore);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.ThirdPartyPlugins].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.ThirdPartyPlugins);
			reconstructed_license.Edrms.Licenses[EdrmsModuleLicenses.WebDav].Enabled = edrms_flags.HasFlag(EdrmsLicenseFlags.WebDav);

			var kfi_flags = compact_license.KfiLicenseFlags;
			// KFI switches. An Ocr bit removed by LoadKFILicense shows here as disabled.
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.Icr].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.Icr);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.Ocr].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.Ocr);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.Discovery].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.Discovery);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.FormsRecognition].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.FormsRecognition);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.Omr].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.Omr);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.Micr].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.Micr);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.LineItems].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.LineItems);
			reconstructed_license.Kfi.Licenses[KfiModuleLicenses.LineMarkRecognition].Enabled = kfi_flags.HasFlag(KfiLicenseFlags.LineMarkRecognition);

			var upload_flags = compact_license.UploadLicenseFlags;
			var upload_flags2 = compact_license.UploadLicenseFlags2;
			// Upload modules are spread over two flag words. Each switch reads the word that holds
			// its bit, and LicenseToCompact must write to the same word.
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Aconex].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Aconex);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Alfresco].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Alfresco);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.AltusEcm].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.AltusEcm);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.AzureBlobStorage].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.AzureBlobStorage);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.BlackbaudPayments].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.BlackbaudPayments);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Authority6].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Authority6);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.CsvCreater].Enabled = upload_flags.HasFlag(UploadLicenseFlags.CsvCreater);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.DocumentSplitter].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.DocumentSplitter);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.DocuShare].Enabled = upload_flags.HasFlag(UploadLicenseFlags.DocuShare);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.DocuWare].Enabled = upload_flags.HasFlag(UploadLicenseFlags.DocuWare);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Box].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Box);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.LanlaRio].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.LanlaRio);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Dropbox].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Dropbox);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Norvetra].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Norvetra);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.PriraTorArchiver].Enabled = upload_flags.HasFlag(UploadLicenseFlags.PriraTorArchiver);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.FinancialEdgeNxt].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.FinancialEdgeNxt);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.GoogleDrive].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.GoogleDrive);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Trim].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Trim);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.WorkSite].Enabled = upload_flags.HasFlag(UploadLicenseFlags.WorkSite);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.InforPathway].Enabled = upload_flags.HasFlag(UploadLicenseFlags.InforPathway);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Laserfiche].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Laserfiche);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Leap].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Leap);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.ZalsaRenAffinity].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.ZalsaRenAffinity);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.CyviRel].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.CyviRel);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.InfoXpert].Enabled = upload_flags.HasFlag(UploadLicenseFlags.InfoXpert);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.MerchantWarrior].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.MerchantWarrior);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.MicrosoftOffice365Outlook].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.MicrosoftOffice365Outlook);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.MicrosoftOneDrive].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.MicrosoftOneDrive);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.MyobAccountRight].Enabled = upload_flags.HasFlag(UploadLicenseFlags.MyobAccountRight);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.NetDocuments].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.NetDocuments);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Objective].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Objective);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Odbc].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Odbc);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.OfficeBase].Enabled = upload_flags.HasFlag(UploadLicenseFlags.OfficeBase);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.LiveLink].Enabled = upload_flags.HasFlag(UploadLicenseFlags.LiveLink);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.PowerDOCS].Enabled = upload_flags.HasFlag(UploadLicenseFlags.PowerDOCS);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.PaperSave].Enabled = upload_flags.HasFlag(UploadLicenseFlags.PaperSave);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Paydock].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Paydock);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.IxmeVex].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.IxmeVex);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.TalnoRel].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.TalnoRel);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.PropertyMe].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.PropertyMe);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.RaisersEdge].Enabled = upload_flags.HasFlag(UploadLicenseFlags.RaisersEdge);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Redbrick].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Redbrick);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Sage200].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Sage200);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Sage300].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Sage300);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Sftp].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Sftp);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Sharepoint].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Sharepoint);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Melviria].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.Melviria);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Smtp].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Smtp);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.ZenviNix].Enabled = upload_flags2.HasFlag(UploadLicenseFlags2.ZenviNix);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.VelviNixEcm].Enabled = upload_flags.HasFlag(UploadLicenseFlags.VelviNixEcm);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.VelviNixFinancials].Enabled = upload_flags.HasFlag(UploadLicenseFlags.VelviNixFinancials);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Therefore].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Therefore);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.ThirdPartyPlugins].Enabled = upload_flags.HasFlag(UploadLicenseFlags.ThirdPartyPlugins);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.WebDav].Enabled = upload_flags.HasFlag(UploadLicenseFlags.WebDav);
			reconstructed_license.Upload.Licenses[UploadModuleLicenses.Xero].Enabled = upload_flags.HasFlag(UploadLicenseFlags.Xero);

			var routing_flags = compact_license.RoutingLicenseFlags;
			var routing_type_flags = compact_license.RoutingTypesLicenseFlags;
			// The Inbound bit has no switch of its own; inbound routing shows only through
			// InboundLimit. IntegrationServices is taken from the routing types and placed under
			// Main.
			reconstructed_license.Routing.InboundLimit = compact_license.InboundRoutingLimit;
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.Outbound].Enabled = routing_flags.HasFlag(RoutingLicenseFlags.Outbound);
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.FolderConversion].Enabled = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.FolderConversion);
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.RouteUsingBcr].Enabled = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.RouteUsingBcr);
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.RouteUsingOcr].Enabled = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.RouteUsingOcr);
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.RouteUsingKfi].Enabled = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.RouteUsingKfi);
			reconstructed_license.Routing.Licenses[RoutingModuleLicenses.RouteToUpload].Enabled = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.RouteToUpload);
			reconstructed_license.Main.IntegrationServices = routing_type_flags.HasFlag(RoutingTypesLicenseFlags.IntegrationServices);

			reconstructed_license.Throughput.QuotaType = compact_license.ThroughputQuotaTypes;
			reconstructed_license.Throughput.Quota = compact_license.ThroughputQuota;
			return reconstructed_license;
		}

		/// <summary>
		/// Inverse of LicenseFromCompact. With do_all it sets every mapped bit whatever the
		/// switches say. None of the decode rules run here, so a Pro complete evaluation written
		/// with Ocr loses Ocr when LoadKFILicense reads it back.
		/// </summary>
		private static PriraTorCompactLicense LicenseToCompact(PriraTorLicense license)
		{
			var compact_license = new PriraTorCompactLicense
			{
				LicensedName = license.LicensedName,
				LicenseLevel = license.LicenseLevel,
				LicenseType = license.LicenseType,
				LicensedInstances = license.LicensedInstances,
				Expires = license.Expires,
				Created = license.Created,
				ScanAdminUsers = license.ScanAdminUsers,
				ConcurrentLimit = license.ConcurrentLimit
			};

			// OptionFlags starts from the compact license's initial value and gains only these two
			// bits.
			if (license.Options.CompleteEvaluation)
			{
				compact_license.OptionFlags |= LicenseOptionFlags.CompleteEvaluation;
			}
			if (license.Options.Expires)
			{
				compact_license.OptionFlags |= LicenseOptionFlags.Expires;
			}

			// Depends on OptionFlags and LicenseType set above, so it must come after them.
			var do_all = IsCompleteEvaluation(compact_license);

			// Main module bits: each one is set when do_all is true or its switch is on.
			if (do_all || license.Main.BulkImport)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.BulkImport;
			}
			if (do_all || license.Main.Edrms)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Edrms;
			}
			if (do_all || license.Main.Kfi)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Kfi;
			}
			if (do_all || license.Main.Bcr)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Bcr;
			}
			if (do_all || license.Main.Upload)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Upload;
			}
			if (do_all || license.Main.Routing)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Routing;
			}
			if (do_all || license.Main.Audit)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Audit;
			}
			if (do_all || license.Main.AdvancedOcr)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.AdvancedOcr;
			}
			if (do_all || license.Main.CostRecovery)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.CostRecovery;
			}
			if (do_all || license.Main.Isis)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Isis;
			}
			if (do_all || license.Main.Twain)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.Twain;
			}
			if (do_all || license.Main.EmailCapture)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.EmailCapture;
			}
			if (do_all || license.Main.OfficeCapture)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.OfficeCapture;
			}
			if (do_all || license.Main.BarcodePrinting)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.BarcodePrinting;
			}
			if (do_all || license.Main.ComplianceSearch)
			{
				compact_license.MainLicenseFlags |= MainLicenseFlags.ComplianceSearch;
			}

			// Bulk-import bits, set the same way.
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.ThirdPartyConnectors].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.ThirdPartyConnectors;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.AzureBlobStorage].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.AzureBlobStorage;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Box].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Box;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Dropbox].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Dropbox;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Ftp].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Ftp;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.GoogleDrive].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.GoogleDrive;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.HpeContentManager].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.HpeContentManager;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Imap].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Imap;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.MicrosoftOffice365Outlook].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.MicrosoftOffice365Outlook;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.MicrosoftOneDrive].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.MicrosoftOneDrive;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Objective].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Objective;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Odbc].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Odbc;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Peppol].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Peppol;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Pop3].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Pop3;
			}
			if (do_all || license.BulkImport.Licenses[BulkImportModuleLicenses.Sftp].Enabled)
			{
				compact_license.BulkImportLicenseFlags |= BulkImportLicenseFlags.Sftp;
			}


			// EDRMS bits, set the same way.
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Alfresco].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Alfresco;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.AltusEcm].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.AltusEcm;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.AzureBlobStorage].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.AzureBlobStorage;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Authority6].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Authority6;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.DocuShare].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.DocuShare;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Box].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Box;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.LanlaRio].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.LanlaRio;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Dropbox].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Dropbox;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.GoogleDrive].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.GoogleDrive;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Trim5].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Trim5;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.WorkSite].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.WorkSite;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.InforPathway].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.InforPathway;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Laserfiche].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Laserfiche;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.CyviRel].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.CyviRel;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.InfoXpert].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.InfoXpert;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.MicrosoftOffice365Outlook].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.MicrosoftOffice365Outlook;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.MicrosoftOneDrive].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.MicrosoftOneDrive;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Objective].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Objective;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.LiveLink].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.LiveLink;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.PowerDocs].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.PowerDocs;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Sftp].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Sftp;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.SharePoint].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.SharePoint;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.VelviNixEcm].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.VelviNixEcm;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.Therefore].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.Therefore;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.ThirdPartyPlugins].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.ThirdPartyPlugins;
			}
			if (do_all || license.Edrms.Licenses[EdrmsModuleLicenses.WebDav].Enabled)
			{
				compact_license.EdrmsLicenseFlags |= EdrmsLicenseFlags.WebDav;
			}


			// KFI bits. Ocr is written here too, even though decoding removes it for complete
			// evaluations.
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.Icr].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.Icr;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.Ocr].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.Ocr;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.Discovery].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.Discovery;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.FormsRecognition].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.FormsRecognition;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.Omr].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.Omr;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.Micr].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.Micr;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.LineItems].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.LineItems;
			}
			if (do_all || license.Kfi.Licenses[KfiModuleLicenses.LineMarkRecognition].Enabled)
			{
				compact_license.KfiLicenseFlags |= KfiLicenseFlags.LineMarkRecognition;
			}


			// Upload bits go into whichever of the two words LicenseFromCompact reads for that
			// module.
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Aconex].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Aconex;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Alfresco].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Alfresco;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.AltusEcm].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.AltusEcm;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.AzureBlobStorage].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.AzureBlobStorage;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.BlackbaudPayments].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.BlackbaudPayments;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Authority6].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Authority6;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.CsvCreater].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.CsvCreater;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.DocumentSplitter].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.DocumentSplitter;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.DocuShare].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.DocuShare;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.DocuWare].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.DocuWare;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Box].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Box;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.LanlaRio].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.LanlaRio;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Dropbox].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Dropbox;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Norvetra].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Norvetra;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.PriraTorArchiver].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.PriraTorArchiver;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.FinancialEdgeNxt].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.FinancialEdgeNxt;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.GoogleDrive].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.GoogleDrive;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Trim].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Trim;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.WorkSite].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.WorkSite;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.InforPathway].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.InforPathway;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Laserfiche].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Laserfiche;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Leap].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Leap;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.ZalsaRenAffinity].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.ZalsaRenAffinity;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.CyviRel].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.CyviRel;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.InfoXpert].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.InfoXpert;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.MerchantWarrior].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.MerchantWarrior;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.MicrosoftOffice365Outlook].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.MicrosoftOffice365Outlook;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.MicrosoftOneDrive].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.MicrosoftOneDrive;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.MyobAccountRight].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.MyobAccountRight;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.NetDocuments].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.NetDocuments;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Objective].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Objective;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Odbc].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Odbc;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.OfficeBase].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.OfficeBase;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.LiveLink].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.LiveLink;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.PowerDOCS].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.PowerDOCS;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.PaperSave].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.PaperSave;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Paydock].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Paydock;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.IxmeVex].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.IxmeVex;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.TalnoRel].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.TalnoRel;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.PropertyMe].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.PropertyMe;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.RaisersEdge].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.RaisersEdge;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Redbrick].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Redbrick;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Sage200].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Sage200;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Sage300].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Sage300;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Sftp].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Sftp;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Sharepoint].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Sharepoint;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Melviria].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.Melviria;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Smtp].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Smtp;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.ZenviNix].Enabled)
			{
				compact_license.UploadLicenseFlags2 |= UploadLicenseFlags2.ZenviNix;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.VelviNixEcm].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.VelviNixEcm;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.VelviNixFinancials].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.VelviNixFinancials;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Therefore].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Therefore;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.ThirdPartyPlugins].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.ThirdPartyPlugins;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.WebDav].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.WebDav;
			}
			if (do_all || license.Upload.Licenses[UploadModuleLicenses.Xero].Enabled)
			{
				compact_license.UploadLicenseFlags |= UploadLicenseFlags.Xero;
			}

			// Inbound is set from the limit alone: a limit of 0 leaves it clear unless do_all is
			// true, and when decoding a clear Inbound bit gives a limit of 0.
			compact_license.InboundRoutingLimit = license.Routing.InboundLimit;
			if (do_all || compact_license.InboundRoutingLimit > 0) { compact_license.RoutingLicenseFlags |= RoutingLicenseFlags.Inbound; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.Outbound].Enabled) { compact_license.RoutingLicenseFlags |= RoutingLicenseFlags.Outbound; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.FolderConversion].Enabled) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.FolderConversion; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.RouteUsingBcr].Enabled) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.RouteUsingBcr; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.RouteUsingOcr].Enabled) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.RouteUsingOcr; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.RouteUsingKfi].Enabled) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.RouteUsingKfi; }
			if (do_all || license.Routing.Licenses[RoutingModuleLicenses.RouteToUpload].Enabled) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.RouteToUpload; }
			// IntegrationServices is stored among the routing types, which is where
			// LicenseFromCompact reads it.
			if (do_all || license.Main.IntegrationServices) { compact_license.RoutingTypesLicenseFlags |= RoutingTypesLicenseFlags.IntegrationServices; }

			// The quota type and amount go into the Q field unchanged.
			compact_license.ThroughputQuotaTypes = license.Throughput.QuotaType;
			compact_license.ThroughputQuota = license.Throughput.Quota;
			return compact_license;
		}

		/// <summary>
		/// SetAllFlags ORs together the enum's defined values that are positive and either 1 or
		/// even. Values 0, 1, 2, 4, 8 and 15 give 1 | 2 | 4 | 8 = 15. Odd composites such as 15 and
		/// negative values are left out, and Cast&lt;int&gt; needs an int-backed enum.
		/// </summary>
		private static class Enum<T> where T : Enum
		{
			public static T SetAllFlags
			{
				get
				{
					// Enum.Parse on the numeric text returns the combined value even when no
					// member has that exact number.
					return (T)Enum.Parse(typeof(T), Enum.GetValues(typeof(T)).Cast<int>().Where(v => v > 0 && (v % 2 == 0 || v == 1)).Aggregate(0, (total, next) => total |= next).ToString(CultureInfo.InvariantCulture));
				}
			}
		}

		/// <summary>
		/// Carries parser state into LoadMainLicense. ExplicitType is true when the T field is
		/// non-zero.
		/// </summary>
		public class LicenseLoadOptions
		{
			public bool ExplicitType { get; set; }
		}
	}
}
