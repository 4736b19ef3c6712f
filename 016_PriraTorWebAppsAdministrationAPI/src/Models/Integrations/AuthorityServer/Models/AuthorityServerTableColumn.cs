/*
 * API model of one column of an authority table, mapped both ways with the service DTO column.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerTableColumn
    {
        public string ColumnName { get; set; }
        public string DefaultValue { get; set; }
        public bool Required { get; set; }
        public bool Unique { get; set; }
    }
}
