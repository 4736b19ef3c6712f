/*
 * Provides name-based lookup and creation of routing rules, plus the default email body. Names
 * match with current-culture rules that ignore case. The body is stored empty when it equals the
 * default text, and a blank stored body reads back as the default built from the application name
 * given at read time.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class RoutingRuleExtensions
{
  public static IEnumerable<string> Names( this IEnumerable<RouteRuleConfiguration> rules ) => rules.Select( rule => rule.Name );

  public static bool ContainsName( this IEnumerable<RouteRuleConfiguration> rules, string name )
    => rules.Any( rule => string.Equals( rule.Name, name, StringComparison.CurrentCultureIgnoreCase ) );

  /// <summary>
  /// Throws InvalidOperationException when no rule matches; ContainsName or ItemOrNullByName avoid
  /// that.
  /// </summary>
  public static RouteRuleConfiguration ItemByName( this IEnumerable<RouteRuleConfiguration> rules, string name ) => rules.First( rule => string.Equals( rule.Name, name, StringComparison.CurrentCultureIgnoreCase ) );

  /// <summary>
  /// As ItemByName, but null when no rule has the name.
  /// </summary>
  public static RouteRuleConfiguration? ItemOrNullByName( this IEnumerable<RouteRuleConfiguration> rules, string name ) => rules.FirstOrDefault( rule => string.Equals( rule.Name, name, StringComparison.CurrentCultureIgnoreCase ) );

  /// <summary>
  /// With a source name, the named rule is copied with DeepClone, and an unknown source name throws
  /// from ItemByName. Without one, a new rule is created. Either way the new name is set and the
  /// rule appended. Whether the new name already exists is not checked here.
  /// </summary>
  public static RouteRuleConfiguration AddNew( this List<RouteRuleConfiguration> rules, string new_name, string copy_from_name )
  {
    RouteRuleConfiguration result = null;

    if ( !string.IsNullOrEmpty( copy_from_name ) )
    {
      result = rules.ItemByName( copy_from_name ).DeepClone();
    }
    else
    {
      result = new();
    }

    result.Name = new_name;

    rules.Add( result );

    return result;
  }

  /// <summary>
  /// A new blank rule of this name (the route form's rule import).
  /// </summary>
  public static RouteRuleConfiguration AddNew( this List<RouteRuleConfiguration> rules, string new_name ) => rules.AddNew( new_name, null );

  public static string GetTargetEmailMessageOrDefault( this RouteRuleConfiguration rule, string application_name )
  {
    if ( string.IsNullOrWhiteSpace( rule.EmailTextBody ) )
    {
      return DefaultTargetEmailMessage( application_name );
    }

    return rule.EmailTextBody;
  }

  public static void SetTargetEmailMessageOrEmptyIfDefault( this RouteRuleConfiguration rule, string application_name, string value )
  {
    // For example, with application "X", setting "The attached file has been routed to you by X
    // Routing" stores an empty body.
    rule.EmailTextBody = DefaultTargetEmailMessage( application_name ) == value ? string.Empty : value;
  }

  private static string DefaultTargetEmailMessage( string application_name )
    => $"The attached file has been routed to you by {application_name} Routing";
}
