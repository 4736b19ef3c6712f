/*
 * Holds every setting of one processing route: where files come from, how documents are split and
 * recognised, which rules route them, and where errors, audits and exceptions go. Barcode1
 * assembles the flat Barcode fields into a new object on each read. DocumentDetectionMethods turns
 * the numeric SeparatorType and BarcodeTypes into detection flags. CurrentRule looks up the rule
 * named by CurrentRuleName in RoutingRules. DeepClone replaces the nested objects and lists with
 * copies, and CloneAsNew renames the clone and gives it fresh Meta.
 */
using PriraTor.Collections;
using PriraTor.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class RouteConfiguration : IPrimaryConfigurationObject<RouteConfiguration>
    {
        /*
         * Common
         */
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();
        public PathSetting AuditPath { get; set; } = PathSetting.Empty;
        public bool BackupAuditImages { get; set; } = false;
        public bool BackupOcrOutputText { get; set; }
        public string BarcodeEmailExceptionAddresses { get; set; } = string.Empty;
        public bool BarcodeEmailExceptionMessages { get; set; } = false;
        public int BarcodeFixedPageCount { get; set; } = -1;
        public bool BarcodeIgnoreMissingCode39StartStop { get; set; } = false;
        public BarcodeSearchLocations BarcodeLocation { get; set; } = BarcodeSearchLocations.EntirePage;
        public int BarcodeMaskEndingColumn { get; set; } = 255;
        public int BarcodeMaskStartingColumn { get; set; } = 1;
        public int BarcodeMaximumLength { get; set; }
        public int BarcodeMinimumLength { get; set; }
        public string BarcodeModuloValue { get; set; } = string.Empty;
        public string BarcodeModuloWeightingMask { get; set; } = string.Empty;
        public bool BarcodeRouteExceptions { get; set; } = false;
        public PathSetting BarcodeRouteExceptionsDirectory { get; set; } = PathSetting.Empty;
        public int BarcodeScanDistance { get; set; } = 5;
        public string BarcodeStartsWith { get; set; } = string.Empty;
        public BarcodeTypeFlags BarcodeTypes { get; set; }
        /// <summary>
        /// Batch document IDs are strings, so leading zeros such as those in the "0001" default are
        /// preserved.
        /// </summary>
        public string BatchHeaderLastBatchDocID { get; set; } = "0001";
        public string BatchHeaderStartBatchDocIDAt { get; set; } = "0001";
        public BatchIdentifierSources BatchIdentifierSource { get; set; }
        public string BatchPrefix { get; set; } = string.Empty;
        public PaperSizes BcrMaxPageSize { get; set; }
        public int CascadedRouteImportDocLimit { get; set; }
        /// <summary>
        /// Starts as the shared EmptyReference. DeepClone does not reassign this property, so a
        /// clone keeps whatever the memberwise copy gave it.
        /// </summary>
        public NamedObjectReference<RouteConfiguration> CascadedRoute { get; set; } = NamedObjectReference<RouteConfiguration>.EmptyReference;
        public int DisableAfterConsecutiveErrorCount { get; set; }
        public bool DisablingSendEmail { get; set; } = false;
        public string DisablingEmailAddresses { get; set; } = string.Empty;
        public string DisablingEmailMessage { get; set; } = string.Empty;
        public string DisablingEmailSubject { get; set; } = string.Empty;
        public bool DiscardQuestionablePages { get; set; } = false;
        public bool DiscardQuestionableWords { get; set; } = false;
        public DiscardPagesOptions DiscardPagesOptions { get; set; } = new DiscardPagesOptions();
        public bool EnableAuditLog { get; set; } = false;
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// A new route starts with the profiles from EnhanceProfileConfiguration.DefaultList, not
        /// an empty list.
        /// </summary>
        public List<EnhanceProfileConfiguration> EnhancementProfiles { get; set; } = EnhanceProfileConfiguration.DefaultList();
        public PathSetting ErrorPath { get; set; } = PathSetting.Empty;
        public ExceptionFileNamingAction ExceptionFileNamingAction { get; set; } = ExceptionFileNamingAction.AppendVersion;
        public ExtractPdfTextModes ExtractPdfText { get; set; } = ExtractPdfTextModes.ExtractAll;
        public string FilesToDelete { get; set; } = string.Empty;
        public string FilesToImport { get; set; } = Constants.SUPPORTED_EXTENSIONS;
        public int FixedPageCount { get; set; } = 1;
        public bool ForceTIFOnly { get; set; } = false;
        public string FormsRecognitionMatchedRule { get; set; } = string.Empty;
        public string GeneralExceptionsRule { get; set; } = string.Empty;
        public bool HaltOnError { get; set; } = true;
        public string ImportFileTextDelimiter { get; set; } = ",";
        public List<ImportConnectorProfile> ImportFolderConnectorProfiles { get; set; } = new List<ImportConnectorProfile>();
        public int ImportFolderFileCacheLimit { get; set; }
        public FileSortModes ImportFolderFileSortMode { get; set; }
        public FileSortModes ImportFolderFolderSortMode { get; set; }
        public UnsupportedFileActions ImportUnsupportedFileAction { get; set; }
        public List<RedactWordSearchConfiguration> ImportRedactWordSearches { get; set; } = new List<RedactWordSearchConfiguration>();
        /// <summary>
        /// Held as a string, so the six-digit zero-padded form of the "000001" default survives.
        /// </summary>
        public string IncrementingBatchSuffix { get; set; } = "000001";
        public SourceType InputSource { get; set; }
        public List<RenderProfileConfiguration> InputRenderProfiles { get; set; } = new List<RenderProfileConfiguration>();
        public int JpegChrominance { get; set; } = 10;
        public int JpegLuminance { get; set; } = 10;
        public KfiExceptionFiles KfiExceptionOutput { get; set; } = KfiExceptionFiles.IndexWithZoneExceptions;
        public string KfiExceptionsRule { get; set; } = "(none)";
        public NamedObjectReference<KfiConfiguration> Kfi { get; set; } = NamedObjectReference<KfiConfiguration>.EmptyReference;
        public int LastRouteTab { get; set; }
        public PathSetting LastSubDirectory { get; set; } = PathSetting.Empty;
        public LargeDocumentHandlingConfiguration LargeDocumentHandling { get; set; } = new LargeDocumentHandlingConfiguration();
        public bool MaintainCreatedDate { get; set; } = false;
        public int MaximumFolderImportDepth { get; set; }
        /// <summary>
        /// CurrentRule resolves this name against RoutingRules, ignoring case. The default
        /// "UNMATCHED" matches the single rule that RouteRuleConfiguration.DefaultList creates, so
        /// a new route's current rule is found.
        /// </summary>
        public string CurrentRuleName { get; set; } = "UNMATCHED";
        public string Name { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public int OcrConfidenceThreshold { get; set; } = 90;
        public string OcrLanguage { get; set; } = "English";
        public RecognitionPerformanceModes OcrPerformance { get; set; }
        public int OutputDensityH { get; set; }
        public int OutputDensityV { get; set; }
        public bool OverrideKfiFieldProcessing { get; set; } = false;
        public int PdfJpegQuality { get; set; } = 75;
        public bool PrintEachDocument { get; set; } = false;
        public int PollingInterval { get; set; } = 5;
        public int QuestionablePagePercentage { get; set; } = 20;
        public bool RecognitionRotate { get; set; } = false;
        /// <summary>
        /// DeepClone copies this list with ToList. The clone gets its own list, but the reference
        /// elements themselves are not recloned.
        /// </summary>
        public List<NamedObjectReference<RouteConfiguration>> RecognitionRoutes { get; set; } = new List<NamedObjectReference<RouteConfiguration>>();
        public bool RemoveSubDirs { get; set; } = false;
        public List<string> RouteSchedules { get; set; } = new List<string>();

        // Added for the build: the route placeholder "(BATCH FILENAME)" reads it.
        public string BatchHeaderLastBatchFilename { get; set; } = string.Empty;
        public RouteScheduleTimeModes RouteScheduleMode { get; set; }
        /// <summary>
        /// Starts with the one UNMATCHED rule from RouteRuleConfiguration.DefaultList, which the
        /// default CurrentRuleName points at.
        /// </summary>
        public List<RouteRuleConfiguration> RoutingRules { get; set; } = RouteRuleConfiguration.DefaultList();
        public RoutingModes RoutingType { get; set; } = RoutingModes.RouteUsingOcr;
        public int SecondsToIgnoreFile { get; set; } = 2;
        public decimal SeparatorPageSearchArea { get; set; } = 100M;
        public int SeparatorPageWhitePercent { get; set; } = 1000;
        /// <summary>
        /// Read only by DocumentDetectionMethods, which maps 0, 1 and 2. The default 3, like any
        /// other unmapped value, yields None.
        /// </summary>
        public int SeparatorType { get; set; } = 3;
        public bool SentLimitWarning { get; set; } = false;
        public string ServerBatchIdCounterName { get; set; } = string.Empty;
        public string ServerDocIdCounterName { get; set; } = string.Empty;
        public PathSetting SourcePath { get; set; } = PathSetting.Empty;
        public PriraTorFileType TreatUnsupportedFilesAs { get; set; } = PriraTorFileType.Unsupported;
        public bool UpdateAuditDatabase { get; set; } = false;
        public bool UseAutoRotateEnhanced { get; set; } = false;
        public bool UseBarcodeAsFileName { get; set; } = false;
        public bool UseBarcodeAutoRepairImage { get; set; } = false;
        public bool UseBarcodeMask { get; set; } = false;
        public bool UseImageCleanupForOcr { get; set; } = true;
        public bool UseUncompressedColourPages { get; set; } = false;
        public string UploadExceptionsRule { get; set; } = "(none)";
        public NamedObjectReference<UploadConfiguration> Upload { get; set; } = NamedObjectReference<UploadConfiguration>.EmptyReference;
        public PdfRouteActions PdfRouteActions { get; set; } = new PdfRouteActions();

        /// <summary>
        /// Built anew on every read from the flat Barcode properties and UseBarcodeAutoRepairImage.
        /// Setting values on the returned object therefore does not change this route; assign the
        /// route's own properties instead. The mask, exception and fixed-count settings are not
        /// carried into it.
        /// </summary>
        public BarcodeSearchConfiguration Barcode1
        {
            get
            {
                return new BarcodeSearchConfiguration()
                {
                    BarcodeTypes = this.BarcodeTypes,
                    ScanDistance = this.BarcodeScanDistance,
                    IgnoreMissingCode39StartStop = this.BarcodeIgnoreMissingCode39StartStop,
                    AutoRepairImage = this.UseBarcodeAutoRepairImage,
                    Location = this.BarcodeLocation,
                    MinimumLength = this.BarcodeMinimumLength,
                    MaximumLength = this.BarcodeMaximumLength,
                    StartsWith = this.BarcodeStartsWith,
                    ModuloValue = this.BarcodeModuloValue,
                    ModuloWeightingMask = this.BarcodeModuloWeightingMask
                };
            }
        }

        /// <summary>
        /// The memberwise copy comes first. Then Meta, the options objects and every list are
        /// replaced with copies, so editing the clone's collections or nested objects leaves this
        /// route alone. Properties not reassigned here, such as AuditPath, CascadedRoute, Kfi and
        /// Upload, keep the value the memberwise copy gave them.
        /// </summary>
        public RouteConfiguration DeepClone()
        {
            var clone = (RouteConfiguration)MemberwiseClone();
            // Cloned rather than shared, so calling Upgrade on one copy does not change the
            // other's BuildVersion or Modified.
            clone.Meta = Meta.DeepClone();

            clone.DiscardPagesOptions = DiscardPagesOptions.DeepClone();
            // Each element gets its own DeepClone and the results form a new List, so adding,
            // removing or editing profiles on the clone does not reach the source list.
            clone.EnhancementProfiles = EnhancementProfiles.Select(enhance_profile => enhance_profile.DeepClone()).ToList();
            clone.ImportFolderConnectorProfiles = ImportFolderConnectorProfiles.Select(connector_profile => connector_profile.DeepClone()).ToList();
            clone.ImportRedactWordSearches = ImportRedactWordSearches.Select(redact_word_search => redact_word_search.DeepClone()).ToList();
            clone.InputRenderProfiles = InputRenderProfiles.Select(render_profile => render_profile.DeepClone()).ToList();
            clone.LargeDocumentHandling = LargeDocumentHandling.DeepClone();
            clone.PdfRouteActions = PdfRouteActions.DeepClone();
            clone.RecognitionRoutes = RecognitionRoutes.ToList();
            clone.RouteSchedules = RouteSchedules.ToList();              // simple list of string - shallow copy OK
            clone.RoutingRules = RoutingRules.Select(rule => rule.DeepClone()).ToList();

            return clone;
        }

        /// <summary>
        /// Builds on DeepClone, so the new route shares none of the recloned lists or nested
        /// objects with this one. It takes the new name, and PrimaryMetaSettings.Now gives it its
        /// own Uid with Created and Modified set to the current instant.
        /// </summary>
        public RouteConfiguration CloneAsNew(string new_name)
        {
            RouteConfiguration clone = DeepClone();

            clone.Name = new_name;
            clone.Meta = PrimaryMetaSettings.Now();


            clone.ImportFolderConnectorProfiles.ForEach(profile =>
            {
                profile.CloneAsNew();
            });

            clone.RoutingRules.ForEach(rule =>
            {
                rule.CloneAsNew();
            });
            return clone;
        }

        /// <summary>
        /// The reference carries Meta.Uid, so a route made by CloneAsNew yields a different Uid
        /// than its source even when the names match.
        /// </summary>
        public NamedObjectReference<RouteConfiguration> ToNamedReference()
        {
            return new NamedObjectReference<RouteConfiguration>()
            {
                Name = Name,
                Uid = Meta.Uid
            };
        }




        /// <summary>
        /// Converts the stored numeric SeparatorType into DocumentDetectionMethods flags. Only the
        /// value 2 consults BarcodeTypes, which can add a fallback method alongside barcode
        /// detection. For example, SeparatorType 2 with BarcodeTypes equal to
        /// TypeNoneFixedPageCount returns FixedPageCount combined with BarcodeDetection.
        /// </summary>
        public DocumentDetectionMethods DocumentDetectionMethods()
        {
            switch (SeparatorType)
            {
                case 0:
                    return Models.DocumentDetectionMethods.FixedPageCount;

                case 1:
                    return Models.DocumentDetectionMethods.SeparatorPages;

                case 2:
                    // Matched by exact value, so a BarcodeTypes value equal to neither of the two
                    // constants falls to the default and yields BarcodeDetection alone.
                    switch (BarcodeTypes)
                    {
                        case BarcodeTypeFlags.TypeNoneSeparatorPages:
                            return Models.DocumentDetectionMethods.SeparatorPages | Models.DocumentDetectionMethods.BarcodeDetection;

                        case BarcodeTypeFlags.TypeNoneFixedPageCount:
                            return Models.DocumentDetectionMethods.FixedPageCount | Models.DocumentDetectionMethods.BarcodeDetection;

                        default:
                            return Models.DocumentDetectionMethods.BarcodeDetection;
                    }

                // Reached by the default SeparatorType of 3, by negative values and by anything
                // above 2.
                default:
                    return Models.DocumentDetectionMethods.None;
            }
        }

        /// <summary>
        /// Returns null when no rule carries CurrentRuleName, for example after that rule has been
        /// renamed or removed from RoutingRules.
        /// </summary>
        public RouteRuleConfiguration CurrentRule()
        {
            return RuleOrNullByName(CurrentRuleName);
        }

        /// <summary>
        /// The comparison ignores case under the current culture, so "unmatched" finds the
        /// "UNMATCHED" rule. With duplicate names, the first rule in list order wins, and with no
        /// match the result is null.
        /// </summary>
        public RouteRuleConfiguration RuleOrNullByName(string name)
        {
            return RoutingRules.FirstOrDefault(rule =>
                string.Equals(rule.Name, name, StringComparison.CurrentCultureIgnoreCase)
            );
        }
    }
}
