// PriraTor.Interfaces: the project's own plug-in interface type library (namespace PriraTor.Interfaces) that plug-ins
// implement and that the plug-in host loads them through. The library itself is not among the
// shipped parts; this file holds only the types and members that the parts' code calls.
using System;

namespace PriraTor.Interfaces
{
    /// <summary>
    /// Log level a plug-in passes with each message. The library has been seen under two sets of
    /// names (PI_DBG_* and LOG_*); both stand here, with the same values.
    /// </summary>
    public enum PluginDebugLevel
    {
        PI_DBG_TRACE = 0,
        PI_DBG_DEBUG = 1,
        PI_DBG_INFO = 2,
        PI_DBG_WARN = 3,
        PI_DBG_ERROR = 4,
        PI_DBG_CRITICAL = 5,

        LOG_ALL = PI_DBG_TRACE,
        LOG_DEBUG = PI_DBG_DEBUG,
        LOG_INFORM = PI_DBG_INFO,
        LOG_WARNING = PI_DBG_WARN,
        LOG_ERROR = PI_DBG_ERROR,
        LOG_CRITICAL = PI_DBG_CRITICAL,

        // A third set of names (ValsaRo, 153): one distinct level each, as its console logger switches on them.
        InfoVerboseDetail = PI_DBG_TRACE,
        TodoItem = PI_DBG_DEBUG,
        InfoNormalDetail = PI_DBG_INFO,
        WarningNormalDetail = PI_DBG_WARN,
        WarningSevere = PI_DBG_ERROR,
        ErrorSevere = PI_DBG_CRITICAL,
    }

    /// <summary>Logging handed to a plug-in by its host.</summary>
    public interface ILogging
    {
        void LogPluginMessage(string log_message, PluginDebugLevel log_level);
        void LogUserErrorMessage(string error_message);
    }

    /// <summary>System settings handed to a plug-in by its host.</summary>
    public interface ISystemSettings
    {
        string[] ArraySetting(string key_path, ref string[] default_value);
        bool BooleanSetting(string key_path, bool default_value);
        DateTime DateSetting(string key_path, DateTime default_value);
        double DoubleSetting(string key_path, double default_value);
        string EncryptedSetting(string key_path, string default_value);
        int IntegerSetting(string key_path, int default_value);
        string PathSetting(string key_path, string default_value);
        void SaveArraySetting(string key_path, ref string[] new_value);
        void SaveBooleanSetting(string key_path, bool new_value);
        void SaveDateSetting(string key_path, DateTime new_value);
        void SaveDoubleSetting(string key_path, double new_value);
        void SaveEncryptedSetting(string key_path, string new_value);
        void SaveIntegerSetting(string key_path, int new_value);
        void SavePathSetting(string key_path, string new_value);
        void SaveStringSetting(string key_path, string new_value);
        string StringSetting(string key_path, string default_value);
    }

