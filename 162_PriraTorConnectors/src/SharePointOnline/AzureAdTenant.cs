/*
 * Wraps an Azure AD tenant name. The constructor is private, so instances come only from the three
 * shared values or from FromNameOrCommon, which maps a null or empty name to Common.
 */
namespace PriraTor.Connectors.SharePointOnline
{
    internal class AzureAdTenant
    {
        public static readonly AzureAdTenant Common = new("common");
        public static readonly AzureAdTenant Organisations = new("organizations");
        public static readonly AzureAdTenant Consumers = new("consumers");

        AzureAdTenant(string tenant)
        {
            Tenant = tenant;
        }

        public string Tenant { get; }

        public override string ToString() => Tenant;

        public static AzureAdTenant FromNameOrCommon(string tenant) => string.IsNullOrEmpty(tenant) ? Common : new AzureAdTenant(tenant);

        /// <summary>
        /// A null tenant throws here.
        /// </summary>
        public static implicit operator string(AzureAdTenant tenant) => tenant.Tenant;
    }
}
