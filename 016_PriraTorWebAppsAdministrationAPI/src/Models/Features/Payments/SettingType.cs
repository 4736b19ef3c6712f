/*
 * Abstract base whose Type string tags each setting subclass, such as "text" or "select".
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public abstract class SettingType
    {
        public abstract string Type { get; }
    }
}
