/*
 * Static lookups that find special rules in a route's rule list by name: the UNMATCHED fallback,
 * the configured exception rules, and the rules left over once these are removed. Name comparisons
 * use the current culture ignoring case, except the "(none)" check. GetExceptionRuleIndex resolves
 * a configured exception rule name and falls back to the unmatched index, logging a warning for
 * every outcome.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

public static class RuleQueries
{
    /// <summary>
    /// Returns the first rule named UNMATCHED in any case, or else the last rule's index; an empty
    /// rule list gives -1.
    /// </summary>
    public static int GetUnmatchedRuleIndex(RouteConfiguration route)
    {
        var index = route.RoutingRules.FindIndex(r => RuleIsUnmatched(r));

        if (index <= -1)
        {
            return route.RoutingRules.Count - 1;
        }

        return index;
    }

    /// <summary>
    /// On an empty rule list the index is -1, which the list indexer rejects with an exception.
    /// </summary>
    public static RouteRuleConfiguration GetUnmatchedRule(RouteConfiguration route)
    {
        return route.RoutingRules[GetUnmatchedRuleIndex(route)];
    }

    public static int GetUploadExceptionRuleIndex(RouteConfiguration route, ILogger logger)
    {
        return GetExceptionRuleIndex(route, route.UploadExceptionsRule, "Upload", logger);
    }

    /// <summary>
    /// A null name is treated as empty, so it only matches a rule whose name is empty.
    /// </summary>
    public static int GetExceptionRuleIndex(RouteConfiguration route, string exception_rule_name, string exception_type, ILogger logger)
    {
        exception_rule_name = exception_rule_name ?? string.Empty;
        var exception_rule_index = IndexOfRuleName(route, exception_rule_name);
        var unmatched_rule_index = GetUnmatchedRuleIndex(route);

        string? warning_message = null;

        if (exception_rule_index > -1)
        {
            // A disabled rule is still used when it is itself the unmatched rule, since the
            // fallback would pick it anyway.
            if (!route.RoutingRules[exception_rule_index].DisableRule || exception_rule_index == unmatched_rule_index)
            {
                warning_message = $"Using the {exception_type} Exceptions rule '{exception_rule_name}'";

                // The warning is logged even when the configured rule is used.
                logger.LogWarning(warning_message);
                return exception_rule_index;
            }

            // Rule was found, but is disabled, so use the unmatched rule path
            warning_message = $"The {exception_type} Exceptions rule '{exception_rule_name}' is currently disabled. Using the UNMATCHED rule";

            logger.LogWarning(warning_message);
            return unmatched_rule_index;
        }

        warning_message = $"The {exception_type} Exceptions rule '{exception_rule_name}' does not exist. Using the UNMATCHED rule";

        logger.LogWarning(warning_message);

        // No exception rule found, so use the unmatched rule path
        return unmatched_rule_index;
    }

    internal static bool RuleIsUnmatched(RouteRuleConfiguration rule)
    {
        return string.Equals(rule.Name, "UNMATCHED", StringComparison.CurrentCultureIgnoreCase);
    }

    internal static bool RuleIsKfiException(RouteConfiguration route, RouteRuleConfiguration rule)
    {
        return string.Equals(rule.Name, route.KfiExceptionsRule, StringComparison.CurrentCultureIgnoreCase);
    }

    internal static bool RouteHasKfiExceptionRule(RouteConfiguration route)
    {
        // The comparison is case-sensitive, so "(None)" counts as a configured rule name.
        return !string.Equals(route.KfiExceptionsRule, "(none)", StringComparison.CurrentCulture);
    }

    internal static bool RuleIsUploadException(RouteConfiguration route, RouteRuleConfiguration rule)
    {
        return string.Equals(rule.Name, route.UploadExceptionsRule, StringComparison.CurrentCultureIgnoreCase);
    }

    internal static bool RuleIsGeneralException(RouteConfiguration route, RouteRuleConfiguration rule)
    {
        return string.Equals(rule.Name, route.GeneralExceptionsRule, StringComparison.CurrentCultureIgnoreCase);
    }

    internal static bool RuleIsLargeDocumentExceptionTarget(RouteConfiguration route, RouteRuleConfiguration rule)
    {
        return string.Equals(rule.Name, route.LargeDocumentHandling.MoveLargeFilesUsingRule, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// With one rule or none, no rule counts as the exception rule. The KFI exceptions rule plays
    /// this role only when a KFI configuration is passed, routing is KfiDataMatching and
    /// UsesFieldAsRoutingText is false; otherwise the UNMATCHED rule does.
    /// </summary>
    internal static bool IsExceptionRule(RouteConfiguration route, RouteRuleConfiguration rule, KfiConfiguration? kfi)
    {
        if (route.RoutingRules.Count > 1)
        {
            if (kfi is not null && route.RoutingType == RoutingModes.KfiDataMatching && !kfi.UsesFieldAsRoutingText())
            {
                return RuleIsKfiException(route, rule);
            }
            else
            {
                return RuleIsUnmatched(rule);
            }
        }

        return false;
    }

    /// <summary>
    /// Yields rules lazily in list order, leaving out any rule whose name equals UNMATCHED or any
    /// of the four configured exception or large-document rule names.
    /// </summary>
    public static IEnumerable<RouteRuleConfiguration> RulesThatAreNotUnmatchedOrForExceptions(RouteConfiguration route)
    {
        foreach (var rule in route.RoutingRules)
        {
            if (!RuleIsUnmatched(rule) &&
                !RuleIsKfiException(route, rule) &&
                !RuleIsUploadException(route, rule) &&
                !RuleIsGeneralException(route, rule) &&
                !RuleIsLargeDocumentExceptionTarget(route, rule))
            {
                yield return rule;
            }
        }
    }

    /// <summary>
    /// Returns the first rule with that name, or -1 when none has it.
    /// </summary>
    internal static int IndexOfRuleName(RouteConfiguration route, string rule_name)
    {
        return route.RoutingRules.FindIndex(rule => string.Equals(rule_name, rule.Name, StringComparison.CurrentCultureIgnoreCase));
    }
}
