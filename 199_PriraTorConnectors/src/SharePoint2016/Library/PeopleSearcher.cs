/*
 * Finds and resolves SharePoint users and groups through one client context, which the searcher
 * owns and disposes. IncludeUsers and IncludeGroups decide which principal kinds Search asks for.
 * Setting ParentGroup loads that group at once, with its own server round trip. Search and
 * EnsureUser each queue a request, run ExecuteQuery and turn the result into MemberInfo; on any
 * failure both log the error and return null.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;
using Microsoft.SharePoint.ApplicationPages.ClientPickerQuery;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	public class PeopleSearcher: IDisposable
	{
		private readonly ClientContext _clientContext;
		private readonly ILogger _logger;
		private bool _includeUsers;
		private bool _includeGroups;
		private Group _parentGroup;

		internal PeopleSearcher(ClientContext client_context, ILogger logger)
		{
			_clientContext = client_context;
			_logger = logger;
		}

		public bool IncludeUsers
		{
			get { return _includeUsers; }
			set { _includeUsers = value; }
		}

		public bool IncludeGroups
		{
			get { return _includeGroups; }
			set { _includeGroups = value; }
		}

		public string ParentGroup
		{
			get {
				string title = "";
				if (_parentGroup != null)
				{
					title = _parentGroup.Title;
				}
				return title;
			}
			set {
				// Cleared first so a null or empty value removes any group chosen earlier.
				_parentGroup = null;
				if (!string.IsNullOrEmpty(value))
				{
					_parentGroup = _clientContext.Web.SiteGroups.GetByName(value);
					_clientContext.Load<Group>(_parentGroup);
					// Runs immediately so the group's Title is loaded before the getter reads it.
					_clientContext.ExecuteQuery();
				}
			}
		}

		private static T? DeserializeJson<T>(string json)
		{
			// Encoded as UTF-16, which the JSON serializer recognises alongside UTF-8 when
			// reading.
			using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
				T? obj = (T?)serializer.ReadObject(stream);
				return obj;
			}
		}

		public List<MemberInfo>? Search(string query_string, int max_results)
		{
			try
			{
				ClientPeoplePickerQueryParameters query_parameters = new ClientPeoplePickerQueryParameters();
				query_parameters.Web = _clientContext.Web;
				query_parameters.AllowEmailAddresses = false;
				query_parameters.AllowMultipleEntities = false;
				query_parameters.MaximumEntitySuggestions = max_results;
				query_parameters.QueryString = query_string;
				query_parameters.PrincipalSource = PrincipalSource.All;
				// Starts from None; the two flags below OR in users and SharePoint groups, and
				// with neither set None is sent as is.
				query_parameters.PrincipalType = PrincipalType.None;
				query_parameters.Required = true;

				if (_includeUsers)
				{
					query_parameters.PrincipalType |= PrincipalType.User;
				}

				if (_includeGroups)
				{
					query_parameters.PrincipalType |= PrincipalType.SharePointGroup;
				}

				_logger.LogInformation("Executing people search: Query='{0}'", query_string);
				var results = ClientPeoplePickerWebServiceInterface.ClientPeoplePickerSearchUser(_clientContext, query_parameters);
				// The call above only queues the search; ExecuteQuery sends it, and results.Value
				// can be read only after that.
				_clientContext.ExecuteQuery();
				return DeserializeJson<List<MemberInfo>>(results.Value);
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return null;
			}
		}

		public MemberInfo? EnsureUser(string login_name)
		{
			try
			{
				// Check to see if we've got the user in our list
				var user = _clientContext.Web.EnsureUser(login_name);
				// EnsureUser adds the login to the site if it is missing; loading it fills
				// LoginName and Title once ExecuteQuery runs.
				_clientContext.Load(user);
				_clientContext.ExecuteQuery();
				return new MemberInfo()
				{
					Description = user.LoginName,
					DisplayText = user.Title,
					Key = user.LoginName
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
			// For "abc" this gives "-1;#abc", a lookup-style value with id -1 and the login as its
			// text.
			return string.Format("-1;#{0}", login_name);
		}
	
		public void Dispose()
		{
			if (_clientContext != null)
			{
				_clientContext.Dispose();
			}
		}
	}
}
