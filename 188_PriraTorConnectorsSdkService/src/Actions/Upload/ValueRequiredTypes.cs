namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    public enum ValueRequiredTypes
    {
        /// <summary>
        /// Optional is value 0, so an unset requirement is optional.
        /// </summary>
        Optional, 
        UserMandatory,
        SystemMandatory,
        // Names the CyviRel connector (129) uses: required of the user (always, or on upload), never required.
        Always = UserMandatory,
        OnUpload = UserMandatory,
        Never = Optional,
        // Names the WebDAV connector (196) uses: required of the user; optional (the user is prompted).
        Required = UserMandatory,
        OptionalWithPrompt = Optional,
        // The name the IxmeVex connector (206) gives its fixed, required matter id field.
        RequiredAndFixed = SystemMandatory,
        // Names the ZalsaRen Affinity connector (124) uses: required of the user at import; optional.
        RequiredAtImport = UserMandatory,
        NotRequired = Optional,
        // The FentaRen Altus ECM connector (145): required of the user on upload.
        Upload = UserMandatory,
        // The TalnoRel connector (142): a field in use that may arrive empty.
        InUse = Optional,
        // The Leap connector (146).
        MUST_SUPPLY_VALUE = UserMandatory,
        OPTIONAL_VALUE = Optional,
        // The Ixlevan Authority Purchases connector (247).
        AlwaysRequired = SystemMandatory,
        // The MYOB AccountRight connector (115).
        False = Optional,
        True = UserMandatory,
        UploadJobRequired = UserMandatory,
        UploadJobNotRequired = Optional,
        Custom = Optional,
        FixedValue = SystemMandatory,
        MappedFromDocument = Optional,
        // The SharePoint 2016 connector (101): a required column, an optional one.
        NotNull = UserMandatory,
        Null = Optional,
        // The TRIM .NET connector (209): a value the user gives; an empty value blocks the upload.
        RequiresValue = UserMandatory,
        UploadBlock = SystemMandatory,
        // The Laserfiche connector (106): a field that must be there and may be empty.
        RequiredAllowEmpty = Optional,
        // The VelviNix ECM connector (184): a mandatory field (Yes) or not (No).
        Yes = UserMandatory,
        No = Optional,
        // The QuabeVex Content Manager connector (221).
        None = Optional,
        RequireNotEmpty = UserMandatory,
        RequireNotNull = UserMandatory,
        // The Objective WebTalk Plus connector (156).
        Mandatory = UserMandatory,
        NotMandatory = Optional,
        // The AlraVia Content Server web services connector (189): a category attribute's field, required or not.
        MustHaveValue = UserMandatory,
        MayHaveValue = Optional,
    }
}
