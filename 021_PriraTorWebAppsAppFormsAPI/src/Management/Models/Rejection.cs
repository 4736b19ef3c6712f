/*
 * Holds a rejection comment, which model validation requires, plus an optional user id.
 */
using System.ComponentModel.DataAnnotations;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class Rejection
    {
        [Required]
        public string Comment { get; set; }
        public string UserId { get; set; }
    }
}
