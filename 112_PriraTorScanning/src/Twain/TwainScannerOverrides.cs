namespace PriraTor.Scanning.Twain
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Logging.Abstractions;

    /// <summary>
    /// Maps the scanner name reported by TWAIN to a ScannerModels value and exposes per-model quirk
    /// flags. The model is fixed when the object is built.
    /// </summary>
    internal class TwainScannerOverrides
    {
        private readonly ILogger _logger;

        internal TwainScannerOverrides() : this(NullLogger.Instance)
        {
        }

        internal TwainScannerOverrides(ILogger logger)
        {
            _logger = logger;
            // Without a scanner name every Is* flag is false and no capability is treated as
            // unsafe.
            ScannerModel = ScannerModels.Unknown;
        }

        internal TwainScannerOverrides(string scanner_name)
            : this(scanner_name, NullLogger.Instance)
        {
        }

        internal TwainScannerOverrides(string scanner_name, ILogger logger)
        {
            _logger = logger;
            // A name that matches no pattern, or one that makes the matching throw, gives Unknown.
            ScannerModel = ScannerNameToModel(scanner_name);
        }

        public ScannerModels ScannerModel { get; }

        // Used for Brother ADS scanners which don't seem to like our reloading of the DLL for some reason?
        public bool IsBrotherAdsSeries => ScannerModel == ScannerModels.BrotherAdsSeries;

        // used for Brother PDS scanners - they may be revealing more TWAIN bugs that we haven't seen before
        // until we can confirm or fix it, we need to apply some overrides to make it work again
        public bool IsBrotherPdsSeries => ScannerModel == ScannerModels.BrotherPdsSeries;

        public bool IsHpScanJetSeries => ScannerModel == ScannerModels.HpScanJetSeries;

        // Used for Velneto i600 series scanners
        // NOTE: the latest i200 series (V7.2.1.21, 7.2.2.26) driver has no problems running through our TwainScanner class opposed to the i600 series
        //       so we need to exclude i600 series scanners from the is_velneto_iseries() check during set_scanner_profile_params()
        public bool IsVelnetoI600Series => ScannerModel == ScannerModels.VelnetoI600Series;

        public bool IsRicohTypeSeries => ScannerModel == ScannerModels.RicohTypeSeries;

        public bool IsRicohIsSeries => ScannerModel == ScannerModels.RicohIsSeries;

        /// <summary>
        /// Also true for the i200 and i600 models, so code that must treat i600 differently has to
        /// test IsVelnetoI600Series before this flag.
        /// </summary>
        public bool IsVelnetoISeries => IsVelnetoI200Series || IsVelnetoI600Series ||
            ScannerModel == ScannerModels.VelnetoISeries;

        // Used for Velneto i200 series smart touch scanners
        // because of changed behaviour to i600 series driver, some scanners need to be treated differently
        // that is why current driver version was checked inside some methods
        public bool IsVelnetoI200Series => ScannerModel == ScannerModels.VelnetoI200Series;

        /// <summary>
        /// Covers both Fujitsu driver types; use IsFujitsuPaperStreamIpDriver to tell them apart.
        /// </summary>
        public bool IsFujitsuFiSeries => ScannerModel == ScannerModels.FujitsuFiSeriesLegacy ||
                ScannerModel == ScannerModels.FujitsuFiSeriesPaperStreamIp;

        public bool IsFujitsuPaperStreamIpDriver => ScannerModel == ScannerModels.FujitsuFiSeriesPaperStreamIp;

        public bool IsCanonDrSeries => ScannerModel == ScannerModels.CanonDrSeries;

        public bool IsAvisionAvSeries => ScannerModel == ScannerModels.AvisionAvSeries;

        public bool IsEpsonSupportedSeries => IsEpsonGt50Series ||
            IsEpsonDs5500Series || IsEpsonDs50000Series;

        public bool IsEpsonGt50Series => ScannerModel == ScannerModels.EpsonGt50Series;

        public bool IsEpsonDs5500Series => ScannerModel == ScannerModels.EpsonDs5500Series;

        public bool IsEpsonDs50000Series => ScannerModel == ScannerModels.EpsonDs50000Series;

        public bool IsPanasonicKvSeries => ScannerModel == ScannerModels.PanasonicKvSeries;

        public bool IsXeroxDocuMateSeries => ScannerModel == ScannerModels.XeroxDocuMate;

        /// <summary>
        /// Models listed here need the legacy data source manager; SetDsmVersion receives these
        /// overrides when it chooses the version.
        /// </summary>
        public bool RequiresLegacyDataSourceManager =>
            IsBrotherAdsSeries || IsHpScanJetSeries || IsVelnetoI600Series ||
            IsRicohIsSeries || IsRicohTypeSeries;

        /// <summary>
        /// HP ScanJet reports busy for the whole scan, so the online check would reject it.
        /// </summary>
        public bool SkipDeviceOnlineCheck => IsHpScanJetSeries;

        // for matching the first part of the scanner name reported by the TWAIN driver
        private ScannerModels ScannerNameToModel(string scanner_name)
        {
            try
            {
                // The first matching pattern wins, so the order of these checks matters. Most
                // patterns are unanchored and can match anywhere in the name.
                if (Regex.IsMatch(scanner_name, "Brother ADS", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.BrotherAdsSeries;
                }

                if (Regex.IsMatch(scanner_name, "Brother PDS", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.BrotherPdsSeries;
                }

                if (Regex.IsMatch(scanner_name, "HP ScanJet", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.HpScanJetSeries;
                }

                // i600 and i200 must be tested before the general "Scanner: [iS]" pattern, which
                // would also match them. "( |$)" stops names like "i6000" from matching here.
                if (Regex.IsMatch(scanner_name, "(Velneto|Alaris) Scanner: i600( |$)", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.VelnetoI600Series;
                }

                // test smart touch first
                if (Regex.IsMatch(scanner_name, "(Velneto|Alaris) Scanner: i200( |$)", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.VelnetoI200Series;
                }

                if (Regex.IsMatch(scanner_name, "(Velneto|Alaris) Scanner: [iS]", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.VelnetoISeries;
                }

                // This is the only anchored pattern: the name must start with "Type" or "Wide
                // Type", then an optional "C", then 3 to 5 digits, for example "TypeC1234".
                if (Regex.IsMatch(scanner_name, "^(Wide )?TypeC?[0-9]{3,5}", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.RicohTypeSeries;
                }

                if (Regex.IsMatch(scanner_name, "IS(200e|300e|330DC|450D?|760D?)", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.RicohIsSeries;
                }

                // Check Fujitsu WIA scanner
                // NOTE: a WIA scanner name may match with a Fujitsu scanner name
                //       if the driver uses scanner config files
                //       so we check against "PaperStream IP fi-" here too
                // NOTE: fi-grg100 is a Panasonic scanner hybrid, which does
                // load fujitsu ini settings very well, but does require Fujitsu
                // driver settings to be reverted back to default
                if (Regex.IsMatch(scanner_name, "Fujitsu fi\\-", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.FujitsuFiSeriesLegacy;
                }

                if (Regex.IsMatch(scanner_name, @"PaperStream IP fi\-", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.FujitsuFiSeriesPaperStreamIp;
                }

                // Added 2013-10-16
                // Check whether it's a Canon DR scanner
                if (Regex.IsMatch(scanner_name, "CANON DR-", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.CanonDrSeries;
                }

                // Added 2013-10-29
                // Check whether it's an AVision AV series scanner
                if (Regex.IsMatch(scanner_name, "AV(220|280|320|3850)", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.AvisionAvSeries;
                }

                // Added 2021-06-20
                // Check whether it's an Epson scanner and a supported series
                if (Regex.IsMatch(scanner_name, @"EPSON GT-S(50|55|80|85)", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.EpsonGt50Series;
                }

                if (Regex.IsMatch(scanner_name, @"EPSON DS-5500/6500/7500", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.EpsonDs5500Series;
                }

                if (Regex.IsMatch(scanner_name, @"EPSON DS-50000/60000/70000", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.EpsonDs50000Series;
                }

                // Added 2013-11-27
                // Check whether it's a Panasonic KV series scanner
                if (Regex.IsMatch(scanner_name, @"Panasonic KV-", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.PanasonicKvSeries;
                }

                if (Regex.IsMatch(scanner_name, @"Xerox DocuMate", RegexOptions.IgnoreCase))
                {
                    return ScannerModels.XeroxDocuMate;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return ScannerModels.Unknown;
        }

        public IReadOnlyList<int> UnsafeCapabilityIds
        {
            get
            {
                // there are numerous capability values that cause the Canon driver
                // to crash, which is probably because the driver refuses to read
                // the DAT_EXTIMAGEINFO capability returned from the scanner
                // which ends up dereferencing a NULL pointer
                if (IsCanonDrSeries)
                {
                    // These capability ids are treated as unsafe for the Canon DR series, 32865
                    // (0x8061) and 33016 (0x80F8); both are in the custom range at or above
                    // 0x8000.
                    return new[] { 32865, 33016 };
                }

                return Array.Empty<int>();
            }
        }
    }
}
