using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Requests.Authorization.Handlers
{
    /// <summary>
    /// Search criteria for permission candidates; a null Types list searches all kinds.
    /// </summary>
    public class AuthorizationQueryModel
    {
        public IEnumerable<string> Types { get; set; }
        
        /// <summary>
        /// Only the first term is read by the handler.
        /// </summary>
        public IEnumerable<AuthorizationQueryTermModel> Terms { get; set; }
        
        public string Resource { get; set; }
        
        public IEnumerable<AuthorizationEntryModel> Superset { get; set; }
        
        /// <summary>
        /// When an organisation doesnt have local native groups synced the group call will fail.
        /// We need that support to reliably return users.
        /// </summary>
        public bool AllowGroupQuery { get; set; }

    }

    public class AuthorizationQueryTermModel
    {
        public string Term { get; set; }
    }
}
