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
        [Display(Name="Implicit SSL/TLS")] Implicit,
        // The names 088 SmtpService switches on; its log lines say "StartTls (Explicit)" and
        // "SslOnConnect (Implicit)", so they are the same two options.
        [Display(Name="Explicit SSL/TLS")] StartTls = Explicit,
        [Display(Name="Implicit SSL/TLS")] SslOnConnect = Implicit
    }
}
