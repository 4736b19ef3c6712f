/*
 * API model of a user field; new instances default InfoType to "username" and AlwaysUpdate to
 * true.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    public class UserField : Field
    {
        public const string TypeId = "user";
        
        public bool UserSearchMode { get; set; }

        public string InfoType { get; set; } = "username";
        
        public bool AlwaysUpdate { get; set; } = true;
    }
}
