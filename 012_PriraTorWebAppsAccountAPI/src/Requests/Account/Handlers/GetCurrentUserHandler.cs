/*
 * Builds the caller's UserModel from three sources. The first is the claims on the HTTP context's
 * principal. The second is the stored profile from IProfileService. The third is the cached
 * settings for user groups and user-defined values. The principal is captured once in the
 * constructor, which ties each handler instance to the request that created it. Stored HH:mm:ss
 * times are reformatted to the current culture's short time, and role claims are renamed through
 * NorvetraRoles.Map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.API.Models.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserDefinedValues;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using NodaTime.Text;

namespace PriraTor.WebApps.Account.API.Requests.Account.Handlers;

public class GetCurrentUserHandler : IRequestHandler<GetCurrentUser, UserModel>
{
    private readonly IPrincipal _user;
    private readonly ILogger _logger;
    private readonly SettingsManager _settingsManager;
    private readonly IProfileService _profileService;

    public GetCurrentUserHandler(IHttpContextAccessor accessor, 
        ILogger<GetCurrentUserHandler> logger,
        SettingsManager settingsManager,
        IProfileService profileService)
    {
        // HttpContext is read at construction, so the handler must be resolved while a request is
        // in progress.
        _user = accessor.HttpContext.User;
        _logger = logger;
        _settingsManager = settingsManager;
        _profileService = profileService;
    }

    public async Task<UserModel> Handle(GetCurrentUser message, CancellationToken cancellationToken)
    {
        // The cast is null for a non-claims principal. The claim lookups below then fall back to
        // Identity.Name or null.
        var principal = _user as ClaimsPrincipal;

        // The profile may be null, and every profile-derived field below returns null in that
        // case.
        var profile = await _profileService.GetSummary(_user.GetUserId());

        // Claims is a deferred Select, so it is enumerated only when the model is logged or
        // serialized.
        var userModel = new UserModel
        {
            Id = principal?.FindFirst(ClaimTypes.NameIdentifier)?.Value ?? _user.Identity.Name,
            Name = principal?.FindFirst(ClaimTypes.Name)?.Value ?? _user.Identity.Name,
            Source = _user.Identity?.AuthenticationType,
            Homepage = profile?.Homepage,
            DigestTime = parseDigestTime(profile),
            IntrayTime = parseIntrayTime(profile),
            IntrayDays = profile?.IntrayDays?.Split(";"),
            Authenticated = _user.Identity?.IsAuthenticated ?? false,
            Email = principal?.Claims.FirstOrDefault(x => x.Type == ClaimTypes.Email)?.Value,
            Groups = getRoles(principal),
            NorvetraGroups = getNorvetraGroups(principal),
            NorvetraDefinedValues = mapUserDefinedValues(profile).ToArray(),
            Claims = principal.Claims.Select(x => new ClaimDto
            {
                Type = x.Type,
                Value = x.Value
            })
        };

        _logger.LogTrace("Mapping user to model. {userModel}", userModel);

        return userModel;
    }

    /// <summary>
    /// Keeps only values whose DefinedValueId matches a configured definition marked Public;
    /// unknown or non-public ids are skipped. A null profile yields an empty sequence, so the
    /// caller's ToArray gives an empty array, not null.
    /// </summary>
    private IEnumerable<DefinedValueModel> mapUserDefinedValues(IProfile profile)
    {
        if (profile is null)
        {
            yield break;
        }

        foreach (var definedValue in profile.UserDefinedValues)
        {
            // Linear search for each value; if ids repeat in the configuration, the first match
            // wins.
            var settingValue = _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues
                .Where(y => y.Id == definedValue.DefinedValueId)
                .FirstOrDefault();

            if (settingValue is not null && settingValue.Public)
            {
                yield return new DefinedValueModel
                {
                    Key = definedValue.Key,
                    DisplayName = settingValue.DisplayName,
                    Value = definedValue.Value
                };
            }
        }
    }
    
    /// <summary>
    /// Converts the stored 24-hour text to short time. Under en-US, for example, "14:30:00" becomes
    /// "2:30 PM". A null profile, empty text or unparseable text gives null.
    /// </summary>
    private string parseIntrayTime(IProfile profile)
    {
        if (profile is null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(profile.IntrayTime))
        {
            return null;
        }

        ParseResult<NodaTime.LocalTime> parsed = LocalTimePattern.CreateWithCurrentCulture("HH:mm:ss").Parse(profile.IntrayTime);

        if (!parsed.Success)
        {
            return null;
        }

        return LocalTimePattern.Create("t", System.Globalization.CultureInfo.CurrentCulture).Format(parsed.Value);
    }
    
    /// <summary>
    /// Same conversion as parseIntrayTime, applied to the digest time.
    /// </summary>
    private string parseDigestTime(IProfile profile)
    {
        if (profile is null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(profile.DigestTime))
        {
            return null;
        }

        ParseResult<NodaTime.LocalTime> parsed = LocalTimePattern.CreateWithCurrentCulture("HH:mm:ss").Parse(profile.DigestTime);

        if (!parsed.Success)
        {
            return null;
        }

        return LocalTimePattern.Create("t", System.Globalization.CultureInfo.CurrentCulture).Format(parsed.Value);
    }

    /// <summary>
    /// Role claims listed in NorvetraRoles.Map are renamed to their mapped value; duplicates that arise
    /// after mapping are removed.
    /// </summary>
    private static string[] getRoles(ClaimsPrincipal principal) =>
        principal?
            .FindAll(ClaimTypes.Role)?
            .Select(c => NorvetraRoles.Map.ContainsKey(c.Value) ? NorvetraRoles.Map[c.Value] : c.Value)
            .Distinct()
            .ToArray();

    /// <summary>
    /// A group matches when any of its users has a non-empty email equal, ignoring case, to the
    /// caller's email. It also matches when a user has a non-empty user id equal to the caller's
    /// id. Because &amp;&amp; binds tighter than ||, each side is checked independently. The
    /// matching group names are then de-duplicated.
    /// </summary>
    private string[] getNorvetraGroups(ClaimsPrincipal principal) =>
        _settingsManager.Cached.UserGroupConfiguration.Groups
            .Where(group => group.Users.Any(y => !String.IsNullOrEmpty(y.Email) && y.Email.Equals(principal.GetEmail(), StringComparison.InvariantCultureIgnoreCase) || !String.IsNullOrEmpty(y.UserId) && y.UserId.Equals(principal.GetUserId(), StringComparison.InvariantCultureIgnoreCase)))
            .Select(group => group.Name)
            .Distinct().ToArray();
}
