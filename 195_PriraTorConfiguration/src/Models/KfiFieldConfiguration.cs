using PriraTor.Drawing;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Defines the properties and settings that make up a specific KfiField Definition.
    /// </summary>
    public sealed class KfiFieldConfiguration
    {
        /// <summary>
        /// Creates a deep copy of this field configuration.
        /// </summary>
        public KfiFieldConfiguration DeepClone()
        {
            // MemberwiseClone runs first so that every value-typed and string member is copied in
            // one step. The lines below then replace each reference member that must not be shared
            // with the original. Any reference-typed member that is not reassigned here stays
            // shared between the original and the clone. Add a line here whenever a new list or
            // nested settings object is added to this class.
            KfiFieldConfiguration clone = (KfiFieldConfiguration)MemberwiseClone();
            // The nested settings objects are replaced with their own copies, so editing the
            // clone's connection profile, lookup, output, validation or search settings never
            // reaches back into the original. Each of these members must be non-null when
            // DeepClone is called.
            clone.AlternativeIntegrationConnectionProfileReference = AlternativeIntegrationConnectionProfileReference.DeepClone();
            // ConnectorSettings and PluginSettings have private setters, so this class is the only
            // place that can swap in a copied instance. Callers cannot attach a fresh object to
            // the clone afterwards.
            clone.ConnectorSettings = this.ConnectorSettings.Clone();
            clone.DbSearch = DbSearch.DeepClone();
            // Lists of configuration objects are rebuilt element by element, so the clone gets new
            // lists that hold new objects. A shallow ToList would give new lists that still point
            // at the same discovery profiles.
            clone.DiscoveryProfiles = DiscoveryProfiles.Select(dp => dp.DeepClone()).ToList();
            // EnhancementOrder holds enum values, so a new list is enough to make it independent.
            // Reordering the clone's enhancements leaves the original order untouched. A null list
            // makes ToList throw ArgumentNullException.
            clone.EnhancementOrder = EnhancementOrder.ToList();
            // The regex lists hold strings, which are immutable, so copying the list itself is a
            // full copy. Adding or removing patterns on the clone does not change the original.
            clone.GridCurrencyReplaceRegexes = GridCurrencyReplaceRegexes.ToList();
            clone.GridDateReplaceRegexes = GridDateReplaceRegexes.ToList();
            clone.GridDecimalReplaceRegexes = GridDecimalReplaceRegexes.ToList();
            clone.GridHeaderKeywords = GridHeaderKeywords.ToList();
            // Input and output grid documents are cloned one by one. After this, the name and uid
            // lookup on the clone only ever returns the clone's own document objects.
            clone.GridInputDocuments = GridInputDocuments.Select(gd => gd.DeepClone()).ToList();
            clone.GridIntegerReplaceRegexes = GridIntegerReplaceRegexes.ToList();
            clone.GridOutputDocuments = GridOutputDocuments.Select(gd => gd.DeepClone()).ToList();
            clone.InputReplaceRegex = InputReplaceRegex.ToList();
            clone.LookupDataSource = LookupDataSource.DeepClone();
            clone.OutputDataSource = OutputDataSource.DeepClone();
            clone.OutputReplaceRegex = OutputReplaceRegex.ToList();
            clone.PluginSettings = this.PluginSettings.DeepClone();
            // Each process action is cloned individually, which keeps the order of the actions.
            // Two equal actions stay as two separate objects in the copy.
            clone.ProcessActions = ProcessActions.Select(pa => pa.DeepClone()).ToList();
            clone.ValidateDataSource = ValidateDataSource.DeepClone();
            return clone;
        }

        /// <summary>
        /// Finds a grid output document by its uid, falling back to its name.
        /// </summary>
        public GridOutputDocumentConfiguration GridOutputDocumentOrNullByNamedReference(INamedObjectReference named_reference)
        {
            // The uid match is tried across the whole list before any name match. A document whose
            // uid matches wins even if another document earlier in the list has a matching name.
            // Uids are compared with the invariant culture, ignoring case, so "ABC" and "abc" are
            // the same. Names fall back to the current culture, ignoring case, so whether two
            // names match can depend on the culture of the running thread. With duplicates, the
            // first document in list order is returned. An empty list returns null. string.Equals
            // treats two nulls as equal, so a reference with a null Uid matches the first document
            // that also has a null Uid. named_reference itself is only dereferenced inside the
            // predicates, so a null reference fails only when the list is not empty.
            return GridOutputDocuments.FirstOrDefault(document => string.Equals(document.Uid, named_reference.Uid, StringComparison.InvariantCultureIgnoreCase))
                ?? GridOutputDocuments.FirstOrDefault(document => string.Equals(document.Name, named_reference.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Gets or sets a value indicating whether to accept any value from the list for this field during an environment scan.
        /// When turning on this option, check that all the values from the list return correct results from the field validations (if any), otherwise unwanted documents may be exported.
        /// </summary>
        public bool AcceptNonListEntry { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to add a mid-tone of grey to separate zones when viewing the image at low resolutions.
        /// </summary>
        public bool ActivateAddZonePen { get; set; }

        /// <summary>
        /// Gets or sets an adjust brightness intensity to change to convert the zone to.
        /// </summary>
        public int AdjustBrightnessIntensity { get; set; }

        /// <summary>
        /// Gets or sets a regular expression that defines the text to use as the selection delimiter.
        /// </summary>
        public string AdhocSelectionDelimiter { get; set; } = string.Empty;

        /// <summary>
        /// Empty by default. The value is kept as plain text with no validation in this class.
        /// </summary>
        public string AlternativeEdrms { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to allow the operator to override the validation result during operator interaction stage.
        /// </summary>
        public bool AllowFieldValidationOverride { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow more than one adhoc selection to be stacked together on the field input.
        /// </summary>
        public bool AllowMultipleAdhocSelections { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically close the dropdown after item is selected.
        /// </summary>
        public bool AutoDropDown { get; set; } = true;
        /// <summary>
        /// Left at the enum's default value unless it is set explicitly.
        /// </summary>
        public AutoBrowseIntegrationWhen AutoBrowseIntegration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically complete the date by padding the date with zeros when viewing the captured value during an environment scan. Example: a date ’2/2/2016’ will show as ’02/02/2016’ when training reports. This option is not checked for environment scan jobs.
        /// </summary>
        public bool AutoCompleteDate { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to merge orphan pages into the preceding document.
        /// </para>
        /// <para>
        /// Orphan pages are defined as a page or set of pages which precede the first zone defined in an index definition and will not be attached to either this index of any following index.
        /// </para>
        /// </summary>
        public bool AutoMergeOrphans { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to move the cursor to the next field automatically when the exact number of characters have been entered into the field.
        /// </summary>
        public bool AutoMoveToNextField { get; set; }

        /// <summary>
        /// Starts at the enum's default value, like the other enum settings that have no
        /// initializer.
        /// </summary>
        public AutoSubmitDocumentWhen AutoSubmitDocumentWhen { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore barcode fields when the Code39 start and stop characters are not present during a barcode read.
        /// </summary>
        public bool BarcodeIgnoreMissingCode39StartStop { get; set; }

        /// <summary>
        /// Gets or sets the barcode array index number. This is the sequence the barcode type records are stored in memory by the barcode reader. The first barcode type is index 0. This will be the index where there is only one barcode type in the dictionary.
        /// </summary>
        public int BarcodeIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to locate the barcode anywhere within the designated zone, if the Barcode settings are: 1st and more and the zone coordinates are set to zero zero. Default: Unchecked – only barcodes positioned on the first character of the zone. Warning: Be wary of locating the barcode anywhere within the designated zone when the same barcode provider returns artifacts from the scan. This will lead to false positive barcode matching.
        /// </summary>
        public bool BarcodeLocatedAnywhere { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of the barcode value returned from the scanner, e.g. a barcode of 12345678 would give a maximum length of 8. This is used to remove artifacts (overlapping lines creating the same translated barcode shape as a true barcode). If any doubt, set this value much lower than the minimum length. It has a maximum number length of 3 characters.
        /// </summary>
        public int BarcodeMaximumLength { get; set; }

        /// <summary>
        /// Gets or sets the minimum length of the barcode value returned from the scanner, e.g. a barcode of 12345678 would give a minimum length of 8. This is used to remove artifacts ie. overlapping lines creating the same translated barcode shape as a true barcode. If any doubt, set this value much lower than the minimum length. It has a maximum number length of 3 characters.
        /// </summary>
        public int BarcodeMinimumLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update the batch sequence number after the batch sequence value has been changed through a script.
        /// </summary>
        public bool BatchSequenceUpdated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to blackout the zone on the first output file.
        /// </summary>
        public bool BlackoutZoneOn1stOutputFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to blackout the zone on the second output file when dual pass blackout is in use.
        /// </summary>
        public bool BlackoutZoneOn2ndOutputFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to bring up the modern Explorer dialog when browsing for a directory/folder on the file system.
        /// </summary>
        public bool BrowseExplorerFolder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the field supports the ability to browse for a value from a provided external connector.
        /// </summary>
        public bool BrowseViaPlugin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to browse to an existing word list file when browsing for an OCR word list.
        /// </summary>
        public bool BrowseOcrWordList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to capture words during OCR processing.
        /// </summary>
        public bool CaptureOcrWords { get; set; }

        /// <summary>
        /// Gets or sets the value to set the Blue colour component to if the Blue colour component is between the Colour Blue Start and the Colour Blue End.
        /// </summary>
        public int ColourBlueReplace { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets how colours in a range are renoved.
        /// </para>
        /// <para>
        /// <list type="bullets">
        /// <item><see cref="ColourDropoutTypes.BlackDropout"/> - Converts the colour range to a specified colour ramp.</item>
        /// <item><see cref="ColourDropoutTypes.ColourDropout"/> - Removes the colour range and replaces the colours with a 0% intensity of the same colour.</item>
        /// <item><see cref="ColourDropoutTypes.DropoutReplace"/> - Removes the colour range and replaces the colours with a specific RGB value.</item>
        /// <item><see cref="ColourDropoutTypes.KeepOnly"/> - Removes the colour range and replaces the colours with white.</item>
        /// <item><see cref="ColourDropoutTypes.RampDropout"/> - Removes the colour range and replaces the colours with progressively darker shade of white and grey based on RGB values, with Black being reserved for the darkest shade.</item>
        /// </list>
        /// </para>
        /// </summary>
        public ColourDropoutTypes ColourDropoutType { get; set; }
        /// <summary>
        /// Works together with ColourDropoutType and the per-channel start, end and replace values
        /// below. No rule in this class ties them together.
        /// </summary>
        public ColourConversions ColourConversion { get; set; }

        /// <summary>
        /// Gets or sets the value to set the Green colour component to if the Green colour component is between the Colour Green Start and the Colour Green End.
        /// </summary>
        public int ColourGreenReplace { get; set; }

        /// <summary>
        /// Gets or sets the value to set the Red colour component to if the Red colour component is between the Colour Red Start and the Colour Red End.
        /// </summary>
        public int ColourRedReplace { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the blue channel should begin to be removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourBlueStart { get; set; } = 1;

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the blue channel should stop being removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourBlueEnd { get; set; } = 175;

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the green channel should begin to be removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourGreenStart { get; set; } = 1;

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the green channel should stop being removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourGreenEnd { get; set; } = 175;

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the red channel should begin to be removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourRedStart { get; set; } = 1;

        /// <summary>
        /// <para>
        /// Gets or sets the colour value where the red channel should stop being removed.
        /// </para>
        /// <para>
        /// Range 0 to 255. Where 0 is black (BlackDropout or ColourDropout) and 255 is full white.
        /// </para>
        /// </summary>
        public int ColourRedEnd { get; set; } = 175;

        /// <summary>
        /// <para>
        /// Gets or sets the thickness of the lines used to painting over to remove the comb.
        /// </para>
        /// </summary>
        public int CombRemovalThickness { get; set; } = 5;

        /// <summary>
        /// <para>
        /// Gets or sets the spacing in pixels between the lines used to paint over to remove the comb.
        /// </para>
        /// </summary>
        public int CombRemovalSpacing { get; set; } = 60;

        /// <summary>
        /// <para>
        /// Gets or sets the height of the lines used to paint over to remove the comb.
        /// </para>
        /// </summary>
        public int CombRemovalHeight { get; set; } = 15;

        /// <summary>
        /// Gets or sets the default cursor location for the field.
        /// </summary>
        public CursorLocations DefaultCursorLocation { get; set; }

        /// <summary>
        /// Empty by default. DeepClone copies it by reference, which is fine because strings are
        /// immutable.
        /// </summary>
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// The default is the literal text "None" rather than an empty string. Code that checks for
        /// "no dictionary" has to compare against that text.
        /// </summary>
        public string DictionaryName { get; set; } = "None";

        /// <summary>
        /// Gets or sets a value indicating whether to disable the operators data entry when completing an environment scan.
        /// </summary>
        public bool DisableDataEntry { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to combine multiple matched pages into a single selection circle.
        /// </para>
        /// </summary>
        public DiscoveryMatchReturnMode DiscoveryMatchReturnMode { get; set; }

        /// <summary>
        /// Defaults to 90, the same as the OCR, ICR and MICR thresholds in this class.
        /// </summary>
        public int DiscoveryConfidenceThreshold { get; set; } = 90;

        /// <summary>
        /// The default language is the literal name "English", matching OcrLanguage and
        /// IcrLanguage.
        /// </summary>
        public string DiscoveryLanguage { get; set; } = "English";

        /// <summary>
        /// Gets or sets the comparison operator when running a field comparison validation.
        /// </summary>
        public string ComparisonValidationOperator { get; set; } = "=";

        /// <summary>
        /// Used with ComparisonValidationOperator, whose default is "=". Nothing in this class
        /// enforces a value when EnableComparisonValidation is on.
        /// </summary>
        public string ComparisonValidationToFieldValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the field should perform field comparison validations.
        /// </summary>
        public bool EnableComparisonValidation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the field value should be tested against a input string to remove.
        /// </summary>
        public bool EnableConditionalProcessing { get; set; }

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public PaperSizes DiscoverySkipPagesLargerThan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the field should use the metadata from the connector.
        /// </summary>
        public bool EnablePluginValidation { get; set; }

        /// <summary>
        /// Gets or sets a value to indicate whether discovery should use a fast optimiserd page search when locating the discovery profile string.
        /// </summary>
        public bool DiscoveryUseOptimisticPageSearch { get; set; }

        /// <summary>
        /// A separate switch from EnableOdbcLookup and EnableOdbcValidation. Each ODBC path is
        /// turned on independently.
        /// </summary>
        public bool EnableOutputOdbcStatement { get; set; }

        /// <summary>
        /// Gets or sets a value defining the date format to apply for use with quick fill single keystroke date input.
        /// </summary>
        public string DateMask { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to use the PDF text only from the document as the populated discovery string.
        /// </summary>
        public bool DiscoveryUsePdfTextOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to break a field value into separate words when manually typing input.
        /// </summary>
        public bool DisplayAllowWrapping { get; set; }

        /// <summary>
        /// The display sizing values all default to 0. No range is enforced here.
        /// </summary>
        public int DisplayIndentCount { get; set; }

        public int DisplayLength { get; set; }

        public int DisplayTextRowCount { get; set; }

        /// <summary>
        /// Both custom enhancement values are held as comma-separated text that defaults to "1,1".
        /// The text is not parsed or checked in this class, so a malformed value is only found by
        /// whoever reads it.
        /// </summary>
        public string EnhancementThinnerCustomValues { get; set; } = "1,1";

        public string EnhancementThickerCustomValues { get; set; } = "1,1";

        /// <summary>
        /// Gets or sets a value indicating whether to display the image in the editor form when manually editing the zone post scan via the environment form.
        /// </summary>
        public bool EditZoneImageInSecondaryViewer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether OCR should use dot matrix handling.
        /// </summary>
        public bool EnableDotMatrix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Odbc lookup validation.
        /// </summary>
        public bool EnableOdbcLookup { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Odbc validation.
        /// </summary>
        public bool EnableOdbcValidation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Odbc validation error message replacement.
        /// </summary>
        public bool EnableOdbcValidationErrorSubstitutionText { get; set; }

        /// <summary>
        /// Gets or sets the message to display when Odbc validation fails.
        /// </summary>
        public string OdbcValidationErrorSubstitutionText { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to enable positioning zone relative to another zone.
        /// </summary>
        public bool EnablePositionIsRelativeTo { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to run the OCR process twice increasing print recognition but decreasing process speed and maybe increasing rejection rates.
        /// </para>
        /// </summary>
        public bool OcrRunSecondPass { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to handle separation of text characters.
        /// </para>
        /// <para>
        /// Can sometimes result in reduced accuracy, should be set to false where tables are being processed instead.
        /// </para>
        /// </summary>
        public bool OcrSegmentationMultipleTextLines { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to handle text processing grid handling where characters from different rows overlap.
        /// </para>
        /// </summary>
        public bool OcrSegmentationSplitOverlappingChars { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to return the largest confidence of text characters even if one inputted character has a lower or equal confidence to the condifence threshold.
        /// </para>
        /// <para>
        /// Keep this property set to false unless the use is aware of how confidence levels work.
        /// </para>
        /// </summary>
        public bool OcrUseHighestConfidenceCharacter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to for this field to use a discovery profile built using the UPA.
        /// </summary>
        public bool UseAuthorityServerGridProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically sync the discovery profiles in this definition with the UPA if the definition is saved.
        /// </summary>
        public bool SyncDiscoveryProfilesToAuthorityServer { get; set; }

        /// <summary>
        /// Gets or sets the maximum accepted percentage of a successful barcode hit.
        /// </summary>
        public decimal HitFillMaximumPercentage { get; set; } = 100;

        /// <summary>
        /// Gets or sets the minimum accepted percentage of a successful barcode hit.
        /// </summary>
        public decimal HitFillMinimumPercentage { get; set; } = 5;

        /// <summary>
        /// <para>
        /// Gets or sets the percentage which OMR can be below the OMR hit fill percentage before producing a soft fail.
        /// </para>
        /// <para>
        /// Operator is business rule dependent.
        /// </para>
        /// </summary>
        public decimal HitFillQuestionablePercentage { get; set; } = 1;

        /// <summary>
        /// A text value that defaults to "1", not a number. It sits alongside MissValue, which is
        /// what BlankValue returns for OMR fields.
        /// </summary>
        public string HitValue { get; set; } = "1";

        /// <summary>
        /// Gets or sets a value indicating whether to hide the field from the operator in the environment form.
        /// </summary>
        public bool HideFieldFromOperator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the field zone from the operator in the environment form.
        /// </summary>
        public bool HideZoneFromOperator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to an intelligent engine is being used to recognise characters. Setting IcrEngine to Default will allow the ICR Engine to identify and use the best engine based upon the project settings and the type of ICR text is being processed.
        /// </summary>
        public IcrEngineTypes IcrEngineType { get; set; }

        /// <summary>
        /// Gets or sets the type of field being captured, either numeric, alpha or alphanumeric.
        /// </summary>
        public IcrFieldTypes IcrFieldType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use ICR text field settings.
        /// </summary>
        public bool IcrSegmentationMultipleTextLines { get; set; }
        /// <summary>
        /// Both ICR segmentation flags default to false, like the OCR segmentation flags above.
        /// </summary>
        public bool IcrSegmentationSplitMergedChars { get; set; }
        public bool IcrSegmentationSplitOverlappingChars { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore the field non existing on the page being processing.
        /// </summary>
        public bool IgnoreFieldIfPageIsMissing { get; set; }

        /// <summary>
        /// Defaults to 0. No sign or range is enforced here.
        /// </summary>
        public int IncrementPreviousValueBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to increment the batch sequence number after a batch has been processed.
        /// </summary>
        public bool IncrementSequenceAfterBatch { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to increment the batch sequence number after a document has been processed.
        /// </summary>
        public bool IncrementSequenceAfterDoc { get; set; }

        /// <summary>
        /// Defaults to 0, like IncrementPreviousValueBy.
        /// </summary>
        public int IncrementValueBy { get; set; }

        /// <summary>
        /// This field's position, which PartnerIndex adds PartnerOffset to. Changing Index also
        /// moves the partner that PartnerIndex reports.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the type of case change to process.
        /// </summary>
        public CaseChanges IndexCase { get; set; }

        /// <summary>
        /// A plain flag. It is not derived from DateMask or OutputDateMask.
        /// </summary>
        public bool IsDate { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether the field zone is set as the default field zone for the field definition.
        /// </para>
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// The grid settings further down sit alongside this flag. This class does not check
        /// whether they are set consistently with it.
        /// </summary>
        public bool IsGrid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the field is mandatory. Set to false when not combining select/adhoc fields as a stacked field. This indicates that the field contents must be captured in the environment scan and will throw an non captured KFI error when left un-filled.
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether the characters entered are numeric data - 0 through 9.
        /// </para>
        /// <para>
        /// Checking this field tells the system to check that only Numeric data was entered.
        /// </para>
        /// <para>
        /// This parameter is not valid for a MICR/CMC7/SBAN field or a Barcode field.
        /// </para>
        /// </summary>
        public bool IsNumeric { get; set; }

        /// <summary>
        /// Gets or sets the number of characters to keep from the left of the element at index. Zero prevents processing.
        /// </summary>
        public int KeepLeftChars { get; set; }

        /// <summary>
        /// Gets or sets the number of characters to keep from the right of the element at index. Zero prevents processing.
        /// </summary>
        public int KeepRightChars { get; set; }

        /// <summary>
        /// Empty by default. The text is not interpreted here.
        /// </summary>
        public string KfiFieldValidationString { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the minimum and maximum amount of characters allow to be entered.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether to allow multiple OMR zones define within the value of the OMR field zone.
        /// </para>
        /// </summary>
        public bool LineMarkAllowMultiple { get; set; }

        /// <summary>
        /// Gets or sets the maximum percentage of more than one visually significant focus of darkness that OMR will process as hits.
        /// </summary>
        public decimal LineMarkBlockLengthPercent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to have OMR evaluate the end points of a line mark zone.
        /// </summary>
        public bool LineMarkDetectEndPoints { get; set; }

        /// <summary>
        /// Gets or sets the maximum percentage of a monochromatic range of pixels that will return a successful OMR hit.
        /// </summary>
        public decimal LineMarkMaximumFillPercent { get; set; }

        /// <summary>
        /// Gets or sets the minimum percentage of a monochromatic range of pixels that will return a successful OMR hit.
        /// </summary>
        public decimal LineMarkMinimumFillPercent { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the value that OMR should round the OMR hit OCR values to.
        /// </para>
        /// <para>
        /// This must be a number between 2 and 7.
        /// </para>
        /// </summary>
        public int LineMarkRoundingAmount { get; set; }

        /// <summary>
        /// Range values and their delimiter are both kept as free text, defaulting to empty. This
        /// class does not split or check them.
        /// </summary>
        public string LineMarkRangeValues { get; set; } = string.Empty;
        public string LineMarkValueDelimiter { get; set; } = string.Empty;

        /// <summary>
        /// Separate from DefaultValue. Both default to empty.
        /// </summary>
        public string ListDefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the markup text colour.
        /// </summary>
        public string MarkupColour { get; set; } = "Black";

        /// <summary>
        /// Gets or sets the font name and font size value for the markup text.
        /// </summary>
        public string MarkupFontSettings { get; set; } = "Times New Roman;12;Regular";

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public JustificationPositions MarkupJustification { get; set; }

        /// <summary>
        /// Gets or sets the page number to place the markup text on (there is no limitation on the page number).
        /// </summary>
        public int MarkupPage { get; set; } = -1;

        /// <summary>
        /// <para>
        /// Gets or sets the maximum charcters per line in a grid page.
        /// </para>
        /// </summary>
        public int GridMaxColumnCharacters { get; set; }

        /// <summary>
        /// Defaults to 133. This class applies no range check.
        /// </summary>
        public int GridDataFontScale { get; set; } = 133;

        /// <summary>
        /// Gets or sets the output number of pages for a grid document.
        /// </summary>
        public int GridMaxPageCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to wrap long text into multiple lines per row.
        /// </summary>
        public bool GridWrapLongText { get; set; } = true;

        /// <summary>
        /// Gets or sets the bottom percentage to keep when removing whitespace from spare area at bottom of page.
        /// </summary>
        public decimal GridBottomWhitespace { get; set; } = (decimal)2.2;

        /// <summary>
        /// Gets or sets a value indicating whether to remove and format currency symbols during autoprocessing cleanup.
        /// </summary>
        public bool UseGridCurrencyCleanUp { get; set; } = true;

        /// <summary>
        /// The text patterns are copied into a new list by DeepClone. An empty list is allowed.
        /// </summary>
        public List<string> GridCurrencyReplaceRegexes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether to remove and format date values during autoprocessing cleanup.
        /// </summary>
        public bool UseGridDateCleanUp { get; set; } = true;
        /// <summary>
        /// A new list is made per instance, so two configurations never share the same date pattern
        /// list.
        /// </summary>
        public List<string> GridDateReplaceRegexes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether to remove and format decimal values during autoprocessing cleanup.
        /// </summary>
        public bool UseGridDecimalCleanUp { get; set; } = true;
        /// <summary>
        /// A new list is created for every instance, like the other grid pattern lists.
        /// </summary>
        public List<string> GridDecimalReplaceRegexes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether to remove and format integer values during autoprocessing cleanup.
        /// </summary>
        public bool UseGridIntegerCleanUp { get; set; } = true;
        /// <summary>
        /// A new list is created for every instance and copied by DeepClone.
        /// </summary>
        public List<string> GridIntegerReplaceRegexes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether to show all, approved or no rows.
        /// </summary>
        public GridDataInclusionModes GridDataRowsInclusionMode { get; set; } = GridDataInclusionModes.ExcludeByDefault;

        /// <summary>
        /// Empty by default.
        /// </summary>
        public string GridDefaultFilterTag { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the shared EmptyReference value. This member is not reassigned in DeepClone,
        /// so the clone holds the same reference value as the original. It can be resolved against
        /// GridOutputDocuments through GridOutputDocumentOrNullByNamedReference.
        /// </summary>
        public NamedObjectReference<GridOutputDocumentConfiguration> GridDefaultPromptOutput { get; set; } = NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;
        /// <summary>
        /// A new list per instance. DeepClone copies the list, not just the reference.
        /// </summary>
        public List<string> GridHeaderKeywords { get; set; } = new List<string>();
        /// <summary>
        /// Empty by default.
        /// </summary>
        public string GridInputDefaultName { get; set; } = string.Empty;
        /// <summary>
        /// Each document in this list is deep-cloned individually by DeepClone.
        /// </summary>
        public List<GridInputDocumentConfiguration> GridInputDocuments { get; set; } = new List<GridInputDocumentConfiguration>();

        /// <summary>
        /// Defaults to 1, while GridMaxPageCount defaults to 0. This class does not check that the
        /// minimum stays at or below the maximum.
        /// </summary>
        public int GridMinPageCount { get; set; } = 1;

        /// <summary>
        /// Gets or sets the character to delimited columns by.
        /// </summary>
        public string GridOutputColumnDelimiter { get; set; } = ",";

        /// <summary>
        /// Searched by GridOutputDocumentOrNullByNamedReference, first by uid and then by name.
        /// Keep uids unique, because only the first match is ever returned.
        /// </summary>
        public List<GridOutputDocumentConfiguration> GridOutputDocuments { get; set; } = new List<GridOutputDocumentConfiguration>();

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool GridOutputHeaderNames { get; set; }

        /// <summary>
        /// Defaults to false. It sits alongside GridOutputRowDelimiter, whose default is "~".
        /// </summary>
        public bool GridOutputRemoveRowDelimiters { get; set; }

        /// <summary>
        /// Gets or sets the default end of file character to delimit rows by.
        /// </summary>
        public string GridOutputRowDelimiter { get; set; } = "~";

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool GridOutputRowsOnNewLine { get; set; }

        /// <summary>
        /// The separate file's name and path both default to empty. They are used with
        /// GridOutputToSeparateFile.
        /// </summary>
        public string GridOutputSeparateFileName { get; set; } = string.Empty;
        public string GridOutputSeparateFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to output the column headers to a separate file.
        /// </summary>
        public bool GridOutputToSeparateFile { get; set; }

        /// <summary>
        /// Automatic enhancement is on by default for grid fields. The grid profile name and uid
        /// start empty.
        /// </summary>
        public bool GridPerformAutoEnhancement { get; set; } = true;
        public string GridProfileName { get; set; } = string.Empty;
        public string GridProfileUid { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to surround column text in quotes if it contains the delimiter character.
        /// </summary>
        public bool GridQuoteOutput { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to move to next batch automatically after user selection sending documents to exceptions.
        /// </summary>
        public bool GridAutoProcess { get; set; }
        /// <summary>
        /// Both start at their enum defaults.
        /// </summary>
        public DiscoveryAreas GridSearchArea { get; set; }
        public SecondaryOcrFlags GridSecondaryOcrFlags { get; set; }

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public GridFilterSources GridFilterMode { get; set; }
        /// <summary>
        /// The default combines four summary-row flags with bitwise OR. Adding or removing one flag
        /// does not affect the others.
        /// </summary>
        public GridSummaryRowFlags GridVisibleSummaryRows { get; set; } = GridSummaryRowFlags.ShowOutputTo | GridSummaryRowFlags.ShowTotals | GridSummaryRowFlags.ShowChecks | GridSummaryRowFlags.ShowDifference;
        /// <summary>
        /// Both flags default to false.
        /// </summary>
        public bool GridShowNewMapPrompt { get; set; }
        public bool GridForceValidationFixes { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool GridHighlightHighConfOcr { get; set; }

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public GridFileFormats GridOutputFormat { get; set; }

        /// <summary>
        /// Gets or sets the calculation value to divide the modulo weighting mask total by to test for a remainder of zero.
        /// </summary>
        public string ModuloValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a mask used for calculating any barcode fields that require checksum validation.
        /// </summary>
        public string ModuloWeightingMask { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the maximum number of characters allow to be entered.
        /// </summary>
        public int MaxLength { get; set; } = 255;

        /// <summary>
        /// Gets or sets the minimum number of characters allow to be entered.
        /// </summary>
        public int MinLength { get; set; } = 1;

        /// <summary>
        /// <para>
        /// Gets or sets the MICR confidence level that is acceptable for a sucessful MICR read (between 0 and 100).
        /// </para>
        /// </summary>
        public int MicrConfidenceThreshold { get; set; } = 90;

        /// <summary>
        /// Gets or sets the maximum character height (in pixels) of a MICR character.
        /// </summary>
        public int MicrMaximumCharacterHeight { get; set; } = 200;

        /// <summary>
        /// Gets or sets the minimum character height (in pixels) of a MICR character.
        /// </summary>
        public int MicrMinimumCharacterHeight { get; set; } = 1;

        /// <summary>
        /// Empty by default. The expression is not compiled or checked here.
        /// </summary>
        public string LimitExtractValueRegex { get; set; } = string.Empty;

        /// <summary>
        /// <para>
        /// Gets or sets the item number to pull out of the sequence of MICR fields.
        /// </para>
        /// </summary>
        public int ExtractItem { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool ZoneLocatedRelativeToCorner { get; set; }

        /// <summary>
        /// Gets or sets a fixed value to return when a value is not captured OMR.
        /// </summary>
        public string MissValue { get; set; } = string.Empty;

        /// <summary>
        /// Empty by default. Grid output documents are looked up by their own Name, not by this
        /// one.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Empty by default. It is kept apart from MissValue.
        /// </summary>
        public string NAValue { get; set; } = string.Empty;

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public NegateTypes NegateZone { get; set; }

        /// <summary>
        /// Gets or sets the HTML markup text.
        /// </summary>
        public string Notes { get; set; } = string.Empty;

        /// <summary>
        /// <para>
        /// Gets or sets the OCR character sets that affect what characters are acceptable when OCR is processing text.
        /// </para>
        /// </summary>
        public OcrCharacterSets OcrCharacterSets { get; set; } = OcrCharacterSets.All;

        /// <summary>
        /// Gets or sets the OCR confidence level that is acceptable for a sucessful OCR read (between 0 and 100).
        /// </summary>
        public int OcrConfidenceThreshold { get; set; } = 90;

        /// <summary>
        /// <para>
        /// Gets or sets the OCR filling method.
        /// </para>
        /// </summary>
        public OcrFillingMethods OcrAdvancedFillingMethod { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the OCR language for processing characters.
        /// </para>
        /// </summary>
        public string OcrLanguage { get; set; } = "English";

        /// <summary>
        /// Gets or sets the maximum character height (in pixels) of a OCR character.
        /// </summary>
        public int OcrMaximumCharacterHeight { get; set; }

        /// <summary>
        /// Gets or sets the minimum character height (in pixels) of a OCR character.
        /// </summary>
        public int OcrMinimumCharacterHeight { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the OCR performance level.
        /// </para>
        /// </summary>
        public RecognitionPerformanceModes OcrPerformance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to return the largest character in the recognized string instead of the massed output recognition characters from the OCR engine.
        /// </summary>
        public bool OcrReturnLargestCharacter { get; set; }

        /// <summary>
        /// Gets or sets the text OCR should search for within the field.
        /// </summary>
        public string OcrFindText { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the OCR search area percentage to focus on when locating the [Find] string.
        /// </summary>
        public int OcrSearchAreaPercent { get; set; } = 400;

        /// <summary>
        /// Each instance gets its own data source object. DeepClone replaces it with a copy.
        /// </summary>
        public DataSourceConnectionSettings LookupDataSource { get; set; } = new DataSourceConnectionSettings();

        /// <summary>
        /// Gets or sets the ODBC image retrieval option. Use to return an image from a field value.
        /// </summary>
        public OdbcImageReturnTypes OdbcImageRetrievalOption { get; set; }

        /// <summary>
        /// Gets or sets the ODBC output parameter size.
        /// </summary>
        public int OdbcOutputParameterSize { get; set; }

        /// <summary>
        /// Gets or sets the ODBC parameter name.
        /// </summary>
        public string OdbcOutputParameterName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the ODBC output parameter type.
        /// </summary>
        public OdbcParameterTypes OdbcOutputParameterType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the ODBC output parameter.
        /// </summary>
        public bool UseOdbcOutputParameter { get; set; }

        /// <summary>
        /// Gets or sets the ODBC field value. Type in your text here, and/or put the database field you want to use in braces. e.g. {FILENAME}.
        /// </summary>
        public string OdbcFieldValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the ODBC fallback search value. Set this value if you want to automatically replace a field value if a lookup does not return a result. Use an empty string for no fallback action.
        /// </summary>
        public string OdbcFallbackSearch { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the ODBC SQL statement to be run.
        /// </summary>
        public string OdbcSQLStatement { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the action on the field when the ODBC lookup should be rebuilt.
        /// </summary>
        public OdbcLookupTypes RebuildOdbcLookupList { get; set; }

        /// <summary>
        /// Gets or sets the format to output captured values in.
        /// </summary>
        public string OutputFieldFormat { get; set; } = "None";

        /// <summary>
        /// Empty by default, like DateMask.
        /// </summary>
        public string OutputDateMask { get; set; } = string.Empty;
        /// <summary>
        /// Each instance gets its own object. DeepClone gives the clone a separate copy.
        /// </summary>
        public DataSourceConnectionSettings OutputDataSource { get; set; } = new DataSourceConnectionSettings();

        /// <summary>
        /// Gets or sets the ODBC validation action when output value should be rebuilt.
        /// </summary>
        public OdbcLookupTypes RebuildOutputOdbcLookupList { get; set; }

        /// <summary>
        /// Starts at the enum's default value, like the other two rebuild settings.
        /// </summary>
        public OdbcLookupTypes RebuildValidateOdbcLookupList { get; set; }

        /// <summary>
        /// Gets or sets the ODBC SQL statement for output.
        /// </summary>
        public string OutputOdbcSQLStatement { get; set; } = string.Empty;
        /// <summary>
        /// The comparison text and its condition are used as a pair. They default to empty and the
        /// enum default.
        /// </summary>
        public string OutputOriginalFileComparisonValue { get; set; } = string.Empty;
        public FieldConditions OutputOriginalFileCondition { get; set; }

        /// <summary>
        /// Copied into a new list by DeepClone.
        /// </summary>
        public List<string> OutputReplaceRegex { get; set; } = new List<string>();

        /// <summary>
        /// On by default.
        /// </summary>
        public bool OutputSQLOnFirstSinglePageOnly { get; set; } = true;

        /// <summary>
        /// Held as text, not as a number, and empty by default.
        /// </summary>
        public string PositionInFile { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 0. It is paired with EnablePositionIsRelativeTo.
        /// </summary>
        public int PositionRelativeToZone { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool ProcessZoneOnBatchHeaderPageOnly { get; set; }

        /// <summary>
        /// Gets or sets the type of operation to retrieve the indicate value from a global variable.
        /// </summary>
        public FieldVariableTypes ReadVariableType { get; set; }

        /// <summary>
        /// Each action is deep-cloned by DeepClone. The list order is kept as it is.
        /// </summary>
        public List<FieldProcessActionConfiguration> ProcessActions { get; set; } = new List<FieldProcessActionConfiguration>();

        /// <summary>
        /// Both range bounds are held as text and default to empty. This class does not compare
        /// them.
        /// </summary>
        public string RangeFrom { get; set; } = string.Empty;
        public string RangeTo { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the type of field (text or image).
        /// </summary>
        public RecognitionTypes RecognitionType { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the zone dimensions defining the location of the field.
        /// </para>
        /// <para>
        /// Note: Since this is a composite from Left, Top and width and height you cannot bind this to the WindowsForm Designer control.
        /// </para>
        /// </summary>
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Gets or sets the percentage by which the zone width is either made wider or smaller.
        /// </summary>
        public int ResizeZoneHorizontally { get; set; }

        /// <summary>
        /// Gets or sets the percentage by which the zone height is either made taller or smaller.
        /// </summary>
        public int ResizeZoneVertically { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to retain the field value for use in later field operations.
        /// </summary>
        public bool Retain { get; set; }

        /// <summary>
        /// Gets or sets the index of the field to send the retained value to if the value is to be used as the output of the field which retrieved it.
        /// </summary>
        public int FieldToAddToReusePreviousValue { get; set; }

        /// <summary>
        /// Defaults to 0. It is separate from Index.
        /// </summary>
        public int FieldSequenceNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to reuse a previously read value being read with READ(n).
        /// </summary>
        public bool ReusePreviousFieldValue { get; set; }

        /// <summary>
        /// <para>
        /// Defines the field index which should have its value re-assigned to this current field.
        /// </para>
        /// </summary>
        public int PreviousValueField { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the type of variable to write to.
        /// </para>
        /// </summary>
        public FieldVariableTypes WriteVariableType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show the search border around the zone.
        /// </summary>
        public bool ShowSearchBorder { get; set; }

        /// <summary>
        /// Gets or sets a value skip the operation of retrieving a value from a lookup table and rather use the value in the field to be validated against the lookup table.
        /// <para>
        /// Only applicable when <see cref="EnableOdbcLookup"/> is also true.
        /// </para>
        /// </summary>
        public bool SkipLookupWhenFieldAlreadyHasValue { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool SortList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to rotate the zone for easier recognition via OMR.
        /// </summary>
        public bool RotateAutoBcr { get; set; }

        /// <summary>
        /// Gets or sets the amount to rotate the zone by.
        /// </summary>
        public int RotateZoneBy { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the number of rows to break the zone down into.
        /// </para>
        /// <para>
        /// e.g. width of 100 if you set rows in zone to 10 you get 10 zones of 10 pixels wide each with the same left and height.
        /// </para>
        /// </summary>
        public int RowsInZone { get; set; }

        /// <summary>
        /// Gets or sets a delimiter to used to concatenate multiple rows in zone together.
        /// </summary>
        public string RowsInZoneDelimiter { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool SendToExceptions { get; set; }

        /// <summary>
        /// Both comparison strings default to empty.
        /// </summary>
        public string SetErrorWhenInputStringEquals { get; set; } = string.Empty;
        public string SetErrorWhenInputStringNotEquals { get; set; } = string.Empty;

        /// <summary>
        /// <para>
        /// Gets or sets the amount of pixels between any white pixels when considering an any white pixels between areas which
        /// should be considered together.
        /// </para>
        /// <para>
        /// e.g. if 1, then any white pixel is considered a gap, if 3 only a white block 3 pixels high or more is considered a gap.
        /// </para>
        /// </summary>
        public int ZoneRemoveLineMaxPixelGapWidth { get; set; } = 1;

        /// <summary>
        /// Horizontal and vertical minimum line lengths both default to 64.
        /// </summary>
        public int RemoveHLinesMinLength { get; set; } = 64;

        /// <summary>
        /// Defaults to 64, the same as RemoveHLinesMinLength.
        /// </summary>
        public int RemoveVLinesMinLength { get; set; } = 64;

        /// <summary>
        /// Defaults to 6.
        /// </summary>
        public int ZoneRemoveLineLteWidthPixels { get; set; } = 6;

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int ZoneDespecklePixels { get; set; } = 1;

        /// <summary>
        /// Gets or sets the value to set the ICR zone recognition ToolsSettings to.
        /// </summary>
        public int IcrZoneRecSet { get; set; } = 255;

        /// <summary>
        /// <para>
        /// Gets or sets a regular expression to use when looking for a section to paint over/ignore when using a fiel of IcrFieldTypes.Custom or ThisFieldTypes.keyword.
        /// </para>
        /// </summary>
        public string IcrFieldTypeRegex { get; set; } = string.Empty;

        /// <summary>
        /// <para>
        /// Gets or sets the minum starting column to apply a find/ignore area  when using a field type of IcrFieldTypes.Customer or IcrFieldTypes.Numeric.
        /// </para>
        /// </summary>
        public int MaskStartColumn { get; set; } = 1;

        /// <summary>
        /// <para>
        /// Gets or sets the minum live column to apply a find/ignore area  when using a field type of IcrFieldTypes.Customer or IcrFieldTypes.Numeric.
        /// </para>
        /// </summary>
        public int MaskEndColumn { get; set; } = 255;

        /// <summary>
        /// Gets or sets the language to use when performing ICR on the zone.
        /// </summary>
        public string IcrLanguage { get; set; } = "English";

        /// <summary>
        /// Gets or sets the ICR confidence level that is acceptable for a sucessful ICR read (between 0 and 100).
        /// </summary>
        public int IcrConfidenceThreshold { get; set; } = 90;

        /// <summary>
        /// Gets or sets the maximum character height (in pixels) of a ICR character.
        /// </summary>
        public int IcrMaximumCharacterHeight { get; set; } = 200;

        /// <summary>
        /// Gets or sets the minimum character height (in pixels) of a ICR character.
        /// </summary>
        public int IcrMinimumCharacterHeight { get; set; } = 1;

        /// <summary>
        /// The input filter settings below all start empty, false or 0. The exception is
        /// UseInputReplaceRegex, which starts true.
        /// </summary>
        public bool UseLegacyInputFilters { get; set; }

        public string CharactersToRemove { get; set; } = string.Empty;
        public string CustomExtractCharacters { get; set; } = string.Empty;
        public bool UseCustomCharacterFilter { get; set; }
        public string CustomCharacterFilterValues { get; set; } = string.Empty;
        /// <summary>
        /// On by default, while its pattern list InputReplaceRegex starts empty.
        /// </summary>
        public bool UseInputReplaceRegex { get; set; } = true;
        public string InputValidationMask { get; set; } = string.Empty;
        /// <summary>
        /// Copied into a new list by DeepClone.
        /// </summary>
        public List<string> InputReplaceRegex { get; set; } = new List<string>();
        public string InputCharactersToRemove { get; set; } = string.Empty;
        public string ReplaceInputStringTo { get; set; } = string.Empty;
        public string ReplaceInputStringFrom { get; set; } = string.Empty;
        /// <summary>
        /// Both erase thresholds default to 0.
        /// </summary>
        public int EraseValueIfLengthLessThan { get; set; }
        public int EraseValueIfConfidenceLessThan { get; set; }
        /// <summary>
        /// Both text markers default to empty.
        /// </summary>
        public string KeepLeftOf { get; set; } = string.Empty;
        public string KeepRightOf { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the prefix to be placed in front of the value of the field.
        /// </summary>
        public string PrefixCharacters { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the suffix to be placed in behind the value of the field.
        /// </summary>
        public string SuffixCharacters { get; set; } = string.Empty;

        /// <summary>
        /// On by default, while OutputReplaceRegex starts empty.
        /// </summary>
        public bool UseOutputReplaceRegex { get; set; } = true;
        /// <summary>
        /// Both replacement strings default to empty.
        /// </summary>
        public string ReplaceOutputStringTo { get; set; } = string.Empty;
        public string ReplaceOutputStringFrom { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the character to delimit fields by when adding multiple fields to the name.
        /// </summary>
        public string SplitDelimiter { get; set; } = "\\";

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int TruncateDirectoryNameAfter { get; set; }

        /// <summary>
        /// Gets the position of the first character of the zone, measured from the top left corner of the form, counting in pixels.
        /// </summary>
        public int ZoneLeft {
            // Read-only and taken from Rectangle, so setting Rectangle is the only way to move the
            // zone.
            get { return this.Rectangle.Left; }
        }

        /// <summary>
        /// Gets the position of the top of the zone, measured from the top left corner of the form, counting in pixels.
        /// </summary>
        public int ZoneTop {
            // Read-only, like ZoneLeft.
            get { return this.Rectangle.Top; }
        }

        /// <summary>
        /// Gets the position of the last character of the zone, measured from the top left corner of the form, counting in pixels.
        /// </summary>
        public int ZoneRight {
            // Rectangle.Right is Left + Width, which is one past the last pixel column. For Left
            // 10 and Width 100 the result is 110, while the last column inside the zone is 109.
            get { return this.Rectangle.Right; }
        }

        /// <summary>
        /// Gets the position of the bottom of the zone, measured from the top left corner of the form, counting in pixels.
        /// </summary>
        public int ZoneBottom {
            // Rectangle.Bottom is Top + Height and is exclusive in the same way. For Top 20 and
            // Height 50 the result is 70.
            get { return this.Rectangle.Bottom; }
        }

        /// <summary>
        /// The anchor coordinates are stored separately and are not derived from Rectangle.
        /// </summary>
        public int ZoneAnchorLeft { get; set; }

        /// <summary>
        /// Defaults to 0, like ZoneAnchorLeft.
        /// </summary>
        public int ZoneAnchorTop { get; set; }

        /// <summary>
        /// Gets or sets the page number the zone should search from .
        /// </summary>
        public int ZoneSearchToPageNumber { get; set; }

        /// <summary>
        /// Gets or sets the upper bounds of the page number where the zone is to look for the barcode.
        /// </summary>
        public int ZoneMoveToPageNumber { get; set; }

        /// <summary>
        /// Starts at 1. The search and move page numbers start at 0.
        /// </summary>
        public int ZonePageNumber { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether to capture a value by zone coordinates or the first barcode of the defined type within the zone.
        /// </summary>
        public bool ZoneCoordinates { get; set; } = true;

        /// <summary>
        /// Gets or sets the value of the offset from the left-most edge of an image when rejecting comb characters.
        /// </summary>
        public int ZonePageLeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the value of the offset from the top-most edge of an image when rejecting comb characters.
        /// </summary>
        public int ZonePageTopMargin { get; set; }

        /// <summary>
        /// Both viewer flags default to false.
        /// </summary>
        public bool ZoomInOnZone { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool ZoomDiscoveryViewer { get; set; }

        /// <summary>
        /// Gets or sets the angle to shear the image by.
        /// </summary>
        public int ZoneShearAngle { get; set; }

        /// <summary>
        /// Gets or sets the border offset to place on zone images.
        /// </summary>
        public int ZoneImageBorderOffset { get; set; }

        /// <summary>
        /// <para>
        /// Gets or sets the minimum number of bytes that need to exist in a zone image before the zone image will be created.
        /// </para>
        /// <para>
        /// If a zone image file is smaller than this value, the zone image will not be created.
        /// </para>
        /// </summary>
        public int ZoneImageMinimumFileSize { get; set; }

        /// <summary>
        /// Gets or sets the amount of pixels error by which the <see cref="Index"/> can be outside of the <see cref="ZoneTop"/> and still be recognised as that barcode.
        /// </summary>
        public int BarcodeScanDistance { get; set; } = 5;

        /// <summary>
        /// Empty by default.
        /// </summary>
        public string BarcodeStartsWith { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the barcode checksum algorithm to use when validating the barcode type the Checksum property is applied to.
        /// </summary>
        public ChecksumValidationTypes BarcodeChecksumValidation { get; set; } = ChecksumValidationTypes.ModnChecksum;

        /// <summary>
        /// Separate from BarcodeChecksumValidation. Both default to ModnChecksum.
        /// </summary>
        public ChecksumValidationTypes ChecksumValidation { get; set; } = ChecksumValidationTypes.ModnChecksum;

        /// <summary>
        /// Gets or sets the column position within the barcode that the checksum character occupies.
        /// </summary>
        public int BarcodeMaskEndColumn { get; set; } = 255;
        /// <summary>
        /// Gets or sets the number to divide the Modulo Calculation by to validate this barcode.
        /// </summary>
        public string BarcodeModuloValue { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the weighting mask string to use when validating this barcode.
        /// </summary>
        public string BarcodeModuloWeightingMask { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the column position within the barcode that the checksum character occupies.
        /// </summary>
        public int BarcodeMaskStartColumn { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether to perform checksum validation on this barcode.
        /// </summary>
        public bool UseBarcodeMask { get; set; }

        /// <summary>
        /// A flags value. It starts at the enum's default value.
        /// </summary>
        public BarcodeTypeFlags ZoneBarcodeTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseBarcode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseBarcode2 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseDoc2Barcode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseDoc2Barcode2 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseBatchHeaderBarcode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to extract an exact batch barcode or a barcode that starts with a specific number.
        /// </summary>
        public bool UseBatchHeaderBarcode2 { get; set; }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int ZoneOmrBorderPercentage { get; set; }

        /// <summary>
        /// Defaults to the shared ColourLevelIntensity.Empty value. DeepClone leaves it as copied
        /// by MemberwiseClone.
        /// </summary>
        public ColourLevelIntensity ColourLevelIntensity { get; set; } = ColourLevelIntensity.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether to erase holes smaller than the Hole Size dots and no longer than the thickness.
        /// </summary>
        public bool EnableZoneEnhancementThinner { get; set; }

        /// <summary>
        /// Defaults to false, like the thinner switch.
        /// </summary>
        public bool EnableZoneEnhancementThicker { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseDynamicEnhancement { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to run the remove combs ToolsSettings when processing a zone.
        /// </summary>
        public bool EnableZoneRemoveCombs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to run the remove lines when processing a zone.
        /// </summary>
        public bool EnableZoneRemoveLines { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to turn 1 pixel color to white... height times horizontal distance.
        /// </summary>
        public bool EnableZoneDespeckle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to deskew the zone.
        /// </summary>
        public bool EnableZoneDeskew { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to image to remove 1 pixel colour dots.
        /// </summary>
        public bool EnableZoneSmoothing { get; set; }

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public OdbcImageReturnTypes ValidateOdbcImageRetrievalOption { get; set; }

        /// <summary>
        /// The validation messages and SQL default to empty. ValidateDataSource is given its own
        /// copy by DeepClone.
        /// </summary>
        public string ValidateCompareFailMessage { get; set; } = string.Empty;
        public DataSourceConnectionSettings ValidateDataSource { get; set; } = new DataSourceConnectionSettings();
        public string ValidateOdbcFailMessage { get; set; } = string.Empty;
        public string ValidateOdbcSQLStatement { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseFieldAsExceptionFilename { get; set; }

        /// <summary>
        /// Offset maintained in the Field Parameter for offset storage.
        /// </summary>
        public int PartnerOffset { get; set; }

        /// <summary>
        /// <para>
        /// Gets a value indicating whether the field has a partner field which is used to become a double field.
        /// </para>
        /// <para>
        /// Done via assigning a NON-ZERO value to the partner property.
        /// </para>
        /// </summary>
        public bool HasPartnerField {
            // Any non-zero offset counts as having a partner, and that includes negative offsets.
            get { return PartnerOffset != 0; }
        }

        /// <summary>
        /// Gets the Partner field index.
        /// </summary>
        public int PartnerIndex {
            // This is a relative offset. For Index 4 and PartnerOffset -1 the partner is 3, and
            // for offset 2 it is 6. The addition is unchecked int arithmetic, so extreme values
            // wrap around. When HasPartnerField is false, this returns Index itself.
            get { return Index + PartnerOffset; }
        }

        /// <summary>
        /// An int setting that defaults to 0.
        /// </summary>
        public int ImageFilename { get; set; }

        /// <summary>
        /// The global variable numbers for reading and writing both default to 0.
        /// </summary>
        public int ReadFromGlobalVariable { get; set; }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int WriteToGlobalVariable { get; set; }

        /// <summary>
        /// Starts at the enum's default value.
        /// </summary>
        public KfiPdfPropertyTargets UseAsPartOfPdfProperty { get; set; }

        /// <summary>
        /// The list, markup and omit-zone flags all default to false.
        /// </summary>
        public bool UpdateList { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseAsMarkup { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseAsOmitZone { get; set; }

        /// <summary>
        /// Gets or sets the partial barcode property.
        /// </summary>
        public bool UseFieldAsFilename { get; set; }

        /// <summary>
        /// Gets or sets the partial barcode property.
        /// </summary>
        public bool UseFieldAsSubdirectoryName { get; set; }

        /// <summary>
        /// Gets or sets the partial barcode property.
        /// </summary>
        public bool UseFieldAsRoutingText { get; set; }

        /// <summary>
        /// Gets or sets the partial barcode property.
        /// </summary>
        public bool UseFieldAsPageNumberOffset { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseFormLevelOmrZoneDefaults { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool UseZoneAsImage { get; set; }

        /// <summary>
        /// Gets or sets the x and y coordinates of the last view of the zone when displaying a zoomed view in the environment.
        /// </summary>
        public int ViewerPositionX { get; set; } = -1;

        /// <summary>
        /// Gets or sets the x and y coordinates of the last view of the zone when displaying a zoomed view in the environment.
        /// </summary>
        public int ViewerPositionY { get; set; } = -1;

        /// <summary>
        /// Gets or sets the zoom level of the viewer so when you click on another zone you can maintain the previously set zoom level.
        /// </summary>
        public double ViewerPreviousZoom { get; set; } = 1.0;

        /// <summary>
        /// Gets or sets the title that will go onto the viewed field in an Environment form.
        /// </summary>
        public string WindowTitle { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets data displayed as tooltip text for the field in an Environment form.
        /// </summary>
        public string TooltipMessage { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to ExtractAll.
        /// </summary>
        public ExtractPdfTextModes ExtractPdfText { get; set; } = ExtractPdfTextModes.ExtractAll;

        /// <summary>
        /// Gets or sets the path for the image file being output.
        /// </summary>
        public string ZoneImageOutputPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the output image file type.
        /// </summary>
        public string ZoneImageOutputType { get; set; } = "TIF";

        /// <summary>
        /// Gets or sets the zone image output filename in the zoomimage form.
        /// </summary>
        public string ZoneImageCustomFileName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the image file caption in the zoomimage form.
        /// </summary>
        public string ZoneImageViewerCaption { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating the type of direction to search next page.
        /// </summary>
        public ZoneMovementDirections ZoneMovementDirection { get; set; } = ZoneMovementDirections.BothDirections;

        /// <summary>
        /// Gets or sets the repair size for thickening and thinning operations it is used in conjunction with ZoneRepairSize.
        /// </summary>
        public int RemoveLinesCharacterRepairSize { get; set; } = -1;

        /// <summary>
        /// Defaults to 10.
        /// </summary>
        public int RemoveLinesMinimumAspectRatio { get; set; } = 10;

        /// <summary>
        /// True for the five recognition types listed here, and false for any other recognition
        /// type. BlankValue itself only returns MissValue for OMR.
        /// </summary>
        public bool SupportsMissValue {
            get {
                // A new RecognitionTypes value is treated as not supporting a miss value until it
                // is added to this list.
                return this.RecognitionType == RecognitionTypes.OmrRecognition ||
                    this.RecognitionType == RecognitionTypes.IcrRecognition ||
                    this.RecognitionType == RecognitionTypes.OcrRecognition ||
                    this.RecognitionType == RecognitionTypes.BcrRecognition ||
                    this.RecognitionType == RecognitionTypes.MicrRecognition;
            }
        }

        /// <summary>
        /// Gets the missvalue or blank string to return pending on the OMR configuration.
        /// </summary>
        public string BlankValue {
            // Only OMR fields return MissValue. Every other recognition type gets an empty string,
            // even types that SupportsMissValue reports as true. The ?? makes sure a MissValue set
            // to null still comes back as an empty string.
            get {
                // For OMR with MissValue set to "X" this returns "X". For OCR with the same
                // setting it returns an empty string.
                if (RecognitionType == RecognitionTypes.OmrRecognition)
                    return MissValue ?? string.Empty;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// A new object per instance. DeepClone replaces it with a copy.
        /// </summary>
        public DbSearchConfiguration DbSearch { get; set; } = new DbSearchConfiguration();

        /// <summary>
        /// A new object per instance. It is the first member that DeepClone copies.
        /// </summary>
        public ConnectionProfileReference AlternativeIntegrationConnectionProfileReference { get; set; } = new ConnectionProfileReference();

        /// <summary>
        /// Empty by default.
        /// </summary>
        public string ExpectedFieldAnswer { get; set; } = string.Empty;

        /// <summary>
        /// On by default.
        /// </summary>
        public bool ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange { get; set; } = true;

        /// <summary>
        /// Held as text and empty by default.
        /// </summary>
        public string SubDirectoryRange { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to IndexWithZoneExceptions.
        /// </summary>
        public KfiExceptionFiles ExceptionOutputFiles { get; set; } = KfiExceptionFiles.IndexWithZoneExceptions;

        /// <summary>
        /// Defaults to PathSetting.Empty. It is not reassigned in DeepClone.
        /// </summary>
        public PathSetting ExceptionFolder { get; set; } = PathSetting.Empty;
        public bool UseTodaysDate { get; set; }
        public bool UseCurrentTime { get; set; }
        public bool ExpandZoneImageToWholePage { get; set; }
        /// <summary>
        /// Caching is on by default. The other flags here default to false.
        /// </summary>
        public bool DiscoveryUseCache { get; set; } = true;
        public bool UseBrowseDialogDirectoryName { get; set; }
        /// <summary>
        /// Each profile is deep-cloned by DeepClone. The set name and uid below are plain strings.
        /// </summary>
        public List<DiscoveryProfileConfiguration> DiscoveryProfiles { get; set; } = new List<DiscoveryProfileConfiguration>();
        /// <summary>
        /// The private setters mean outside code can change these objects' contents but cannot
        /// replace them. DeepClone is the only place that installs a new instance.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; private set; } = new ConnectorSettings();
        public PluginSettings PluginSettings { get; private set; } = new PluginSettings();
        public string DiscoveryProfileSetName { get; set; } = string.Empty;
        public string DiscoveryProfileSetUid { get; set; } = string.Empty;
        /// <summary>
        /// Both action ids default to empty.
        /// </summary>
        public string ConnectorValidationActionId { get; set; } = string.Empty;
        public string ConnectorBrowseActionId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the enhancement processing order. Change the order of the items in the list to change the order of operations.
        /// </summary>
        public List<FieldEnhancements> EnhancementOrder { get; set; } = new List<FieldEnhancements>() { 
            FieldEnhancements.ConvertColours, 
            FieldEnhancements.Rotate, 
            FieldEnhancements.RemoveComb, 
            FieldEnhancements.RemoveLines, 
            FieldEnhancements.Resize, 
            FieldEnhancements.Negate, 
            FieldEnhancements.DotMatrix, 
            FieldEnhancements.Smooth, 
            FieldEnhancements.DynamicThickenThin, 
            FieldEnhancements.Thicken, 
            FieldEnhancements.Thin, 
            FieldEnhancements.Despeckle, 
            FieldEnhancements.Deskew, 
            FieldEnhancements.Shear, 
            FieldEnhancements.AdjustBrightness };
        /// <summary>
        /// Defaults to 0. The three strings that follow default to empty.
        /// </summary>
        public int FillZeros { get; set; }
        public string ErrorSubstitutionText { get; set; } = String.Empty;
        public string RetainedValue { get; set; } = string.Empty;
        public string Format { get; set; } = string.Empty;
    }
}
