/*
 * Reports one profile's update result: its name, an error message, and a list of file strings.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ConfigProfileUpdate
    {
        public string ProfileName { get; set; }
        public string ErrorMessage { get; set; }
        public List<string> Files { get; set; }
    }
}
