namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
    public enum InteractiveAuthorisationTypes
    {
        /// <summary>
        /// None is value 0, the default when no interactive sign-in type is set.
        /// </summary>
        None,
        OAuth2
    }
}
