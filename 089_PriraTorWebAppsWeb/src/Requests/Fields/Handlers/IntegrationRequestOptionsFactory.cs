/*
 * Assembles the filter, resolved settings and integration options needed to run one integration
 * request for the current user. Build reads per-integration overrides and client authorisation
 * from the session and loads the user's profile summary. It then builds two filter contexts from
 * the same metadata: a plain one, and one that also carries the session's integration password and
 * the connection-string passwords. The plain filter resolves the saved settings and backs the
 * FilterHelper, while both filters go into IntegrationOptions.
 */
namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Account;
using Account.Profile;
using Administration.Fields.Integration;
using Administration.Infrastructure;
using Administration.Infrastructure.Filters;
using Administration.Infrastructure.Models;
using Helpers.Fields;
using Integrations;
using Integrations.Abstractions;
using Integrations.Authentication;
using Metadata;
using Metadata.Values;
using Session;
using Util;
using Util.Filter;
using Util.Filter.Runtime;
using Util.Query;
using IProfile = PriraTor.WebApps.Account.IProfile;

/// <summary>
/// Constructs an <see cref="IntegrationRequestOptions"/>, that contains getting a resolved <see cref="FilterHelper" />, settings, ect from
/// a series of <see cref="SavedSetting" /> that may reference <see cref="Filter" />'s. 
/// </summary>
public class IntegrationRequestOptionsFactory
{
    private readonly IPrincipal _user;
    private readonly ISessionAccessor _sessionAccessor;
    private readonly IProfileService _profileService;
    private readonly SettingsModel _settingsModel;
    private readonly IConnectionStringService _connectionStringService;

    public IntegrationRequestOptionsFactory(
        IPrincipal user, ISessionAccessor sessionAccessor, IProfileService profileService,
        SettingsModel settingsModel,
        IConnectionStringService connectionStringService)
    {
        _user = user;
        _sessionAccessor = sessionAccessor;
        _profileService = profileService;
        _settingsModel = settingsModel;
        _connectionStringService = connectionStringService;
    }

    /// <summary>
    /// Produce a filter and resolved filter settings given the integration settings and options 
    /// </summary>
    public async Task<IntegrationRequestOptions> Build(IEnumerable<SavedSetting> fieldSettings,
        Guid integrationId, IntegrationFilterOptions filterOptions, CancellationToken cancellationToken)
    {
        // The overrides here and the client authorisation below are both looked up in the session
        // by integrationId.
        var sessionSettingsOverrides = IntegrationSettingsOverrides.FromSession(_sessionAccessor.Session, integrationId);
        // The profile summary of the current principal feeds the user placeholders of both
        // filters.
        var profile = await _profileService.GetSummary(_user.GetUserId());

        var filter = createFilter(filterOptions, profile);
        var passwordFilter = createPasswordFilter(filterOptions, profile);

        var filterHelper = new FilterHelper(filter);
        // Saved settings are resolved with the filter that lacks passwords; the password-bearing
        // filter is only handed on inside IntegrationOptions.
        var settings = await SettingMapper.Map(fieldSettings, filter);
        var clientAuth = ClientAuthorisationFactory.FromSessionOrDefault(_sessionAccessor.Session, integrationId);
        var options = new IntegrationOptions(filter, clientAuth, sessionSettingsOverrides, passwordFilter);

        return new IntegrationRequestOptions(
            filterHelper,
            settings,
            options);
    }

    /// <summary>
    /// Builds the filter context from the user profile, global placeholders and field metadata.
    /// File metadata and the current field's value are added only when those options are set.
    /// </summary>
    private IFilterContext createFilter(IntegrationFilterOptions options, IProfile profile)
    {
        var builder = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(options.FieldsMetadata);

        if(options.FileMetadata != null)
            builder.AddFileMetadata(options.FileMetadata);

        // The current field's value is read from FieldsMetadata, so a FieldId is only useful
        // together with field metadata.
        if (options.FieldId != null)
            builder.AddCurrentFieldValue(options.FieldsMetadata, options.FieldId);

        return builder.Build();
    }

    /// <summary>
    /// Takes the same steps as createFilter, plus the session's integration password and the
    /// passwords from the connection string service. The password is empty when there is no session
    /// or no credentials, so the filter is still built.
    /// </summary>
    private IFilterContext createPasswordFilter(IntegrationFilterOptions options, IProfile profile)
    {
        var builder = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(options.FieldsMetadata)
            .AddIntegrationCredentials(_sessionAccessor.Session?.Credentials?.Password ?? string.Empty)
            .AddPasswords(_connectionStringService.GetPasswords());

        if(options.FileMetadata != null)
            builder.AddFileMetadata(options.FileMetadata);

        if (options.FieldId != null)
            builder.AddCurrentFieldValue(options.FieldsMetadata, options.FieldId);

        return builder.Build();
    }
}
