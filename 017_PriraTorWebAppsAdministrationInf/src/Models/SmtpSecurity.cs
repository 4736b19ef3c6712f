using System.ComponentModel.DataAnnotations;

namespace PriraTor.WebApps.Administration.Infrastructure.Models
{
    public enum SmtpSecurity
    {
        /// <summary>
        /// Display names supply the labels shown for each option; None is zero, the default.
        /// </summary>
        [Display(Name="None")] None,
        [Display(Name="Explicit SSL/TLS")] Explicit,
        [Display(Name="Implicit SSL/TLS")] Implicit      
    }
}
