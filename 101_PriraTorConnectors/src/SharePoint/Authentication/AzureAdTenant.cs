/*
 * Wraps an Azure AD tenant name, with shared instances for common, organizations and consumers.
 * The constructor is private, so other names come only through FromNameOrCommon, which falls back
 * to Common on null or empty input. The implicit string conversion and ToString both yield the
 * name itself.
 */
namespace PriraTor.Connectors.SharePoint.Authentication
{
    internal class AzureAdTenant
    {
        public static readonly AzureAdTenant Common = new AzureAdTenant("common");
        public static readonly AzureAdTenant Organisations = new AzureAdTenant("organizations");
        public static readonly AzureAdTenant Consumers = new AzureAdTenant("consumers");

        private AzureAdTenant(string tenant)
        {
            Tenant = tenant;
        }

        public string Tenant { get; }

        public override string ToString()
        {
            return Tenant;
        }

        public static AzureAdTenant FromNameOrCommon(string tenant)
        {
            if (string.IsNullOrEmpty(tenant))
                return Common;

            return new AzureAdTenant(tenant);
        }

        public static implicit operator string(AzureAdTenant tenant)
        {
            return tenant.Tenant;
        }
    }
}
