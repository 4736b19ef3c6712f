/*
 * Resolves a configured lookup query against the DocuShare Flex client and turns the first
 * matching document, folder or user into one display string. SettingDefinitions registers a root
 * folder, a lookup query and a return format, and hooks OnBrowseSetting so the root folder can be
 * picked in a browse window. ShowBrowseDialogAsync loads those settings, parses the query into an
 * object type and filters, and maps each filter to a SearchParameter. It then runs a search capped
 * at one result and fills every {placeholder} in the return format from that object's properties.
 * Dotted placeholders follow owner and parent links with extra client calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;
using PriraTor.Integrations.UI;
using System.Text;
using PriraTor.Connectors.DocuShare.Flex.Library.Exceptions;

#nullable enable
namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions
{
    /// <summary>
    /// Lookup field action whose value is computed from a search, not chosen by the user; the only
    /// interactive browsing is for the root folder setting.
    /// </summary>
    internal class ObjectQueryLookup : IAsyncKfiBrowse
    {
        /// <summary>
        /// Setting ids are used both to register and to read the settings, and ROOT_FOLDER is also
        /// matched against the id of the setting being browsed in OnBrowseSetting.
        /// </summary>
        private const string ROOT_FOLDER = "RootFolder";
        private const string LOOKUP_QUERY = "LookupQuery";
        private const string RETURN_FORMAT = "ReturnFormat";

        /// <summary>
        /// Used to create a fresh IFlexClient on every dialog or browse request; no client is kept
        /// between calls.
        /// </summary>
        private readonly Connector _connector;

        public ObjectQueryLookup(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The handler is attached before the settings are added, so the browse button of
            // ROOT_FOLDER below is served by OnBrowseSetting.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;

            kfi_field_settings.AddBrowseSetting(
                ROOT_FOLDER,
                "Start at folder",
                "Select the folder to start at when browsing for a document or folder",
                default(ConnectorBrowseButtons));

            kfi_field_settings.AddTextSetting(
                LOOKUP_QUERY,
                "Lookup Query",
                "Specify the search query used to retrieve the desired metadata. Queries must be in the following format: ObjectType/SearchField/FilterOperator/SearchValue eg: Document/Name/Equals/1234 (Document Type must be one of Document, Folder, User, or Workspace)",
                ConnectorTextBoxValidations.None,
                "");

            kfi_field_settings.AddTextSetting(
                RETURN_FORMAT,
                "Return Format",
                "Specify the return text format, including placeholders to be used to retrieve the query lookup value. eg: {Description}",
                ConnectorTextBoxValidations.None,
                "");

            // The empty prefix must match the one passed to LoadBrowseWindowSettings in
            // LoadSettings, or the saved window settings would not be found.
            kfi_field_settings.AddBrowseWindowSettings("");

            return true;
        }

        private static ObjectQueryLookupSettings LoadSettings(ISettings action_settings)
        {
            // An empty stored root folder is turned into null, so the browse window and the
            // searches get null rather than an empty string.
            string? root_folder = action_settings[ROOT_FOLDER].Value;

            return new ObjectQueryLookupSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(""),
                RootFolder = string.IsNullOrEmpty(root_folder) ? null : root_folder,
                LookupQuery = action_settings[LOOKUP_QUERY].Value,
                ReturnFormat = action_settings[RETURN_FORMAT].Value,
            };
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Only display_values are ever written by this action; hidden_values is left
            // untouched.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Lookup;
            return ActionResult.Success;
        }

        public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            ObjectQueryLookupSettings settings = LoadSettings(kfi_field_settings);

            // Placeholders in the root folder are resolved against the current context before it
            // limits the document and folder searches.
            string root_folder = context.ReplacePlaceholders(settings.RootFolder);

            if (!_connector.CreateClient(context, connection_settings, out IFlexClient? client))
            {
                return ActionResult.FailedRetry;
            }

            // On failure the parser has already logged the reason for both the log and the user.
            if (!TryParseLookupQuery(context, settings.LookupQuery, out string? object_type, out List<ProfileSearchFilter>? profile_search_filters))
            {
                return ActionResult.FailedRetry;
            }

            // Each filter becomes a SearchParameter, or null when GetSearchParameter refuses it. A
            // successful parse always yields a list, so the empty-list fallback is not reached
            // after it.
            List<SearchParameter> search_parameters = profile_search_filters?.Select(x => GetSearchParameter(object_type, x)).ToList()
                ?? new List<SearchParameter>();

            // Any null parameter rejects the whole query. An unknown object type such as Workspace
            // maps every filter to null, so it stops here with this message rather than at the
            // default case below.
            if (search_parameters.Contains(null))
            {
                context.Logger.LogWarning($"Lookup query contains a filter that is not supported for object type '{object_type}'");
                context.LogUserErrorMessage($"Lookup query contains a filter that is not supported for object type '{object_type}'");
                return ActionResult.FailedRetry;
            }




            // Object types are matched case-insensitively, so "Document" and "document" behave
            // alike.
            switch (object_type.ToLowerInvariant())
            {
                case "document":
                    {

                        // Only the first match is asked for; a query that matches several
                        // documents still yields one value.
                        FlexClientResult<List<Document>> result = await client.SearchDocumentsAsync(search_parameters, containing_folder: root_folder, max_results: 1, cancellation_token: cancellation_token);

                        if (!result.Success)
                        {
                            context.Logger.LogWarning("Document search failed");
                            context.LogUserErrorMessage("Document search failed");
                            return ActionResult.FailedRetry;
                        }

                        // With no match the document is null, so every placeholder resolves to
                        // null and StringBuilder.Append adds nothing for it, leaving only the
                        // literal text of the format.
                        Document? document = result.Value.FirstOrDefault();

                        // The async replacer is needed because owner and parent placeholders fetch
                        // further objects. For "{name} in {parent}" a document titled A in folder
                        // B gives "A in B".
                        string return_value = await RegexReplaceAsync(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", async match =>
                        {
                            // An unsupported property name throws ArgumentException, which is not
                            // caught in this method.
                            IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
                            return await GetDocumentPropertyValue(context.Logger, client, document, property_selectors, cancellation_token);
                        });

                        // The list is cleared first so exactly one value, the formatted string, is
                        // returned.
                        display_values.Clear();
                        display_values.Add(return_value);
                        return ActionResult.Success;
                    }
                case "folder":
                    {

                        FlexClientResult<List<Folder>> result = await client.SearchFoldersAsync(search_parameters, containing_folder: root_folder, max_results: 1, cancellation_token: cancellation_token);

                        if (!result.Success)
                        {
                            context.Logger.LogWarning("Folder search failed");
                            context.LogUserErrorMessage("Folder search failed");
                            return ActionResult.FailedRetry;
                        }

                        Folder? folder = result.Value.FirstOrDefault();

                        string return_value = await RegexReplaceAsync(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", async match =>
                        {
                            IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
                            return await GetFolderPropertyValue(context.Logger, client, folder, property_selectors, cancellation_token);
                        });

                        display_values.Clear();
                        display_values.Add(return_value);
                        return ActionResult.Success;
                    }
                case "user":
                    {

                        // User searches take no containing folder, so the root folder setting has
                        // no effect on them.
                        FlexClientResult<List<User>> result = await client.SearchUsersAsync(search_parameters, max_results: 1, cancellation_token: cancellation_token);

                        if (!result.Success)
                        {
                            context.Logger.LogWarning("User search failed");
                            context.LogUserErrorMessage("User search failed");
                            return ActionResult.FailedRetry;
                        }

                        User? user = result.Value.FirstOrDefault();

                        // User properties need no further client calls, so the synchronous
                        // Regex.Replace is enough here.
                        string return_value = Regex.Replace(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match =>
                            {
                                IEnumerable<ObjectPropertySelector> property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
                                return GetUserPropertyValue(user, property_selectors);
                            });

                        display_values.Clear();
                        display_values.Add(return_value);
                        return ActionResult.Success;
                    }
                default:
                    context.Logger.LogWarning($"Object type '{object_type}' is not supported");
                    context.LogUserErrorMessage($"Object type '{object_type}' is not supported");
                    return ActionResult.FailedRetry;
            }


        }



        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // No values are produced outside the dialog path; the lists are left as they are.
            return Task.FromResult(default(ActionResult));
        }

        #region Event Handlers
        /// <summary>
        /// Serves the browse button of the root folder setting. A chosen folder's handle becomes
        /// the new value; in every other case the event is cancelled.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                ObjectQueryLookupSettings setting_values = LoadSettings(e.ActionSettings);
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out IFlexClient? client))
                {
                    // Without a client no browse window can be shown, so the setting keeps its old
                    // value.
                    e.Cancel = true;
                    return;
                }
                switch (e.CurrentSetting.Id)
                {
                    case ROOT_FOLDER:
                        FlexBrowseWindowMediator browse_mediator = new FlexBrowseWindowMediator(
                            e.Context,
                            client,
                            BrowseTypes.FOLDER);
                        // The window opens at the currently saved root folder, or with null when
                        // none is set.
                        Folder browse_result = DialogUtil.ShowBrowseWindow<Folder>(
                            e.Context,
                            browse_mediator,
                            setting_values.RootFolder,
                            setting_values.BrowseWindowSettings);

                        e.Context.Logger.LogInformation("Showing Browse Form");
                        if (browse_result != null)
                        {
                            // Returning here skips the cancel below, so the host accepts NewValue.
                            e.NewValue = browse_result.Handle;
                            e.Context.Logger.LogInformation($"Item returned = {browse_result.Handle}");
                            return;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            // Reached when the window returns nothing, the setting id is not ROOT_FOLDER, or an
            // exception was logged.
            e.Cancel = true;
        }
        #endregion

        #region Helper Functions


        /// <summary>
        /// Splits the query on '/' into the object type followed by groups of field, operator and
        /// value. Groups are separated by one extra part that is read and ignored. For
        /// "Document/Name/Contains/ab/And/Description/Equals/x" this gives type Document with
        /// filters Name "*ab*" and Description "x".
        /// </summary>
        private bool TryParseLookupQuery(IContext context, string lookup_query, out string object_type, out List<ProfileSearchFilter> profile_search_filters)
        {
            // Turns an operator into wildcard form: Contains "ab" gives "*ab*", StartsWith gives
            // "ab*", EndsWith gives "*ab", and Equals keeps "ab". Any other operator throws
            // LookupException, which the caller turns into a false result.
            string ApplyOperators(string filter_operator, string exp)
            {
                switch (filter_operator)
                {
                    case "contains":
                        return "*" + exp + "*";
                    case "startswith":
                        return exp + "*";
                    case "endswith":
                        return "*" + exp;
                    case "equals":
                        return exp;
                    default:
                        throw new LookupException(exp);
                }
            }

            // Field names are compared lowercased; an unknown name throws LookupException for the
            // caller to catch.
            ProfileSearchFields GetProfileField(string profile_field_name)
            {
                switch (profile_field_name)
                {
                    case "name":
                        return ProfileSearchFields.Name;
                    case "parent.name":
                        return ProfileSearchFields.ParentName;
                    case "description":
                        return ProfileSearchFields.Description;
                    case "custom":
                        return ProfileSearchFields.CustomProperty;
                    case "handle":
                        return ProfileSearchFields.ObjectHandle;
                    default:
                        throw new LookupException(profile_field_name);
                }
            }

            object_type = null;
            profile_search_filters = null;

            // Only a null query gives zero parts; an empty string splits into one empty part,
            // becomes the object type, and then fails the three-part check.
            Queue<string> parts = new Queue<string>(lookup_query?.Split('/') ?? Array.Empty<string>());

            if (parts.Count == 0)
            {
                context.Logger.LogWarning($"Lookup query cannot be blank");
                context.LogUserErrorMessage($"Lookup query cannot be blank");
                return false;
            }

            object_type = parts.Dequeue();

            profile_search_filters = new List<ProfileSearchFilter>();

            // A do-while makes at least one filter required. A query holding only the object type
            // fails the three-part check with 0 parts found.
            do
            {
                if (profile_search_filters.Count > 0)
                {
                    // The separator is consumed without being validated, so any text there is
                    // accepted.
                    parts.Dequeue(); // Dequeue and discard the operator between filters
                }

                // Example: "Document/Name/Equals" leaves 2 parts after the type and is rejected as
                // filter 1.
                if (parts.Count() < 3)
                {
                    context.Logger.LogWarning($"Profile search filter {profile_search_filters.Count + 1} is not valid, expecting 3 parts but found {parts.Count()}");
                    context.LogUserErrorMessage($"Profile search filter {profile_search_filters.Count + 1} is not valid, expecting 3 parts but found {parts.Count()}");
                    return false;
                }

                string property_name = null;

                string profile_field_name = parts.Dequeue();
                string profile_operator = parts.Dequeue();
                // Placeholders in the value are resolved before the operator's wildcards are
                // added, so resolved text is wrapped as well.
                string profile_filter_exp = context.ReplacePlaceholders(parts.Dequeue());

                // A bracket names a property of the field: "Custom[Color]" splits into "Custom",
                // "Color" and a trailing empty string, giving field Custom and property Color.
                if (profile_field_name.Contains('[') && profile_field_name.Contains(']'))
                {
                    var split = profile_field_name.Split('[', ']');
                    profile_field_name = split.ElementAt(0);
                    property_name = split.ElementAt(1);
                }

                ProfileSearchFields profile_field;

                try
                {
                    profile_field = GetProfileField(profile_field_name.ToLowerInvariant());
                }
                catch (LookupException)
                {
                    context.Logger.LogWarning($"Profile field '{profile_field_name}' is not supported");
                    context.LogUserErrorMessage($"Profile field '{profile_field_name}' is not supported");
                    return false;
                }

                try
                {
                    profile_filter_exp = ApplyOperators(profile_operator.ToLowerInvariant(), profile_filter_exp);
                }
                catch (LookupException)
                {
                    context.Logger.LogWarning($"Profile filter operator '{profile_operator}' is not supported");
                    context.LogUserErrorMessage($"Profile filter operator '{profile_operator}' is not supported");
                    return false;
                }

                // The filter keeps the field, the wildcard-applied value and the bracketed
                // property, which is null when there was no bracket.
                ProfileSearchFilter filter = new ProfileSearchFilter()
                {
                    Field = profile_field,
                    Value = profile_filter_exp,
                    Property = property_name
                };

                profile_search_filters.Add(filter);

            } while (parts.Count() > 0);

            return true;
        }

        /// <summary>
        /// Like Regex.Replace, but awaits each replacement in order. Text between matches is copied
        /// unchanged, so "x{a}y" with a resolved to "1" gives "x1y".
        /// </summary>
        private static async Task<string> RegexReplaceAsync(string input, string pattern, Func<Match, Task<string>> replacement_func)
        {
            StringBuilder builder = new StringBuilder();
            Regex regex = new Regex(pattern);
            int last_end = 0;
            foreach (Match match in regex.Matches(input))
            {
                // last_end marks where the previous match ended, so this copies only the literal
                // text before the current match.
                builder.Append(input, last_end, match.Index - last_end);

                string replacement = await replacement_func(match).ConfigureAwait(false);
                builder.Append(replacement);

                last_end = match.Index + match.Length;
            }
            // Copies any text after the last match, or the whole input when nothing matched.
            builder.Append(input, last_end, input.Length - last_end);
            return builder.ToString();
        }

        /// <summary>
        /// Turns "parent.parent.name" into three selectors in order, and "parent[x]" into a
        /// selector with name "parent" and argument "x". The result is a lazy query, so it is
        /// re-evaluated each time it is enumerated.
        /// </summary>
        private static IEnumerable<ObjectPropertySelector> ParseNestedObjectPropertySelector(string input_value)
        {
            return input_value
                .Split('.')
                .Select(part =>
                {
                    if (part.Contains('[') && part.Contains(']'))
                    {
                        var split = part.Split('[', ']');
                        return new ObjectPropertySelector(split.ElementAt(0), split.ElementAt(1));
                    }
                    else
                    {
                        return new ObjectPropertySelector(part);
                    }
                });
        }

        /// <summary>
        /// Drops the selector already handled. When nothing is left it defaults to "name", so
        /// "{owner}" yields the owner's full name and "{parent}" the parent folder's title.
        /// </summary>
        private static IEnumerable<ObjectPropertySelector> GetSubPropertySelectorsOrDefault(IEnumerable<ObjectPropertySelector> property_selectors)
        {
            property_selectors = property_selectors.Skip(1);

            if (property_selectors.Any())
            {
                return property_selectors;
            }
            else
            {
                return new ObjectPropertySelector[] { new ObjectPropertySelector("name") };
            }
        }

        /// <summary>
        /// Resolves the first selector on the document. Owner and parent fetch the linked object
        /// and pass the remaining selectors on; a failed fetch gives null, which adds nothing to
        /// the output.
        /// </summary>
        private async Task<string> GetDocumentPropertyValue(ILogger context, IFlexClient client, Document document, IEnumerable<ObjectPropertySelector> property_selectors, CancellationToken cancellation_token)
        {
            // A null document happens when the search found nothing.
            if (document == null) return null;

            ObjectPropertySelector current_property_selector = property_selectors.First();

            switch (current_property_selector.Name.ToLowerInvariant())
            {
                case "name":
                    return document.Displayable.Title;
                case "description":
                    return document.Displayable.Description;
                case "summary":
                    return document.Displayable.Summary;
                case "handle":
                    return document.Handle;
                case "author":
                    return document.Author;
                case "owner":

                    // The owner handle is read null-conditionally before it is fetched.
                    FlexClientResult<User> user_result = await client.GetObjectInfoAsync<User>(document.Owned?.Owner, cancellation_token: cancellation_token);

                    if (!user_result.Success) return null;

                    return GetUserPropertyValue(user_result.Value, GetSubPropertySelectorsOrDefault(property_selectors));
                case "parent":

                    FlexClientResult<Folder> folder_result = await client.GetObjectInfoAsync<Folder>(document.Containable.Parent, cancellation_token: cancellation_token);

                    if (!folder_result.Success) return null;

                    return await GetFolderPropertyValue(context, client, folder_result.Value, GetSubPropertySelectorsOrDefault(property_selectors), cancellation_token);
                default:
                    // Unknown names are not caught in this class and end the dialog action with
                    // this exception.
                    throw new ArgumentException($"Document property '{current_property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Same scheme as for documents but without owner and author; "parent" recurses, so
        /// "parent.parent.name" climbs two folders.
        /// </summary>
        private async Task<string> GetFolderPropertyValue(ILogger context, IFlexClient client, Folder folder, IEnumerable<ObjectPropertySelector> property_selectors, CancellationToken cancellation_token)
        {
            if (folder == null) return null;

            ObjectPropertySelector current_property_selector = property_selectors.First();

            switch (current_property_selector.Name.ToLowerInvariant())
            {
                case "name":
                    return folder.Displayable.Title;
                case "description":
                    return folder.Displayable.Description;
                case "summary":
                    return folder.Displayable.Summary;
                case "handle":
                    return folder.Handle;
                case "parent":

                    FlexClientResult<Folder> folder_result = await client.GetObjectInfoAsync<Folder>(folder.Containable.Parent, cancellation_token: cancellation_token);

                    if (!folder_result.Success) return null;

                    return await GetFolderPropertyValue(context, client, folder_result.Value, GetSubPropertySelectorsOrDefault(property_selectors), cancellation_token);
                default:
                    throw new ArgumentException($"Folder property '{current_property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Synchronous because every supported user property is read from the User object already
        /// fetched.
        /// </summary>
        private string GetUserPropertyValue(User user, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            if (user == null) return null;

            ObjectPropertySelector current_property_selector = property_selectors.First();

            switch (current_property_selector.Name.ToLowerInvariant())
            {
                case "userid":
                case "handle":
                    return user.Handle;
                case "firstname":
                    return user.GivenName;
                case "name":
                case "fullname":
                    // Name and fullname join given and family names with one space, so a missing
                    // part leaves a leading or trailing space.
                    return $"{user.GivenName} {user.FamilyName}";
                case "lastname":
                    return user.FamilyName;
                case "email":
                    return user.EmailAddress;
                default:
                    throw new ArgumentException($"User property '{current_property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Maps one parsed filter to a client search parameter, or to null when the object type
        /// cannot search on that field. Name searches by title and Description by summary.
        /// </summary>
        internal static SearchParameter GetSearchParameter(string filter_type, ProfileSearchFilter filter)
        {
            string search_term = null;

            switch (filter_type.ToLowerInvariant())
            {
                case "folder":
                case "document":
                    // Relies on the declared order of ProfileSearchFields: fields declared after
                    // CustomProperty are refused for folders and documents.
                    if (filter.Field <= ProfileSearchFields.CustomProperty)
                    {
                        search_term = filter.Value;
                    }
                    break;
                case "user":
                    // Users can only be searched by name or handle; other fields give null.
                    if (filter.Field == ProfileSearchFields.Name || filter.Field == ProfileSearchFields.ObjectHandle)
                    {
                        search_term = filter.Value;
                    }
                    break;
            }

            // Returns null for an empty term, for a field the object type does not allow, and for
            // a field with no case below, such as ParentName. The caller refuses a lookup query
            // with such a filter.
            if (!string.IsNullOrEmpty(search_term))
            {
                switch (filter.Field)
                {
                    case ProfileSearchFields.Name:
                        return new SearchParameter() { SearchType = SearchTypes.Title, Term = search_term };
                    case ProfileSearchFields.CustomProperty:
                        return new SearchParameter() { SearchType = SearchTypes.Custom, Term = search_term, Property = filter.Property };
                    case ProfileSearchFields.ObjectHandle:
                        return new SearchParameter() { SearchType = SearchTypes.Handle, Term = search_term };
                    case ProfileSearchFields.Description:
                        return new SearchParameter() { SearchType = SearchTypes.Summary, Term = search_term };
                }
            }

            return null;
        }
        #endregion
    }
}
