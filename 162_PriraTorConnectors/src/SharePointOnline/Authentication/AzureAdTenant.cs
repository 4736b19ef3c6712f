/*
 * Wraps the tenant segment used in Azure AD URLs. It offers the well-known common, organizations
 * and consumers values, and it turns null or empty input into common.
 */
namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class AzureAdTenant
    {
        private AzureAdTenant(string tenant) => Tenant = tenant;

        public string Tenant { get; }

        public override string ToString() => Tenant;

        public static readonly AzureAdTenant Common = new("common");
        public static readonly AzureAdTenant Organisations = new("organizations");
        public static readonly AzureAdTenant Consumers = new("consumers");

        public static AzureAdTenant FromNameOrCommon(string tenant)
        {
            if (!string.IsNullOrEmpty(tenant))
            {
                return new AzureAdTenant(tenant);
            }

            return Common;
        }

        /// <summary>
        /// Lets a tenant be assigned directly as a string value, as in the tenant entries of the
        /// OAuth parameter dictionaries.
        /// </summary>
        public static implicit operator string(AzureAdTenant tenant)
        {
            return tenant.Tenant;
        }
    }
}
