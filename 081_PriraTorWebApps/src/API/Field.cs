/*
 * Defines a JSON data model: an abstract field with shared text, flag and settings properties, a
 * holder of six column layout slots, the layout values each slot holds, and validation settings
 * that keep an observable list of abstract validation rules. Every property setter stores a new
 * value only when it differs from the stored one and then raises PropertyChanged with the
 * property's own name, so listeners hear only real changes. Each class turns itself into JSON and
 * back through Newtonsoft.Json with default settings. The two abstract classes carry a
 * JsonInheritanceConverter attribute, which FromJson needs in order to build a concrete subclass
 * from a string key in the JSON. A field holds its settings objects by reference, so edits made
 * inside a settings object raise events on that object and never on the field.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended." when an extension method extends a class

namespace PriraTor.WebApps.API
{
    using System = global::System;    
    
    // Abstract base for every field kind listed in the attributes above it. The converter
    // attribute passes "type" to JsonInheritanceConverter, and each JsonInheritance attribute
    // pairs a key string such as "datetime" or "lookupGrid" with a subclass. Newtonsoft.Json
    // cannot create an abstract class by itself, so Field.FromJson only works through this
    // converter, and any new subclass needs its own JsonInheritance line here to be read back. The
    // keys are matched as strings, so changing one breaks stored JSON that still uses the old key.
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "type")]
    [JsonInheritance("custom", typeof(CustomField))]
    [JsonInheritance("datetime", typeof(DateField))]
    [JsonInheritance("existing", typeof(ExistingField))]
    [JsonInheritance("grid", typeof(GridField))]
    [JsonInheritance("html", typeof(HtmlField))]
    [JsonInheritance("idCounter", typeof(IDCounterField))]
    [JsonInheritance("image", typeof(ImageField))]
    [JsonInheritance("integration-browse", typeof(IntegrationBrowseField))]
    [JsonInheritance("integration-find", typeof(IntegrationFindField))]
    [JsonInheritance("integration-lookup", typeof(IntegrationLookupField))]
    [JsonInheritance("integration-search", typeof(IntegrationSearchField))]
    [JsonInheritance("lookup", typeof(LookupField))]
    [JsonInheritance("payment", typeof(PaymentField))]
    [JsonInheritance("rating", typeof(RatingField))]
    [JsonInheritance("separator", typeof(Separator))]
    [JsonInheritance("signature", typeof(SignatureField))]
    [JsonInheritance("upload", typeof(UploadField))]
    [JsonInheritance("user", typeof(UserField))]
    [JsonInheritance("numeric", typeof(NumericField))]
    [JsonInheritance("barcodescan", typeof(BarcodeScanField))]
    [JsonInheritance("externalApi", typeof(ExternalApiField))]
    [JsonInheritance("attachmentViewer", typeof(AttachmentViewerField))]
    [JsonInheritance("time", typeof(TimeField))]
    [JsonInheritance("classificationInfo", typeof(ClassificationInfoField))]
    [JsonInheritance("likert", typeof(LikertField))]
    [JsonInheritance("lookupGrid", typeof(LookupGridField))]
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public abstract class Field : System.ComponentModel.INotifyPropertyChanged 
    {
        // Backing fields for the properties below. They start as null, false or null references,
        // and they keep those values when the matching JSON key is absent, because no property
        // here uses Required.Always.
        private string _name;
        private string _id;
        private bool _showInSummary;
        private bool _disabled;
        private bool _labelHidden;
        private bool _hidden;
        private string _inputPlaceholder;
        private string _customCss;
        private string _subHeader;
        private string _helpText;
        private string _helpBubble;
        private bool _reuseValue;
        private string _pdfViewerZoom;
        private string _pdfSidebar;
        private bool _hideInfoBanner;
        private bool _readOnly;
        private FieldColumnSettings _fieldColumnSettings;
        private FieldValidationSettingsModel _fieldValidationSettings;
        private FieldVisibilitySettingsModel _fieldVisibilitySettings;


        // Optional string. With NullValueHandling.Ignore, a null Name is left out of ToJson output
        // rather than written as "name": null.
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name 
        { 
            get => _name;
            set
            {
                // The C# string != operator compares text by value, so assigning an equal string
                // in a new instance raises no event.
                if (_name != value)
                {
                    _name = value;
                    // CallerMemberName fills in "Name" as the property name, so the event reports
                    // the property without a hand-written string that could drift out of step
                    // after a rename.
                    RaisePropertyChanged();
                }
            }
        }

        // Kept as a plain string with no format check, unlike FieldValidationModel.Id, which is a
        // Guid. Any text, including null, is accepted here.
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id 
        { 
            get => _id;
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        // A bool cannot hold null, so a missing "showInSummary" key leaves it false. DisallowNull
        // on the other bool and int properties in this document has the same effect.
        [Newtonsoft.Json.JsonProperty("showInSummary", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.Obsolete("To be replaced with metadata configuration for summary views")]
        public bool ShowInSummary 
        { 
            get => _showInSummary;
            set
            {
                // Worked example: with the field at false, setting true stores it and raises one
                // event. Setting true again finds the values equal and does nothing.
                if (_showInSummary != value)
                {
                    _showInSummary = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("disabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Disabled 
        { 
            get => _disabled;
            set
            {
                if (_disabled != value)
                {
                    _disabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("labelHidden", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool LabelHidden 
        { 
            get => _labelHidden;
            set
            {
                if (_labelHidden != value)
                {
                    _labelHidden = value;
                    RaisePropertyChanged();
                }
            }
        }

        // The same guarded setter as the others. Two assignments of true in a row raise
        // PropertyChanged once, which keeps bound views from redrawing for no change.
        [Newtonsoft.Json.JsonProperty("hidden", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Hidden 
        { 
            get => _hidden;
            set
            {
                if (_hidden != value)
                {
                    _hidden = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Like the other string properties on Field, no length or content rules are applied. Any
        // text is kept exactly as given.
        [Newtonsoft.Json.JsonProperty("inputPlaceholder", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InputPlaceholder 
        { 
            get => _inputPlaceholder;
            set
            {
                if (_inputPlaceholder != value)
                {
                    _inputPlaceholder = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("customCss", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomCss 
        { 
            get => _customCss;
            set
            {
                if (_customCss != value)
                {
                    _customCss = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("subHeader", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SubHeader 
        { 
            get => _subHeader;
            set
            {
                if (_subHeader != value)
                {
                    _subHeader = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("helpText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HelpText 
        { 
            get => _helpText;
            set
            {
                if (_helpText != value)
                {
                    _helpText = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("helpBubble", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HelpBubble 
        { 
            get => _helpBubble;
            set
            {
                if (_helpBubble != value)
                {
                    _helpBubble = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("reuseValue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ReuseValue 
        { 
            get => _reuseValue;
            set
            {
                if (_reuseValue != value)
                {
                    _reuseValue = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Stored as text, not as a number. Nothing here parses or checks its range, so any value
        // from the JSON passes through unchanged.
        [Newtonsoft.Json.JsonProperty("pdfViewerZoom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PdfViewerZoom 
        { 
            get => _pdfViewerZoom;
            set
            {
                if (_pdfViewerZoom != value)
                {
                    _pdfViewerZoom = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("pdfSidebar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PdfSidebar 
        { 
            get => _pdfSidebar;
            set
            {
                if (_pdfSidebar != value)
                {
                    _pdfSidebar = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("hideInfoBanner", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool HideInfoBanner 
        { 
            get => _hideInfoBanner;
            set
            {
                if (_hideInfoBanner != value)
                {
                    _hideInfoBanner = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("readOnly", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ReadOnly 
        { 
            get => _readOnly;
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Layout object held by reference. It may be null, and it is then left out of ToJson
        // output.
        [Newtonsoft.Json.JsonProperty("fieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldColumnSettings FieldColumnSettings 
        { 
            get => _fieldColumnSettings;
            set
            {
                // FieldColumnSettings declares no equality operator, so this is a reference
                // comparison. Assigning a different instance with identical contents still raises
                // the event, and changing the current instance in place raises none on Field.
                if (_fieldColumnSettings != value)
                {
                    _fieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        // The same reference semantics as FieldColumnSettings. Adding rules to the Rules list
        // inside this object does not raise PropertyChanged on the field.
        [Newtonsoft.Json.JsonProperty("fieldValidationSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldValidationSettingsModel FieldValidationSettings 
        { 
            get => _fieldValidationSettings;
            set
            {
                if (_fieldValidationSettings != value)
                {
                    _fieldValidationSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fieldVisibilitySettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FieldVisibilitySettingsModel FieldVisibilitySettings 
        { 
            get => _fieldVisibilitySettings;
            set
            {
                if (_fieldVisibilitySettings != value)
                {
                    _fieldVisibilitySettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Serializes the runtime object, so a subclass instance writes its own extra properties
        // too. Null strings and null settings objects are dropped because of each property's
        // NullValueHandling.Ignore.
        public string ToJson() 
        {
            // New default settings are built on each call, so nothing is shared between calls. Any
            // converter comes only from type attributes, never from these settings.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        // Returns the base type, and callers cast to the concrete subclass that the converter
        // chose from the "type" key. JSON text that is just null returns a null reference, and
        // malformed JSON throws from Newtonsoft.Json.
        public static Field FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Field>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }


        // Null while nobody is subscribed, which RaisePropertyChanged allows for.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        // Protected and virtual so that subclasses can raise or intercept the same notification.
        // Outside a property, the caller has to pass the name explicitly, or it arrives as the
        // calling member's name.
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
        {
            // The ?. operator reads the delegate once, so with no subscribers the call is skipped
            // rather than throwing. Handlers run synchronously on the setter's thread after the
            // new value is stored, so they read the updated property.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
        }
    }

    /// <summary>
    /// Groups six independent ColumnSettings slots, each optional. Nothing in this class merges the
    /// slots or falls back from one to another, so whatever reads them decides which slot wins.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class FieldColumnSettings : System.ComponentModel.INotifyPropertyChanged 
    {
        /// <summary>
        /// All six start null, and each stays null when its JSON key is missing.
        /// </summary>
        private ColumnSettings _defaultSettings;
        private ColumnSettings _extraSmallFieldColumnSettings;
        private ColumnSettings _smallFieldColumnSettings;
        private ColumnSettings _mediumFieldColumnSettings;
        private ColumnSettings _largeFieldColumnSettings;
        private ColumnSettings _extraLargeFieldColumnSettings;


        /// <summary>
        /// A null slot is left out of ToJson output, so a round trip keeps the difference between
        /// missing and present.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("defaultSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings DefaultSettings 
        { 
            get => _defaultSettings;
            set
            {
                // A reference comparison, because ColumnSettings defines no equality operator. A
                // new instance with the same values still counts as a change.
                if (_defaultSettings != value)
                {
                    _defaultSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern as DefaultSettings. Editing a ColumnSettings instance in place raises its
        /// own PropertyChanged, not this one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("extraSmallFieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings ExtraSmallFieldColumnSettings 
        { 
            get => _extraSmallFieldColumnSettings;
            set
            {
                if (_extraSmallFieldColumnSettings != value)
                {
                    _extraSmallFieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("smallFieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings SmallFieldColumnSettings 
        { 
            get => _smallFieldColumnSettings;
            set
            {
                if (_smallFieldColumnSettings != value)
                {
                    _smallFieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("mediumFieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings MediumFieldColumnSettings 
        { 
            get => _mediumFieldColumnSettings;
            set
            {
                if (_mediumFieldColumnSettings != value)
                {
                    _mediumFieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("largeFieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings LargeFieldColumnSettings 
        { 
            get => _largeFieldColumnSettings;
            set
            {
                if (_largeFieldColumnSettings != value)
                {
                    _largeFieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("extraLargeFieldColumnSettings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ColumnSettings ExtraLargeFieldColumnSettings 
        { 
            get => _extraLargeFieldColumnSettings;
            set
            {
                if (_extraLargeFieldColumnSettings != value)
                {
                    _extraLargeFieldColumnSettings = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Writes only the slots that are not null. Example: with only DefaultSettings set, the
        /// output holds just a "defaultSettings" object.
        /// </summary>
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        /// <summary>
        /// Not abstract and without a converter attribute, so Newtonsoft.Json creates this class
        /// directly. JSON text that is just null gives a null reference.
        /// </summary>
        public static FieldColumnSettings FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldColumnSettings>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }


        /// <summary>
        /// Fires only when a slot reference is replaced.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
        }
    }

    /// <summary>
    /// One layout entry made of two flags and two integers. It is concrete and value-only, with no
    /// links to other objects.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ColumnSettings : System.ComponentModel.INotifyPropertyChanged 
    {
        private bool _enabled;
        private bool _forceNewRowAfterField;
        /// <summary>
        /// The ints default to 0 and are never range-checked. Negative or very large spans are
        /// stored and serialized as given.
        /// </summary>
        private int _columnSpan;
        private int _columnSpanOffset;


        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Enabled 
        { 
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("forceNewRowAfterField", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ForceNewRowAfterField 
        { 
            get => _forceNewRowAfterField;
            set
            {
                if (_forceNewRowAfterField != value)
                {
                    _forceNewRowAfterField = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Any int is accepted. A value that does not fit an int in the JSON makes deserialization
        /// throw rather than wrap around.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("columnSpan", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ColumnSpan 
        { 
            get => _columnSpan;
            set
            {
                // Integer comparison. Example: going from 6 to 6 raises nothing, and going from 6
                // to 12 raises one event named "ColumnSpan".
                if (_columnSpan != value)
                {
                    _columnSpan = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same rules as ColumnSpan. It is not checked against ColumnSpan in any way, so the two
        /// can disagree.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("columnSpanOffset", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ColumnSpanOffset 
        { 
            get => _columnSpanOffset;
            set
            {
                if (_columnSpanOffset != value)
                {
                    _columnSpanOffset = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Both ints and both flags are always written, because value types are never null and so
        /// NullValueHandling.Ignore never drops them.
        /// </summary>
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        /// <summary>
        /// Keys missing from the JSON leave their defaults of false and 0.
        /// </summary>
        public static ColumnSettings FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ColumnSettings>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
        }
    }

    /// <summary>
    /// Holds a flag and the list of rules for one field. The order of the list is kept through JSON
    /// round trips, because arrays are read and written in order.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class FieldValidationSettingsModel : System.ComponentModel.INotifyPropertyChanged 
    {
        private bool _runValidationOnLoad;
        /// <summary>
        /// Null until assigned or read from JSON. An empty JSON array gives an empty collection,
        /// while a missing key leaves null, so code reading Rules has to handle both.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<FieldValidationModel> _rules;


        [Newtonsoft.Json.JsonProperty("runValidationOnLoad", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool RunValidationOnLoad 
        { 
            get => _runValidationOnLoad;
            set
            {
                if (_runValidationOnLoad != value)
                {
                    _runValidationOnLoad = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// ObservableCollection raises its own CollectionChanged when items are added or removed.
        /// This setter's PropertyChanged fires only when the whole collection reference is
        /// replaced.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rules", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<FieldValidationModel> Rules 
        { 
            get => _rules;
            set
            {
                // Compares references. Assigning the same collection after changing its items
                // raises nothing here.
                if (_rules != value)
                {
                    _rules = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each rule is written through its runtime subclass, and a null Rules list is left out
        /// entirely.
        /// </summary>
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        /// <summary>
        /// Building the rules relies on the FieldValidationModel converter to turn each array
        /// element into a concrete rule class.
        /// </summary>
        public static FieldValidationSettingsModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldValidationSettingsModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }


        /// <summary>
        /// Not raised by edits inside Rules or inside individual rules.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
        }
    }

    // Abstract base for validation rules. The converter is given "discriminator" instead of the
    // "type" used by Field, and each JsonInheritance attribute pairs a key such as "regex" or
    // "numericMin" with a rule subclass. The key "custom" appears here and on Field. The two
    // registrations are separate, so the same string picks a different class in each hierarchy.
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "discriminator")]
    [JsonInheritance("required", typeof(RequiredFieldValidationModel))]
    [JsonInheritance("regex", typeof(RegexFieldValidationModel))]
    [JsonInheritance("custom", typeof(CustomFieldValidationModel))]
    [JsonInheritance("attachmentMinFiles", typeof(AttachmentMinFieldValidationModel))]
    [JsonInheritance("attachmentMaxFiles", typeof(AttachmentMaxFieldValidationModel))]
    [JsonInheritance("numericMin", typeof(NumericMinFieldValidationModel))]
    [JsonInheritance("numericMax", typeof(NumericMaxFieldValidationModel))]
    [JsonInheritance("numericMinDecimals", typeof(NumericMinDecimalsFieldValidationModel))]
    [JsonInheritance("numericMaxDecimals", typeof(NumericMaxDecimalsFieldValidationModel))]
    [JsonInheritance("dateFuture", typeof(DateFutureFieldValidationModel))]
    [JsonInheritance("datePast", typeof(DatePastFieldValidationModel))]
    [JsonInheritance("dateMin", typeof(DateMinFieldValidationModel))]
    [JsonInheritance("dateMax", typeof(DateMaxFieldValidationModel))]
    [JsonInheritance("query", typeof(QueryFieldValidationModel))]
    [JsonInheritance("connector", typeof(ConnectorFieldValidationModel))]
    [JsonInheritance("rating", typeof(RatingFieldValidationModel))]
    [JsonInheritance("confidence", typeof(ConfidenceFieldValidationModel))]
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public abstract class FieldValidationModel : System.ComponentModel.INotifyPropertyChanged 
    {
        // A Guid defaults to Guid.Empty when the "id" key is missing, so rules read without an id
        // all share that same value.
        private System.Guid _id;
        private string _name;
        private bool _enabled;
        private string _validationMessage;


        // DisallowNull with a value type means the id is always written. Two rules can hold equal
        // Guids, and nothing here checks for duplicates.
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid Id 
        { 
            get => _id;
            set
            {
                // Guid != compares values, not references, so assigning an equal Guid raises no
                // event.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name 
        { 
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Defaults to false when absent from the JSON.
        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool Enabled 
        { 
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Optional text, left out of the output when null.
        [Newtonsoft.Json.JsonProperty("validationMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ValidationMessage 
        { 
            get => _validationMessage;
            set
            {
                if (_validationMessage != value)
                {
                    _validationMessage = value;
                    RaisePropertyChanged();
                }
            }
        }

        // Serializes the concrete rule, including its subclass's own properties.
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
    
        // Reading a single rule depends on the "discriminator" converter, because this class is
        // abstract and cannot be created directly.
        public static FieldValidationModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldValidationModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        // Same pattern as Field.RaisePropertyChanged. The name comes from the calling setter, and
        // the call is skipped when nobody is subscribed.
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); 
        }
    }
}
