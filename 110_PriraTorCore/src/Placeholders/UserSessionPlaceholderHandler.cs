/*
 * Resolves placeholders about the session's user: email address, name, a formatted name, or a
 * directory property looked up over LDAP. The user, LDAP host and base DN are captured once at
 * construction, and a null host or DN is stored as an empty string. GetValue matches on the
 * uppercased placeholder text and returns null for anything it does not recognise. GetDefinitions
 * lists the two simple placeholders with their display names.
 */
using PriraTor.Core.Common.Identity;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders;

public class UserSessionPlaceholderHandler : IPlaceholderHandler
{
    private readonly UserIdentity _currentUser;
    private readonly string _ldapHost;
    private readonly string _baseDn;

    private readonly ILogger _logger;

    public UserSessionPlaceholderHandler(IUserSessionDetails session_details, ILogger logger)
    {
        _logger = logger;
        _currentUser = session_details.User;
        _ldapHost = session_details.LdapHost ?? string.Empty;
        _baseDn = session_details.BaseDn ?? string.Empty;
    }

    /// <summary>
    /// Matching uses the uppercased text, but the formatted branches are passed the original text,
    /// so the format part keeps its case; for example, CurrentUser(x) matches "CURRENTUSER(" and
    /// its format is read from the original string.
    /// </summary>
    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S16":
            case "(OPERATOR EMAIL ADDRESS)":
                return new ReplaceResult { Value = _currentUser.Email };
            case "CURRENTUSER":
            case "(CURRENT USER NAME)":
                return new ReplaceResult { Value = _currentUser.Name };
        }

        // These prefix checks run only after the exact matches, so a bare CURRENTUSER is handled
        // above and only forms with a format section reach this point.
        if (uppercase_placeholder_text.StartsWith("CURRENTUSER("))
            return ApplicationPlaceholderHandler.ReplaceFormattedUsernamePlaceholder(_currentUser.Name, placeholder_text, "CURRENTUSER(", ")", _logger);
        if (uppercase_placeholder_text.StartsWith("(CURRENT USER NAME)("))
            return ApplicationPlaceholderHandler.ReplaceFormattedUsernamePlaceholder(_currentUser.Name, placeholder_text, "(CURRENT USER NAME)(", ")", _logger);
        if (uppercase_placeholder_text.StartsWith("LDAP:"))
            return ReplaceLdapPlaceholder(_currentUser, _ldapHost, _baseDn, placeholder_text, "LDAP:", string.Empty);

        return null;
    }

    /// <summary>
    /// The text between the prefix and suffix names the property to read, so "LDAP:mail" with an
    /// empty suffix asks for "mail". Lookup errors are logged and give an empty result instead of
    /// propagating.
    /// </summary>
    private ReplaceResult ReplaceLdapPlaceholder(UserIdentity user, string ldap_host, string base_dn, string formatted_placeholder, string placeholder_prefix, string placeholder_suffix)
    {
        var requested_property_name = PlaceholderFormatter.ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);

        try
        {
            var full_ldap_path = LdapPathBuilder.Build(ldap_host, base_dn);
            // The directory query is made with the current user's own name and password.
            var query_result = AdAccountPropertyQuery.Execute(user.Name, user.Password, full_ldap_path, requested_property_name, _logger);
            return new ReplaceResult { Value = query_result };
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return ReplaceResult.Empty;
        }
    }

    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        // Both placeholders are offered in every one of these scopes.
        var scopes = PlaceholderScopes.Application | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.DocumentSplitting | PlaceholderScopes.Page;
        return new[]
               {
                   new PlaceholderDefinition("S16", "Operator Email Address", scopes),
                   new PlaceholderDefinition("CURRENTUSER", "Current User Name", scopes),
               };
    }
}
