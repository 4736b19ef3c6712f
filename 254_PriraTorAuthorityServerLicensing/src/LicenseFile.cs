/*
 * Holds one license file's details (name, first-line text, last-write time and seat count) and
 * tracks whether it is missing, duplicated or count-confirmed. The constructor reads the file when
 * given a folder and a name; CheckLicenseFileMatches later compares the stored timestamp and text
 * against the file on disk. ConfirmLicenseCount sets Count once and stores a hash built from the
 * name, text, salt and count. CheckConfirmedCount recomputes that hash, so changing any of those
 * fields after confirmation makes the check fail.
 */
using PriraTor.AuthorityServer.Utils;
using PriraTor.Licensing.Core;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.AuthorityServer.Licensing
{
    public class LicenseFile
    {
        /// <summary>
        /// Mixed into every confirmation hash; changing it makes every stored ConfirmedCount fail
        /// CheckConfirmedCount.
        /// </summary>
        private static string CONFIRM_SALT = "CONFIRM_SALT_PLACEHOLDER";

        readonly ILogger _logger;

        public int FileIndex { get; set; }
        public string FileName { get; set; }
        public string Text { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// An empty or null value means the count has not been confirmed yet.
        /// </summary>
        public string ConfirmedCount { get; set; }
        public DateTime ModDate { get; set; }
        public bool IsDuplicate { get; set; }
        public bool LicenseCountWasReset { get; set; }
        public bool FileIsMissing { get; set; }

        public LicenseFile(ILogger logger, string license_folder = "", string file_name = "")
        {
            _logger = logger;
            FileName = file_name;
            Count = 0;
            IsDuplicate = false;
            LicenseCountWasReset = false;
            FileIsMissing = false;
            // Both values are needed to read the file; otherwise Text and ModDate stay unset until
            // ReadFileDetails is called.
            if (!string.IsNullOrEmpty(license_folder) && !string.IsNullOrEmpty(file_name))
                ReadFileDetails(license_folder);
        }

        private LicenseFile()
        {
            Count = 0;
        }

        public bool ReadFileDetails(string license_folder)
        {
            _logger.LogDebug("ReadFileDetails '{0}'", FileName);
            // Once FileIsMissing is set, later calls skip the disk and return false; nothing here
            // clears the flag.
            if (!FileIsMissing)
            {
                var file_path = Path.Combine(license_folder, FileName);
                if (File.Exists(file_path))
                {
                    ModDate = File.GetLastWriteTimeUtc(file_path);
                    Text = ReadLicenseText(file_path, _logger);
                    // ModDate is set even when the text turns out empty, yet the result is false
                    // in that case.
                    return !string.IsNullOrEmpty(Text);
                }
                else
                {
                    _logger.LogError("License file '{0}' not found", FileName);
                    FileIsMissing = true;
                }
            }
            return false;
        }

        public static string ReadLicenseText(string file_path, ILogger logger)
        {
            try
            {
                var lines = File.ReadAllLines(file_path);
                if (lines.Length > 0)
                {
                    // Only the first line counts. Read errors and empty files both return "", so
                    // callers cannot tell them apart.
                    var text = lines[0].Trim();
                    return text;
                }
                else
                {
                    logger.LogWarning("License file contains no text '{0}'", file_path);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Error reading license file '{0}'", file_path);
            }
            return "";
        }

        internal bool CheckLicenseFileMatches(string license_folder)
        {
            string file_path = Path.Combine(license_folder, FileName);
            if (File.Exists(file_path))
            {
                // Both must match, so rewriting identical text with a new timestamp still counts
                // as a change.
                return File.GetLastWriteTimeUtc(file_path).Equals(ModDate) && (Text == ReadLicenseText(file_path, _logger));
            }
            else
            {
                _logger.LogError("License file '" + FileName + "' not found");
                return false;
            }
        }

        internal void ConfirmLicenseCount(int count)
        {
            // Confirmation happens only once: a second call logs an error and leaves the original
            // Count and hash in place.
            if (string.IsNullOrEmpty(ConfirmedCount))
            {
                Count = count;
                ConfirmedCount = GenerateConfirmedCount();
                _logger.LogInformation($"Confirmed license count for '{FileName}': {count} seats");
            }
            else
            {
                _logger.LogError("License file '" + FileName + "' has already had it's count confirmed");
            }
        }

        public bool CheckConfirmedCount()
        {
            // Example: confirmed with Count 5, then Count is set to 6, so the recomputed hash
            // differs and the result is false.
            return !string.IsNullOrEmpty(ConfirmedCount) ? ConfirmedCount == GenerateConfirmedCount() : false;
        }

        /// <summary>
        /// Confirmation state and text content play no part in this check.
        /// </summary>
        public bool IsValid() => !string.IsNullOrEmpty(FileName) && !FileIsMissing && !IsDuplicate;

        private string GenerateConfirmedCount()
        {
            return $"{FileName}:{Text}:{CONFIRM_SALT}:{Count}".CalculateSha256Hash();
        }

        public DateTimeOffset? GetExpiryDate()
        {
            // If the file was never read, a null Text is passed on.
            var reader = new LicenseReader();
            return reader.GetExpiryDate(Text);
        }
    }
}
