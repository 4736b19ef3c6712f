/*
 * API model of one authority table; the profile converts the DTO's creation and modification times
 * into DateTimeOffset and maps the columns too.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerTable
    {
        public int Id { get; set; }
        public string TableName { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public IEnumerable<AuthorityServerTableColumn> Columns { get; set; }
    }
}
