/*
 * Holds one upload configuration: input source and filter, how each target field is filled,
 * connection and connector settings, PDF and markup options, logging and run commands. DeepClone
 * copies it together with its nested objects. CloneAsNew turns such a copy into a separately
 * identified configuration under a new name. ToNamedReference builds the name-plus-Uid reference
 * of the kind ChainToUpload holds.
 */
namespace PriraTor.Configuration.Models;

public sealed class UploadConfiguration : IPrimaryConfigurationObject<UploadConfiguration>
{
    public PrimaryMetaSettings Meta { get; set; } = new();

    public NamedObjectReference<UploadConfiguration> ChainToUpload { get; set; } = NamedObjectReference<UploadConfiguration>.EmptyReference;

    public UploadConditionConfiguration Condition { get; set; } = new();
    public ConnectionProfileReference ConnectionProfileReference { get; set; } = new();
    public string ConnectorActionId { get; set; } = string.Empty;
    /// <summary>
    /// ConnectorSettings and PluginSettings have private setters, so only this class can swap in a
    /// new instance, which it does in DeepClone.
    /// </summary>
    public ConnectorSettings ConnectorSettings { get; private set; } = new();
    public string ConvertFileFormatTo { get; set; } = "Ignore - Use Existing";

    public int DelayInterval { get; set; }
    public UploadDocumentPathMapping DocumentPathMapping { get; set; } = new();

    public string DocumentXmlMapping { get; set; } = string.Empty;
    public bool EmailErrorReport { get; set; }
    /// <summary>
    /// EdrmsTab starts at the one value for which IsConfigured demands at least one entry in
    /// Fields, so a new configuration reports unconfigured until a field is added.
    /// </summary>
    public string EdrmsTab { get; set; } = "DocuShare";
    public string ErrorEmailAddress { get; set; } = string.Empty;

    public ExtractPdfTextModes ExtractPdfText { get; set; } = ExtractPdfTextModes.ExtractAll;

    public bool FastOpenPdf { get; set; }
    public string FieldDelimiter { get; set; } = ",";

    public List<UploadFieldConfiguration> Fields { get; set; } = new();

    public bool HaltOnError { get; set; } = true;
    public string ImportPdfColourConversion { get; set; } = "Auto Detect";
    public int InputFieldCountOverride { get; set; }
    public PathSetting InputTextFile { get; set; } = PathSetting.Empty;

    public bool KeepIndexFile { get; set; }
    public bool KeepUploadFile { get; set; }
    public int KfiFileIndex { get; set; } = -1;
    public PathSetting LogFolder { get; set; } = PathSetting.Empty;

    public MarkupBackColours MarkupBackColour { get; set; }
    public FontStyles MarkupFontStyle { get; set; }
    public string MarkupFontName { get; set; } = "Arial";
    public MarkupForeColours MarkupForeColour { get; set; }
    public decimal MarkupFontSize { get; set; } = 11m;
    public JustificationPositions MarkupJustification { get; set; }
    public int MarkupPage { get; set; }
    public string MarkupText { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;

    public string OcrLanguage { get; set; } = "English";
    public PathSetting OdbcCopyToPath { get; set; } = PathSetting.Empty;

    public PdfFormats PdfFormat { get; set; } = PdfFormats.Pdf1_4;
    public int PdfImportResolutionMax { get; set; } = 300;
    public int PdfImportResolutionMin { get; set; } = 300;
    public int PdfJpegQuality { get; set; } = 75;
    public PluginSettings PluginSettings { get; private set; } = new();
    public string PostUploadRunCommand { get; set; } = string.Empty;
    public string PreUploadRunCommand { get; set; } = string.Empty;

    public bool ReverseFile { get; set; }
    public int RunCommandApplicationState { get; set; }

    public bool SingleLogFile { get; set; } = true;
    public string SourceFilter { get; set; } = "*.txt";
    public string SourceFolder { get; set; } = string.Empty;
    public UploadSourceFileTypes SourceFileType { get; set; }
    public NamedObjectReference<KfiConfiguration> SourceKfi { get; set; } = NamedObjectReference<KfiConfiguration>.EmptyReference;
    public UploadSources SourceType { get; set; }

    public UploadFieldSortMethods UploadFieldSortMethod { get; set; }
    public bool UseMarkup { get; set; }

    public UploadConfiguration DeepClone()
    {
        // After MemberwiseClone, the nested objects below are replaced by copies; ChainToUpload,
        // SourceKfi and the PathSetting properties still point at the same instances as the
        // original.
        var copy = (UploadConfiguration)MemberwiseClone();

        copy.Meta = Meta.DeepClone();
        copy.Condition = Condition.DeepClone();
        copy.ConnectionProfileReference = ConnectionProfileReference.DeepClone();
        copy.ConnectorSettings = ConnectorSettings.Clone();
        copy.DocumentPathMapping = DocumentPathMapping.DeepClone();
        // Each field is deep-cloned, so its child Fields and FieldTypes lists are copied too.
        copy.Fields = Fields.Select(f => f.DeepClone()).ToList();
        copy.PluginSettings = PluginSettings.DeepClone();

        return copy;
    }

    public UploadConfiguration CloneAsNew(string new_name)
    {
        // Starting from a deep copy leaves the original untouched. Replacing Meta with
        // PrimaryMetaSettings.Now() means the copy no longer carries the original's metadata,
        // including the Uid that ToNamedReference reads.
        var copy = DeepClone();
        copy.Name = new_name;
        copy.Meta = PrimaryMetaSettings.Now();
        return copy;
    }

    public NamedObjectReference<UploadConfiguration> ToNamedReference()
    {
        // The reference takes Name and Meta.Uid as they are at this call, so a later rename does
        // not change a reference already built.
        return new NamedObjectReference<UploadConfiguration> { Name = Name, Uid = Meta.Uid };
    }

    public bool IsConfigured()
    {
        // The name check ignores case in the current culture. For example, the default EdrmsTab in
        // any casing with an empty Fields list gives false, while any other EdrmsTab gives true
        // whatever Fields holds.
        return
            string.Equals(EdrmsTab, "DocuShare", StringComparison.CurrentCultureIgnoreCase)
            ? Fields.Count > 0
            : true
            ;
    }
}
