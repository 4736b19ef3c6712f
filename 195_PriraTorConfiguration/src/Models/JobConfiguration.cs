/*
 * Holds every setting of one job as a flat set of properties and offers ways to copy it and to
 * read grouped views of it. DeepClone starts from a shallow MemberwiseClone and then swaps the
 * meta settings, nested settings objects and profile lists for copies. CloneAsNew builds on
 * DeepClone, then renames the copy and gives it fresh meta settings. ToNamedReference reduces the
 * job to a name and Uid pair. Three computed properties gather the flat barcode fields into a new
 * BarcodeSearchConfiguration on each read, and two more work out document detection from the batch
 * scanning and fixed page count settings.
 */
using PriraTor.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// The class is sealed, so MemberwiseClone in DeepClone returns an object whose runtime type is
    /// exactly JobConfiguration, and the cast there always succeeds.
    /// </summary>
    public sealed class JobConfiguration
        : IPrimaryConfigurationObject<JobConfiguration>
    {
        /// <summary>
        /// Clone object, including its meta settings, nested settings and profile lists.
        /// </summary>
        public JobConfiguration DeepClone()
        {
            // MemberwiseClone copies every field as it stands: numbers, flags and strings by
            // value, and references by pointing at the same objects. The assignments below replace
            // the listed references with copies, so edits to the copy's nested objects and lists
            // do not reach this job. Properties not reassigned below keep exactly what
            // MemberwiseClone copied.
            var to_return = (JobConfiguration)MemberwiseClone();

            //object references
            to_return.Meta = Meta.DeepClone();
            // Only the list itself is new; its entries are carried over as they are, not cloned
            // one by one.
            to_return.AvailableKfis = AvailableKfis.ToList(); //copies list
            // ConnectorSettings has a private setter, and this assignment compiles only because it
            // runs inside the class. It goes through that type's Clone, not a DeepClone.
            to_return.ConnectorSettings = this.ConnectorSettings.Clone();            
            // Meta, ConnectorSettings, DiscardPagesOptions, OutputConnectionProfileReference and
            // PluginSettings are dereferenced without a null check, so a null in any of them makes
            // DeepClone throw a NullReferenceException.
            to_return.DiscardPagesOptions = this.DiscardPagesOptions.DeepClone();
            // Each profile is cloned into a new list. Select on a null list throws
            // ArgumentNullException, so every list property must be non-null, as its initializer
            // leaves it.
            to_return.EnhancementProfiles = EnhancementProfiles.Select(ep => ep.DeepClone()).ToList();
            to_return.ImportFileConnectorProfiles = ImportFileConnectorProfiles.Select(ic => ic.DeepClone()).ToList();
            to_return.ImportFolderConnectorProfiles = ImportFolderConnectorProfiles.Select(ic => ic.DeepClone()).ToList();
            to_return.InputRenderProfiles = InputRenderProfiles.Select(ir => ir.DeepClone()).ToList();
            // A single object, not a list, so it is cloned directly rather than through Select.
            to_return.OutputConnectionProfileReference = OutputConnectionProfileReference.DeepClone();
            // PluginSettings also has a private setter, and the assignment works for the same
            // reason as ConnectorSettings.
            to_return.PluginSettings = this.PluginSettings.DeepClone();
            to_return.RedactWordSearches = RedactWordSearches.Select(rw => rw.DeepClone()).ToList();
            to_return.ScanProfiles = ScanProfiles.Select(sp => sp.DeepClone()).ToList();
            // The null-conditional call lets a job with no header/footer profile clone to a copy
            // whose FootersProfile is also null, not throw.
            to_return.FootersProfile = FootersProfile?.DeepClone();

            // The copy shares no replaced object with this job, but the strings and value
            // properties read the same.
            return to_return;
        }

        /// <summary>
        /// Clone object where the Name parameter is changed and the UID is removed and replaced.
        /// </summary>
        /// <param name="new_name">The new object name.</param>
        public JobConfiguration CloneAsNew (string new_name)
        {
            // Cloning first means the copy starts with its own lists and nested settings before
            // anything in it is changed.
            var to_return = DeepClone();
            // Only the name changes here. Every other plain setting stays equal to this job's.
            to_return.Name = new_name;
            // This replaces the Meta that DeepClone just copied, so the copy does not carry this
            // job's meta settings. ToNamedReference on the copy then reports the Uid of these new
            // settings, not this job's.
            to_return.Meta = PrimaryMetaSettings.Now();
            // These calls act on the copy's own import profiles, which DeepClone already put in
            // new lists as cloned objects, so this job's profiles are untouched. ForEach discards
            // whatever CloneAsNew returns.
            to_return.ImportFileConnectorProfiles.ForEach(profile => profile.CloneAsNew());
            // Folder import profiles go through the same step as the file import profiles above.
            to_return.ImportFolderConnectorProfiles.ForEach(profile => profile.CloneAsNew());
            return to_return;
        }

        /// <summary>
        /// Pairs Name with Meta.Uid. Meta must be non-null here, and two jobs with the same
        /// Meta.Uid give references with the same Uid.
        /// </summary>
        public NamedObjectReference<JobConfiguration> ToNamedReference()
        {
            // A new reference object is built on each call, so changing it later does not change
            // the job.
            return new NamedObjectReference<JobConfiguration>
            {
                Name = this.Name,
                Uid = Meta.Uid
            };
        }

        /// <summary>
        /// DeepClone, CloneAsNew and ToNamedReference all rely on this being non-null, which the
        /// initializer ensures for a new instance.
        /// </summary>
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();
        public bool AddAuditStamp { get; set; }
        public bool AllowChangeOfKfi { get; set; }
        public bool AppendToEdrmsBarcodeHeader { get; set; }
        public string AuditComment { get; set; }
        /// <summary>
        /// Starts as EmptyReference rather than null. DeepClone does not reassign it, so a copy
        /// holds whatever MemberwiseClone gave it.
        /// </summary>
        public NamedObjectReference<ReportConfiguration> AuditReport { get; set; } = NamedObjectReference<ReportConfiguration>.EmptyReference;
        public string AuditStampAdvUserDefinedText { get; set; }
        public string AuditStampAdvUserDefinedWatermark { get; set; }
        public string AuditStampBarcodeName { get; set; }
        public int AuditStampJustify { get; set; }
        public int AuditStampPages { get; set; }
        public int AuditStampPosition1 { get; set; }
        public int AuditStampPosition2 { get; set; }
        public int AuditStampReduction { get; set; }
        public int AuditStampTextType { get; set; }
        public int AuditStampType { get; set; }
        public int AuditStampVerticalPageOffset { get; set; }
        public bool AuditStampWaterMark { get; set; }
        public bool AutoSendEmail { get; set; }
        public AutoStartProfilingTypes AutoStartProfiling { get; set; }
        public bool AutoZone { get; set; }
        /// <summary>
        /// Starts empty. DeepClone copies the list but not its entries.
        /// </summary>
        public List<NamedObjectReference<KfiConfiguration>> AvailableKfis { get; set; } = new List<NamedObjectReference<KfiConfiguration>>();

        /// <summary>
        /// The Barcode2 fields mirror the Barcode1 fields below one for one. Only some of them feed
        /// the Barcode2 property.
        /// </summary>
        public int Barcode2FixedPageCount { get; set; }

        public bool Barcode2IgnoreMissingCode39StartStop { get; set; }

        public BarcodeSearchLocations Barcode2Location { get; set; }

        /// <summary>
        /// The mask column fields are not read by the Barcode2 property and stay separate from the
        /// BarcodeSearchConfiguration it builds.
        /// </summary>
        public int Barcode2MaskEndingColumn { get; set; }

        public int Barcode2MaskEndingColumn2 { get; set; }

        public int Barcode2MaskStartingColumn { get; set; }

        public int Barcode2MaskStartingColumn2 { get; set; }

        public int Barcode2MaximumLength { get; set; }

        public int Barcode2MinimumLength { get; set; }

        public string Barcode2ModuloValue { get; set; }

        public string Barcode2ModuloWeightingMask { get; set; }

        public int Barcode2ScanDistance { get; set; }

        public string Barcode2StartsWith { get; set; }

        /// <summary>
        /// Copied into BarcodeTypes by the Barcode2 property.
        /// </summary>
        public BarcodeTypeFlags Barcode2Types { get; set; }

        public bool BarcodeDisplayExceptionMessages { get; set; }
        public string BarcodeEmailExceptionAddresses { get; set; }
        public bool BarcodeEmailExceptionMessages { get; set; }
        public int BarcodeFixedPageCount { get; set; }
        public bool BarcodeIgnoreMissingCode39StartStop { get; set; }
        public BarcodeSearchLocations BarcodeLocation { get; set; }
        public int BarcodeMaskEndingColumn { get; set; }
        public int BarcodeMaskEndingColumn2 { get; set; }
        public int BarcodeMaskStartingColumn { get; set; }
        public int BarcodeMaskStartingColumn2 { get; set; }
        public int BarcodeMaximumLength { get; set; }
        public int BarcodeMinimumLength { get; set; }
        public string BarcodeModuloValue { get; set; }
        public string BarcodeModuloWeightingMask { get; set; }
        public BarcodeExceptionFlags BarcodeRouteExceptionFlags { get; set; }
        public bool BarcodeRouteExceptions { get; set; }
        // The default relative name (under the common data folder) that JobExtensions expands, as a route's default
        // Output\<<ROUTE>>\Barcode1_Exceptions; the job's folder is read without placeholders.
        public string BarcodeRouteExceptionsDirectory { get; set; } = @"Output\Barcode1_Exceptions";
        public int BarcodeScanDistance { get; set; }
        public string BarcodeStartsWith { get; set; }
        /// <summary>
        /// Besides feeding Barcode1, DocumentDetectionMethods compares this for exact equality with
        /// TypeNoneSeparatorPages and TypeNoneFixedPageCount. A value that combines either one with
        /// another flag matches neither.
        /// </summary>
        public BarcodeTypeFlags BarcodeTypes { get; set; }
        public int BatchHeaderBarcodeFixedPageCount { get; set; }
        public bool BatchHeaderBarcodeIgnoreMissingCode39StartStop { get; set; }
        public BarcodeSearchLocations BatchHeaderBarcodeLocation { get; set; }
        public int BatchHeaderBarcodeMaskEndingColumn { get; set; }
        public int BatchHeaderBarcodeMaskEndingColumn2 { get; set; }
        public int BatchHeaderBarcodeMaskStartingColumn { get; set; }
        public int BatchHeaderBarcodeMaskStartingColumn2 { get; set; }
        public int BatchHeaderBarcodeMaximumLength { get; set; }
        public int BatchHeaderBarcodeMinimumLength { get; set; }
        public string BatchHeaderBarcodeModuloValue { get; set; }
        public string BatchHeaderBarcodeModuloWeightingMask { get; set; }
        public int BatchHeaderBarcodeScanDistance { get; set; }
        public string BatchHeaderBarcodeStartsWith { get; set; }
        /// <summary>
        /// Copied into BarcodeTypes by the BatchHeaderBarcode property.
        /// </summary>
        public BarcodeTypeFlags BatchHeaderBarcodeTypes { get; set; }
        public string BatchHeaderLastBarcodeValue { get; set; }
        public string BatchHeaderLastBatchDocId { get; set; }
        public string BatchHeaderStartBatchDocIdAt { get; set; }
        public bool BatchHeaderUseBarcodeAsFileName { get; set; }
        public bool BatchHeaderUseBarcodeAsFileName2 { get; set; }
        public bool BatchHeaderUseBarcodeAsSubDirectoryName { get; set; }
        public bool BatchHeaderUseBarcodeAsSubDirectoryName2 { get; set; }
        public bool BatchHeaderUseBarcodeMask { get; set; }
        public bool BatchHeaderUseBarcodeMask2 { get; set; }
        public BatchIdentifierSources BatchIdentifierSource { get; set; }
        public string BatchPrefix { get; set; }
        public bool BatchRestartBatchDocID { get; set; }
        public PaperSizes BcrMaxPageSize { get; set; }
        public bool BrandAnnotationsAllowColour { get; set; }
        public bool BrandAnnotationsIntoImages { get; set; }
        public bool BrandAnnotationsAsOpaque { get; set; }

        /// <summary>
        /// Controls the maximum number of documents imported, queued and saved as a result of this job.
        /// </summary>
        public int CascadedJobImportDocLimit { get; set; }
        /// <summary>
        /// Holds a reference to another job in the form ToNamedReference produces, starting as
        /// EmptyReference instead of null.
        /// </summary>
        public NamedObjectReference<JobConfiguration> CascadedJob { get; set; } = NamedObjectReference<JobConfiguration>.EmptyReference;
        public ChooseSubfolderDialogTabs ChooseSubfolderDialogTab { get; set; }
        public bool CombineDocuments { get; set; }
        public string ConnectorOutputActionId { get; set; }
        /// <summary>
        /// Only code inside this class can replace this object. Outside code can only change the
        /// object it holds.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();
        public bool CorrectPdfOcrText { get; set; }
        public bool CreateOcrTextfile { get; set; }
        public int CurrentFixedPageCount { get; set; }
        public string CurrentScanProfileName { get; set; }
        public NamedObjectReference<KfiConfiguration> DefaultKfi { get; set; } = NamedObjectReference<KfiConfiguration>.EmptyReference;
        public string DefInputDirectory { get; set; }
        public string DefOutputDirectory { get; set; }
        public bool DeleteAfterSave { get; set; }
        public bool DeleteFileAfterImporting { get; set; }
        public bool DeleteImportFileAfterProfiling { get; set; }
        public bool DisableBrandingAnnotations { get; set; }
        public DisableFeatures_Enum DisableFeatures { get; set; }
        public bool DiscardBatchHeaderPage { get; set; }
        /// <summary>
        /// Cloned with DeepClone, so the copy's discard options are separate from this job's.
        /// </summary>
        public DiscardPagesOptions DiscardPagesOptions { get; set; } = new DiscardPagesOptions();
        public bool DiscardQuestionablePages { get; set; }
        public bool DiscardQuestionableWords { get; set; }
        public bool DisplayBatchIdentifiersAtScanBatchStart { get; set; }
        public bool DisplayEdrmsRecordNumberMessage { get; set; }
        public bool DisplayOutputDocumentCountAtJobCompletion { get; set; }
        public bool DisplaySaveDuplicatePrompt { get; set; }
        public bool DocumentRestartBatchDocID { get; set; }
        public string EdrmsBarcodeAppendedHeader { get; set; }
        public NamedObjectReference<BarcodePrintTemplateConfiguration> EdrmsBarcodePrintTemplate { get; set; } = NamedObjectReference<BarcodePrintTemplateConfiguration>.EmptyReference;   
        public string EdrmsReturnedDocIdPrefix { get; set; }
        public string EmailBody { get; set; }
        public string EmailCC { get; set; }
        public EmailClientTypes EmailClientType { get; set; }
        public bool EmailReturnReceipt { get; set; }
        public string EmailSubject { get; set; }
        public string EmailTo { get; set; }
        public bool EnableImportFileProcessing { get; set; }
        public bool EnableInputQueuePolling { get; set; }
        public bool EnableMarkupToolsDuringProfiling { get; set; }
        public bool EnableScannerProcessing { get; set; }
        /// <summary>
        /// A new job starts with the list from EnhanceProfileConfiguration.DefaultList() rather
        /// than an empty list. DeepClone clones each entry.
        /// </summary>
        public List<EnhanceProfileConfiguration> EnhancementProfiles { get; set; } = EnhanceProfileConfiguration.DefaultList();
        public NamingConflictActions ExistingFileAction { get; set; }
        public ExtractPdfTextModes ExtractPdfText { get; set; }
        public bool FastOpenPdf { get; set; }
        public bool FilePropertiesDialog { get; set; }
        public string FilesToDelete { get; set; }
        public string FilesToImport { get; set; }
        /// <summary>
        /// Read by both detection properties with UseFixedPageCount. A positive value with the flag
        /// on means fixed page count, -1 with the flag on means barcode detection, and 0 with the
        /// flag off means separator pages.
        /// </summary>
        public int FixedPageCount { get; set; }
        public string ForceAuditPaperSize { get; set; }
        public bool ForceQA { get; set; }
        public bool ForceTitleCaseFilename { get; set; }
        public bool GenerateRedactionLogFiles { get; set; }
        public bool HideDetails { get; set; }
        public bool IgnoreUploadConnector { get; set; }
        public string ImageBaseFilename { get; set; }
        public int ImageBaseNumber { get; set; }
        public int ImageBaseNumberFillZeros { get; set; }
        /// <summary>
        /// DeepClone clones each profile, and CloneAsNew then calls CloneAsNew on each profile in
        /// the copy.
        /// </summary>
        public List<ImportConnectorProfile> ImportFileConnectorProfiles { get; set; } = new List<ImportConnectorProfile>();
        public string ImportFileEnhancementProfile { get; set; }
        public string ImportFileTextDelimiter { get; set; }
        public List<ImportConnectorProfile> ImportFolderConnectorProfiles { get; set; } = new List<ImportConnectorProfile>();
        public string ImportFolderEnhancementProfile { get; set; }
        public int ImportFolderFileCacheLimit { get; set; }
        public FileSortModes ImportFolderFileSortMode { get; set; }
        public FileSortModes ImportFolderFolderSortMode { get; set; }
        public bool ImportFromEdrms { get; set; }
        /// <summary>
        /// Holds one of the ImageSourceEnum constants below.
        /// </summary>
        public int ImportImageFromSource { get; set; }

        /// <summary>The values ImportImageFromSource holds: where the import form takes the image from.</summary>
        public static class ImageSourceEnum
        {
            /// <summary>
            /// An int property defaults to 0, so a job that never sets ImportImageFromSource reads
            /// as Filesystem.
            /// </summary>
            public const int Filesystem = 0;
            public const int Edrms = 1;
        }
        public bool ImportZoneExceptions { get; set; }
        public string IncrementingBatchSuffix { get; set; }        
        public List<RenderProfileConfiguration> InputRenderProfiles { get; set; } = new List<RenderProfileConfiguration>();
        public SourceType InputSource { get; set; }
        public string IntegrationType { get; set; }
        public int JpegChrominance { get; set; }
        public int JpegLuminance { get; set; }
        public bool KeepPolling { get; set; }
        public NamedObjectReference<KfiConfiguration> Kfi { get; set; } = NamedObjectReference<KfiConfiguration>.EmptyReference;
        public CombineFileActions LastCombineFileAction { get; set; }
        public PathSetting LastImportSubFolder { get; set; }
        public bool MaintainCreatedDate { get; set; }
        public string MarkupFontSettings { get; set; }
        public int MaximumFolderImportDepth { get; set; }
        public bool MultiPage { get; set; }
        /// <summary>
        /// CloneAsNew overwrites this, and ToNamedReference pairs it with Meta.Uid.
        /// </summary>
        public string Name { get; set; }
        public string Notes { get; set; }
        public int OcrConfidenceThreshold { get; set; }
        public int OcrEndPage { get; set; }
        public string OcrLanguage { get; set; }
        public string OcrPageSizeLessThan { get; set; }
        public RecognitionPerformanceModes OcrPerformance { get; set; }
        public int OcrStartPage { get; set; }
        public bool OpaqueAuditStamp { get; set; }
        public decimal OutputBlankPageHorizontalPercent { get; set; }
        public decimal OutputBlankPageVerticalPercent { get; set; }
        public decimal OutputBlankPageWhitePercent { get; set; }
        public string OutputCommitCommandLine { get; set; }
        public bool OutputCommitDocument { get; set; }
        public bool OutputCommitDontCreateImages { get; set; }
        public PathSetting OutputCommitFolder { get; set; }
        public bool OutputCommitPromptForFilename { get; set; }
        public ConnectionProfileReference OutputConnectionProfileReference { get; set; } = new ConnectionProfileReference();
        public bool OutputCopyOfDocument { get; set; }
        public bool OutputDeleteBlankColouredPages { get; set; }
        public bool OutputDeleteBlankPages { get; set; }
        public int OutputDensityH { get; set; }
        public int OutputDensityV { get; set; }
        public bool OutputImportedIndexFile { get; set; }
        public bool OutputIncludeSubfolders { get; set; }
        public string OutputMarkupColour { get; set; }
        public bool OutputOriginalDocument { get; set; }
        public bool OutputOriginalDocumentOnly { get; set; }
        public PathSetting OutputOriginalFolder { get; set; }
        public bool OverrideKfiFieldProcessing { get; set; }
        public string PageNumberFormat { get; set; }
        public int PagesToScan { get; set; }
        public int PagesToScanInsert { get; set; }
        public int PagesToScanReplace { get; set; }
        public bool PassThruPdfDocumentMetadata { get; set; }
        public bool PassThruPdfPages { get; set; }
        public PdfFormats PdfFormat { get; set; }
        public int PdfJpegQuality { get; set; }
        public SecretSetting PdfOwnerPassword { get; set; }
        public SecretSetting PdfUserPassword { get; set; }     
        /// <summary>
        /// Like ConnectorSettings, only code in this class can replace it. DeepClone gives the copy
        /// its own instance.
        /// </summary>
        public PluginSettings PluginSettings { get; private set; } = new PluginSettings();
        public int PollingInterval { get; set; }
        public string PreviousADFPagesToScan { get; set; }
        public bool PrintERDMSRecordNumbersAsBarcodes { get; set; }
        public int ProcessingSpeedStartValue { get; set; }
        public string ProfileFileType { get; set; }
        public bool PromptedForInitialSubFolder { get; set; }
        public bool PromptForFixedPageCount { get; set; }
        public bool PromptForJobOutputSettings { get; set; }
        public bool PromptForNextFile { get; set; }
        public bool PromptForNextSubFolder { get; set; }
        public int QuestionablePagePercentage { get; set; }
        /// <summary>
        /// Each search is cloned by DeepClone, so the copy's redaction searches are separate from
        /// this job's.
        /// </summary>
        public List<RedactWordSearchConfiguration> RedactWordSearches { get; set; } = new List<RedactWordSearchConfiguration>();
        public bool RemoveEmptySubDirectories { get; set; }
        public ResetDefaultKfiEvents ResetDefaultKfiWhen { get; set; }
        public bool RetainImportFilename { get; set; }
        public bool RetainImportSubdirectory { get; set; }
        public bool RetainOriginalFilename { get; set; }
        public bool ReturnToJobForm { get; set; }
        public bool RunAuditReport { get; set; }
        public bool SaveImageTwice { get; set; }
        public bool SaveScanEnhanceSettingsInPdfKeywords { get; set; }
        /// <summary>
        /// Each scan profile is cloned by DeepClone into a new list.
        /// </summary>
        public List<ScanProfileConfiguration> ScanProfiles { get; set; } = new List<ScanProfileConfiguration>();

        /// <summary>
        /// The header/footer profile applied to scanned pages; null when the job has none.
        /// </summary>
        public HeaderFootersProfileConfiguration FootersProfile { get; set; }
        public int SecondsToIgnoreFile { get; set; }
        public string SelectKfiFromJobBarcode { get; set; }
        public decimal SeparatorPageSearchArea { get; set; }
        public int SeparatorPageWhitePercent { get; set; }
        public string ServerBatchIdCounterName { get; set; }
        public string ServerDocIdCounterName { get; set; }
        public bool ShowJobTypeInKfiRouteList { get; set; }
        public bool ShowProcessingSpeedControls { get; set; }
        public bool ShowRemainingFiles { get; set; }
        public bool SuppressProfileMessages { get; set; }
        public PriraTorFileType TreatUnsupportedFilesAs { get; set; }
        public bool UpdateAuditDatabase { get; set; }
        public NamedObjectReference<UploadConfiguration> Upload { get; set; } = NamedObjectReference<UploadConfiguration>.EmptyReference;
        public bool UseAuditStampTextAsBarcodeValue { get; set; }
        public bool UseAutoNaming { get; set; }
        public bool UseAutoProfiling { get; set; }

        /// <summary>
        /// The UseBarcode2 flags match the UseBarcode flags below. Of them, only
        /// UseBarcode2AutoRepairImage is read here, by the Barcode2 property.
        /// </summary>
        public bool UseBarcode2AsFileName { get; set; }

        public bool UseBarcode2AsFileName2 { get; set; }

        public bool UseBarcode2AsSubDirectoryName { get; set; }

        public bool UseBarcode2AsSubDirectoryName2 { get; set; }

        /// <summary>
        /// Copied into AutoRepairImage by the Barcode2 property.
        /// </summary>
        public bool UseBarcode2AutoRepairImage { get; set; }

        public bool UseBarcode2Mask { get; set; }

        public bool UseBarcode2Mask2 { get; set; }

        public bool UseBarcodeAsFileName { get; set; }

        public bool UseBarcodeAsFileName2 { get; set; }
        public bool UseBarcodeAsSubDirectoryName { get; set; }
        public bool UseBarcodeAsSubDirectoryName2 { get; set; }
        /// <summary>
        /// Copied into AutoRepairImage by the Barcode1 property.
        /// </summary>
        public bool UseBarcodeAutoRepairImage { get; set; }
        public bool UseBarcodeMask { get; set; }
        public bool UseBarcodeMask2 { get; set; }
        public bool UseBatchHeaderBarcodeAutoRepairImage { get; set; }
        /// <summary>
        /// When false, both detection properties return None whatever the fixed page count settings
        /// hold.
        /// </summary>
        public bool UseBatchScanning { get; set; }
        public bool UseDateAsBaseFileName { get; set; }
        /// <summary>
        /// With UseBatchScanning on, this flag together with FixedPageCount decides the detection
        /// method in both properties below.
        /// </summary>
        public bool UseFixedPageCount { get; set; }
        public bool UseImageCleanupForOcr { get; set; }
        public bool UseLosslessCompression { get; set; }
        public bool UseMD5_AsFilename { get; set; }
        public bool UsePdfProtection { get; set; }
        public bool UseTextSearchablePdf { get; set; }
        public bool UseUncompressedColourTIFS { get; set; }
        public bool VersionCommitedIndexes { get; set; }
        public string ViewerEnhancementProfile { get; set; }
        public bool WarnIfBarcodeIsMissingFromBatchStart { get; set; }

        /// <summary>
        /// A new BarcodeSearchConfiguration is built on every read from the flat Barcode fields.
        /// Setting values on the returned object does not write back to this job, and two reads
        /// give two different objects.
        /// </summary>
        public BarcodeSearchConfiguration Barcode1 => new BarcodeSearchConfiguration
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
            ModuloWeightingMask = this.BarcodeModuloWeightingMask,
        };

        /// <summary>
        /// Built the same way as Barcode1, from the Barcode2 fields and UseBarcode2AutoRepairImage.
        /// The mask columns, fixed page count and file-naming flags are not carried over.
        /// </summary>
        public BarcodeSearchConfiguration Barcode2 => new BarcodeSearchConfiguration
        {
            BarcodeTypes = this.Barcode2Types,
            ScanDistance = this.Barcode2ScanDistance,
            IgnoreMissingCode39StartStop = this.Barcode2IgnoreMissingCode39StartStop,
            AutoRepairImage = this.UseBarcode2AutoRepairImage,
            Location = this.Barcode2Location,
            MinimumLength = this.Barcode2MinimumLength,
            MaximumLength = this.Barcode2MaximumLength,
            StartsWith = this.Barcode2StartsWith,
            ModuloValue = this.Barcode2ModuloValue,
            ModuloWeightingMask = this.Barcode2ModuloWeightingMask,
        };

        /// <summary>
        /// Built the same way from the BatchHeaderBarcode fields, with
        /// UseBatchHeaderBarcodeAutoRepairImage as the repair flag.
        /// </summary>
        public BarcodeSearchConfiguration BatchHeaderBarcode => new BarcodeSearchConfiguration
        {
            BarcodeTypes = this.BatchHeaderBarcodeTypes,
            ScanDistance = this.BatchHeaderBarcodeScanDistance,
            IgnoreMissingCode39StartStop = this.BatchHeaderBarcodeIgnoreMissingCode39StartStop,
            AutoRepairImage = this.UseBatchHeaderBarcodeAutoRepairImage,
            Location = this.BatchHeaderBarcodeLocation,
            MinimumLength = this.BatchHeaderBarcodeMinimumLength,
            MaximumLength = this.BatchHeaderBarcodeMaximumLength,
            StartsWith = this.BatchHeaderBarcodeStartsWith,
            ModuloValue = this.BatchHeaderBarcodeModuloValue,
            ModuloWeightingMask = this.BatchHeaderBarcodeModuloWeightingMask,
        };

        /// <summary>
        /// Gives one method, never a combination. With batch scanning on, UseFixedPageCount on and
        /// FixedPageCount 4, it returns FixedPageCount. With FixedPageCount -1 it returns
        /// BarcodeDetection, and any other case returns SeparatorPages.
        /// </summary>
        public DocumentDetectionMethods PrimaryDocumentDetectionMethod
        {
            get
            {
                //fixed page count is first logical option
                if (this.UseBatchScanning)
                {
                    // A positive count wins first. FixedPageCount 3 with UseFixedPageCount on
                    // gives FixedPageCount.
                    if (this.UseFixedPageCount && this.FixedPageCount > 0)
                    {
                        return Models.DocumentDetectionMethods.FixedPageCount;
                    }
                    // -1 is the value that selects barcode detection. BarcodeTypes is not
                    // consulted here, unlike in DocumentDetectionMethods.
                    if (this.UseFixedPageCount && this.FixedPageCount == -1)
                    {
                        return Models.DocumentDetectionMethods.BarcodeDetection;
                    }

                    //if not, fallback to tricky legacy settings
                    return Models.DocumentDetectionMethods.SeparatorPages;
                }

                // Without batch scanning there is no document detection at all.
                return Models.DocumentDetectionMethods.None;
            }
        }

        /// <summary>
        /// Unlike PrimaryDocumentDetectionMethod, this can return combined flags and can return
        /// None while batch scanning is on. The property shares its name with its enum type, so C#
        /// lets the bare name DocumentDetectionMethods.None reach the enum member, just as the
        /// Models-qualified form does.
        /// </summary>
        public DocumentDetectionMethods DocumentDetectionMethods
        {
            get
            {
                if(this.UseBatchScanning)
                {
                    // A positive fixed count returns FixedPageCount alone, so the barcode checks
                    // below never add to it.
                    if (this.UseFixedPageCount && this.FixedPageCount > 0)
                    {
                        return Models.DocumentDetectionMethods.FixedPageCount;
                    }

                    // Flags are gathered into this value with bitwise OR, starting from None.
                    var to_return = DocumentDetectionMethods.None;

                    if(this.UseFixedPageCount)
                    {
                        // Only -1 adds barcode detection. With UseFixedPageCount on and
                        // FixedPageCount 0, or -2, nothing is added, and the result is None.
                        if(this.FixedPageCount == -1)
                        {
                            to_return |= DocumentDetectionMethods.BarcodeDetection;

                            // With FixedPageCount -1 and BarcodeTypes equal to
                            // TypeNoneSeparatorPages, the result is BarcodeDetection combined with
                            // SeparatorPages.
                            if(this.BarcodeTypes == BarcodeTypeFlags.TypeNoneSeparatorPages)
                            {
                                to_return |= DocumentDetectionMethods.SeparatorPages;
                            }
                            else if (this.BarcodeTypes == BarcodeTypeFlags.TypeNoneFixedPageCount)
                            {
                                // With BarcodeTypes equal to TypeNoneFixedPageCount, the result is
                                // BarcodeDetection combined with FixedPageCount. Any other
                                // BarcodeTypes leaves BarcodeDetection alone.
                                to_return |= DocumentDetectionMethods.FixedPageCount;
                            }
                        }
                    }
                    
                    // Separator pages apply only when the flag is off and the count is exactly 0.
                    // With the flag off and FixedPageCount 4, the result is None, whereas
                    // PrimaryDocumentDetectionMethod gives SeparatorPages for the same settings.
                    if(this.FixedPageCount == 0 && !this.UseFixedPageCount)
                    {
                        to_return |= DocumentDetectionMethods.SeparatorPages;
                    }

                    return to_return;
                }

                // With UseBatchScanning off, this matches PrimaryDocumentDetectionMethod.
                return Models.DocumentDetectionMethods.None;
            }
        }
    }
}
