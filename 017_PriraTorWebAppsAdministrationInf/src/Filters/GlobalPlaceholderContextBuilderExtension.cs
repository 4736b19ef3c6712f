/*
 * Adds configured global placeholders to a filter context builder as one object member named
 * "global", whose string entries pair each placeholder's key with its value. Two overloads read
 * the placeholder list from the cached settings of a SettingsManager or from a SettingsModel, and
 * pass it to the list overload, which does the adding. When the source is null or holds no
 * placeholders, the builder comes back unchanged, so callers can chain the call without checking
 * first.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Administration.Infrastructure.Filters;

public static class GlobalPlaceholderContextBuilderExtension
{
    public static FilterContextBuilder AddGlobalPlaceholders(this FilterContextBuilder builder,
        SettingsManager settingsManager)
    {
        if (settingsManager?.Cached?.GlobalPlaceholderConfiguration != null
            && settingsManager?.Cached?.GlobalPlaceholderConfiguration?.GlobalPlaceholders.Any() == true)
        {
            return AddGlobalPlaceholders(builder, settingsManager?.Cached?.GlobalPlaceholderConfiguration?.GlobalPlaceholders);
        }

        return builder;
    }

    public static FilterContextBuilder AddGlobalPlaceholders(this FilterContextBuilder builder,
        SettingsModel settingsModel)
    {
        if (settingsModel?.GlobalPlaceholderConfiguration != null
            && settingsModel?.GlobalPlaceholderConfiguration?.GlobalPlaceholders.Any() == true)
        {
            return AddGlobalPlaceholders(builder, settingsModel?.GlobalPlaceholderConfiguration?.GlobalPlaceholders);
        }

        return builder;
    }

    public static FilterContextBuilder AddGlobalPlaceholders(this FilterContextBuilder builder,
        IEnumerable<GlobalPlaceholder> placeholders)
    {
        // Returning early keeps an empty "global" member out of the context.
        if (placeholders == null || !placeholders.Any())
        {
            return builder;
        }
        
        return builder.AddMember(new GlobalPlaceholdersMember(placeholders));
    }
}

public class GlobalPlaceholdersMember : FilterObjectData
{
    public GlobalPlaceholdersMember(IEnumerable<GlobalPlaceholder> placeholders) :
        base("global")
    {
        // Entries are added in the placeholders' enumeration order, one string primitive per
        // placeholder.
        foreach (var placeholder in placeholders)
        {
            Add(new FilterPrimitive<string>(placeholder.Key, placeholder.Value));
        }
    }
}
