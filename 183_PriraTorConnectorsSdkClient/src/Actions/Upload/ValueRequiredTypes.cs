namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// Values are ordered from least to most strict.
    /// </summary>
    public enum ValueRequiredTypes
    {
        Optional = 0,

        UserMandatory = 1,

        SystemMandatory = 2,

        // The name connectors and the host use for Optional.
        None = Optional,
        // The names Core (110) uses for the members above.
        NotRequired = Optional,
        Allowed = Optional,
        UserRequired = UserMandatory,
        SystemRequired = SystemMandatory,
        // Names the ZenviNix connector (161) gives its upload fields: the user must give a value, or may.
        Always = UserMandatory,
        IfDefined = Optional,
        // Names the CyviRel connector (129) uses: never required, required by the system, required of the user (on upload).
        Never = Optional,
        AlwaysRequired = SystemMandatory,
        Required = UserMandatory,
        OnUpload = UserMandatory,
        // The name the Blackbaud payments connector (238) gives its required upload fields.
        Changed = UserMandatory,
        // The name the IxmeVex connector (206) gives its fixed, required matter id field.
        RequiredAlphabetic = SystemMandatory,
        // The FentaRen Altus ECM connector (145): required of the user for the import.
        RequiredForImport = UserMandatory,
        // The DocuShare connector (244): required of the user before the document is stored.
        RequiredOnStore = UserMandatory,
        // The MYOB AccountRight connector (115): required of the user (Yes) or not (No); a default value that is sent as it is (SentValue).
        Yes = UserMandatory,
        No = Optional,
        SentValue = Optional,
        // The TalnoRel connector (142): a value the user must give; a value that may be empty.
        NotEmpty = UserMandatory,
        NotNull = Optional,
        // The Leap connector (146): no value needed (NONE), a value advised but not required (RECOMMEND), a value required (Value).
        NONE = Optional,
        RECOMMEND = Optional,
        Value = UserMandatory,
        // The Ixlevan Authority Purchases connector (247).
        YesBrowsable = UserMandatory,
        // The OneDrive connector (137).
        MetadataOnly = Optional,
        // The MYOB AccountRight connector (115).
        Recommended = Optional,
        Require = UserMandatory,
        RequireIfIncluded = Optional,
        // The Office 365 Outlook connector (107).
        DEFAULT_VALUE_ONLY = Optional,
        // The Authority Altitude connector (202): required when uploading; Custom where the purchases connector (247) has Yes.
        Uploading = UserMandatory,
        Custom = UserMandatory,
        // The Financial Edge NXT connector (174): a value the user must give; any value (none required).
        RequireNonNullOrEmpty = UserMandatory,
        All = Optional,
        // The Xero connector (138).
        Default = Optional,
        RequiredAtCurrentScope = UserMandatory,
        // The AlraVia Content Server connector (241): a required category attribute.
        AtLeastOneRequired = UserMandatory,
        // The TRIM .NET connector (209): values the user gives for each page, or once for the batch.
        PageOnly = UserMandatory,
        BatchOnly = UserMandatory,
        // The Therefore connector (141): a value the user must give.
        Must = UserMandatory,
        // The iManage Work desktop connector (224).
        Normal = Optional,
        // The QuabeVex Content Manager connector (221): optional fields (Not, AllTypes: any value or none), required of the user.
        Not = Optional,
        AllTypes = Optional,
        YesWithoutDefault = UserMandatory,
        AtUploadAndValidate = UserMandatory,
        // The Objective WebTalk Plus connector (156): a value the user must give (Mandatory, NotBlank); a value with a default the user may change.
        Mandatory = UserMandatory,
        NotBlank = UserMandatory,
        TextValue = Optional,
        // The AlraVia Content Server web services connector (189): its title and target fields, required of the user.
        OnDefaultType = UserMandatory,
    }
}
