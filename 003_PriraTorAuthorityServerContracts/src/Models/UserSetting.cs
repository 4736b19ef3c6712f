using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// A simple name/value pair for saving app settings
    /// </summary>
    public class UserSetting
    {
        /// <summary>
        /// Name is unique only within one Username.
        /// </summary>
        public int ID { get; set; }
        public DateTime Created { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
