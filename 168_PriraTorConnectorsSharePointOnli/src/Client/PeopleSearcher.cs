/*
 * Searches users and groups through the client people picker and resolves login names, using one
 * ClientContext that it disposes. IncludeUsers and IncludeGroups choose the principal types a
 * search returns, and the JSON result is deserialized into MemberInfo entries. Search and
 * EnsureUser log failures and return null instead of throwing. Setting ParentGroup loads the named
 * site group at once.
 */
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.ApplicationPages.ClientPickerQuery;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;

namespace PriraTor.Connectors.SharePointOnline.Client;

using Microsoft.SharePoint.Client;

/// <summary>
/// Data contract for the people picker's JSON entries; EnsureUser fills Key and Description from
/// the login name.
/// </summary>
[Obfuscation(Exclude = true)]
[DataContract]
public class MemberInfo
{
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string DisplayText { get; set; }
}

public class PeopleSearcher : IDisposable
{
    private readonly ClientContext _clientContext;
    private readonly ILogger _logger;

    private bool _includeUsers = false;
    private bool _includeGroups = false;
    /// <summary>
    /// Null means there is no parent group; ParentGroup then reads as an empty string.
    /// </summary>
    private Group _parentGroup = null;

    internal PeopleSearcher(ClientContext client_context, ILogger logger)
    {
        _clientContext = client_context;
        _logger = logger;
    }

    public bool IncludeUsers { get { return _includeUsers; } set { _includeUsers = value; } }

    public bool IncludeGroups { get { return _includeGroups; } set { _includeGroups = value; } }

    public string ParentGroup
    {
        get
        {
            var group_name = "";

            if (_parentGroup != null)
                group_name = _parentGroup.Title;

            return group_name;
        }

        set
        {
            // Cleared first, so a null or empty value removes the parent group.
            _parentGroup = null;

            if (!string.IsNullOrEmpty(value))
            {
                _parentGroup = _clientContext.Web.SiteGroups.GetByName(value);
                _clientContext.Load(_parentGroup);
                // Runs at once, so setting the property costs a server round trip and raises
                // lookup errors from the setter.
                _clientContext.ExecuteQuery();
            }
        }
    }

    private static T DeserializeJson<T>(string json)
    {
        // Encodes the string as UTF-16, which DataContractJsonSerializer detects when it reads the
        // stream.
        using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
        {
            var array_ser = new DataContractJsonSerializer(typeof(T));
            object objResponse = array_ser.ReadObject(ms);

            return (T)objResponse;
        }
    }

    public List<MemberInfo> Search(string query_string, int max_results)
    {
        try
        {
            var query_params = new ClientPeoplePickerQueryParameters();

            query_params.Web = _clientContext.Web;
            query_params.AllowEmailAddresses = false;
            query_params.AllowMultipleEntities = false;
            query_params.MaximumEntitySuggestions = max_results;
            query_params.QueryString = query_string;
            query_params.PrincipalSource = PrincipalSource.All;
            // Starts from None so the flags below decide the types; with neither flag set, the
            // query asks for no principal types.
            query_params.PrincipalType = PrincipalType.None;
            query_params.Required = true;

            if (IncludeUsers)
                query_params.PrincipalType |= PrincipalType.User;
            if (IncludeGroups)
                query_params.PrincipalType |= PrincipalType.SharePointGroup;

            _logger.LogInformation("Executing people search: Query='{0}'", query_string);

            // Only queues the call; result.Value is filled once ExecuteQuery runs.
            var result = ClientPeoplePickerWebServiceInterface.ClientPeoplePickerSearchUser(_clientContext, query_params);
            _clientContext.ExecuteQuery();

            var results = DeserializeJson<List<MemberInfo>>(result.Value);

            return results;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());

            // Null, not an empty list, signals failure to callers.
            return null;
        }
    }

    public MemberInfo EnsureUser(string login_name)
    {
        try
        {
            // EnsureUser adds the login to the site if it is absent; Load and ExecuteQuery then
            // fetch its LoginName and Title.
            var user = _clientContext.Web.EnsureUser(login_name);
            _clientContext.Load(user);
            _clientContext.ExecuteQuery();

            return new MemberInfo()
            {
                Description = user.LoginName,
                DisplayText = user.Title,
                Key = user.LoginName,
            };
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());

            return null;
        }
    }

    public string GetFieldValueForLoginName(string login_name)
    {
        // Builds a person field value with lookup id -1; for example, ann gives -1;#ann.
        return string.Format("-1;#{0}", login_name);
    }

    public void Dispose()
    {
        if (_clientContext != null)
            _clientContext.Dispose();
    }
}
