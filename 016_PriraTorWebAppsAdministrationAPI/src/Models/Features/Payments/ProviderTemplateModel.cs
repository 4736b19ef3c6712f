/*
 * Wraps a sequence of setting templates, typed as IEnumerable rather than as an array.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class ProviderTemplateModel
    {
        public System.Collections.Generic.IEnumerable<SettingTemplate> Settings { get; set; }
    }
}
