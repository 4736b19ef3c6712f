namespace PriraTor.WebApps.Connectors.Sdk.Authorisation
{
    public enum InteractiveAuthorisationTypes
    {
        None,
        OAuth2,
        OAuth,
        /// <summary>
        /// The user signs in through a form (user name and password).
        /// </summary>
        Form,
    }
}