    /// <summary>Job import handler of a plug-in.</summary>
    public interface IImport
    {
        UserConfigurableParameter[] ImportParameters { get; }
        int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] import_parameters, ref string value_out);
        /// <summary>Returns the plug-in's status code (1 accepted) and the path of the document it fetched.</summary>
        int ImportDocument(string import_folder, ref UserConfigurableParameter[] import_parameters, string import_file_types, string delete_file_types, ref string returned_document_path);
    }

    /// <summary>Job output handler of a plug-in.</summary>
    public interface IOutput
    {
        UserConfigurableParameter[] OutputParameters { get; }
        int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] output_parameters, ref string value_out);
        /// <summary>Returns the plug-in's status code (1 accepted).</summary>
        int OutputDocument(string document_path, ref UserConfigurableParameter[] output_parameters, string previous_document_reference);
    }

    /// <summary>KFI browse handler of a plug-in.</summary>
    public interface IKFI
    {
        UserConfigurableParameter[] FieldBrowseParameters { get; }
        int BrowseField(ref UserConfigurableParameter[] field_parameters, ref string[] values_out, ref string[] hidden_values_out);
        int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] field_parameters, ref string value_out);
        int FieldReturnsHiddenData(ref UserConfigurableParameter[] field_parameters);
        int FieldUsesOwnDialog(ref UserConfigurableParameter[] field_parameters);
    }

    /// <summary>Upload handler of a plug-in.</summary>
    public interface IUpload
    {
        UserConfigurableParameter[] UploadParameters { get; }
        bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters);
        int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields);
        int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] upload_parameters, ref string value_out);
        int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields);
        int GetCustomUploadFields(ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] custom_fields);
        int GetUploadFieldTypes(ref string[] upload_field_types);
        bool UploadDocument(string document_path, string index_file_path, ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref IStatusProvider upload_status);
    }

    /// <summary>Progress of an upload, handed to the plug-in.</summary>
    public interface IStatusProvider
    {
        int ProgessIncrements { get; set; }
        int ProgressPosition { get; set; }
        string StatusMessage { get; }
        void IncrementStatus(string status_message);
        void SetStatus(string status_message, int progress_position);
    }

    /// <summary>The class every plug-in assembly implements; the host finds it by this interface.</summary>
    public interface IConnection
    {
        bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log);
        bool Connect(ref UserConfigurableParameter[] connection_parameters);
        void Disconnect(bool full_disconnect);
        /// <summary>Returns 1 when the plug-in knows the property of the document it handled last, 0 otherwise.</summary>
        int RecentDocumentProperty(int property_id, ref string value_out);
        int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] connection_parameters, ref string value_out);
        UserConfigurableParameter[] ConnectionParameters { get; }
        IImport ImportHandler { get; }
        IOutput OutputHandler { get; }
        IKFI KFIHandler { get; }
        IUpload UploadHandler { get; }
    }

    /// <summary>Editor kind of a plug-in parameter.</summary>
    public enum ParameterType
    {
        String = 1,
        Password = 2,
        Lookup = 3,
        OptionalLookup = 4,
        PositiveInteger = 5,
        FilePath = 6,
        FolderPath = 7,
        Custom = 8,
        CustomLocked = 9,
        // The other names plug-ins and Core (110) use for parameter editors.
        Path = 10,
        Directory = 11,
        MultiLineText = 12,
        ListText = 13,
        List = 14,
        YesNo = 15,
        Numeric = 16,
        CustomFilePath = 17,
        CustomFilePathWithKeywords = 18,
        CustomList = 19,
        AutomaticList = 20,
        EncryptedString = 21,
        WholeNumber = 22,
        Encrypted = 23,
        PathOpen = 24,
        PathSave = 25,
        CustomLabel = 26,
        LookupList = 27,
        // Names ValsaRo (153) uses: a choice from the lookup values, a multi-line text, a value the plug-in edits
        // in its own dialog (EditCustomParameter).
        MultipleChoice = Lookup,
        New = Lookup,
        TextArea = MultiLineText,
        BrowseField = Custom,
        // Names CalneTix (149) uses: a text value, a lookup list the user filters, a number, a file that exists.
        Text = String,
        LookupWithFilter = Lookup,
        Number = Numeric,
        ExistingFile = FilePath,
    }

    /// <summary>A connection or upload parameter a plug-in exposes for the user to set.</summary>
    public struct UserConfigurableParameter
    {
        public string ID;
        public string DisplayName;
        public string Value;
        public ParameterType ParameterType;
        public string DefaultValue;
        public string[] LookupValues;
        public string Tooltip;
        public bool ChangeRequiresConnection;
    }

    /// <summary>A field of the target system that an upload fills.</summary>
    public struct UploadTargetField
    {
        public string FieldName;
        public string Value;
        public string StaticValueDefault;
        public bool DefaultToStaticValue;
        public bool isIgnored;
        public string[] FieldTypes;
        public string SelectedType;
        public int SystemMaxLength;
        public int UserMaxLengthDefault;
        public bool isSystemMandatory;
        public bool UserMandatoryDefault;
        public bool isCustomLookup;
        public bool isUserCustom;
    }
}
