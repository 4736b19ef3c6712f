using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// Contains information about the user, 
    /// used both for authentication and settings
    /// </summary>
    public class User
    {
        /// <summary>
        /// Carries no password, so it can be sent to clients.
        /// </summary>
        public string ID { get; set; }
        public string Username { get; set; }
        public IReadOnlyList<string> Roles { get; set; }
        public DateTime? Created { get; set; }
    }
}
