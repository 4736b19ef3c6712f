namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Whether a field must have a value: never, when the user marks it so, or always.
    /// </summary>
    public enum ValueRequiredTypes
    {
        NotRequired,
        UserMandatory,
        SystemMandatory,
        // The names the web app's upload (038) uses for the three above.
        False = NotRequired,
        MandatoryByUserSelection = UserMandatory,
        AlwaysMandatory = SystemMandatory,
        // The Xero connector (138).
        NeverRequired = NotRequired,
        RequiredWhenAdded = UserMandatory,
        // The TalnoRel connector's web-app uploads (142): required always, or where the user adds the field.
        AlwaysRequired = SystemMandatory,
        OptionallyRequired = NotRequired,
        // The iManage Work web-app connector (264): required where the user selects the field.
        UserSelectionRequired = UserMandatory,
    }
}
