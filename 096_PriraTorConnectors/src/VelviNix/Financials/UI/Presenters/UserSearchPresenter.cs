/*
 * Drives a user search window. The constructor configures the base view model with no filter
 * expression, then adds six fields pre-filled from the default UserSearchOptions and keeps a
 * reference to each. OnSearchAsync reads the fields back, converts the Account Disabled text into
 * a nullable flag, builds a fresh UserSearchOptions, maps it with UserSearchMapper and passes the
 * filter to the client's user list search.
 */
using System.Collections.Generic;
using VelviNix.FinancialsApis;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using System.Threading;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters
{
    public class UserSearchPresenter : SearchPresenterBase<IUserDetails>
    {
        /// <summary>
        /// Must be non-null, since AddSearchFields reads its properties directly.
        /// </summary>
        private readonly UserSearchOptions _defaultSearchParams;
        private SearchFieldViewModel _portalField;
        private SearchFieldViewModel _userIdField;
        private SearchFieldViewModel _givenNameField;
        private SearchFieldViewModel _familyNameField;
        private SearchFieldViewModel _emailField;
        private SearchFieldViewModel _accountDisabledField;

        private readonly UserSearchMapper _userSearchMapper = new UserSearchMapper();

        public UserSearchPresenter(ILogger logger,
            IFinancialsClient client,
            IEnumerable<string> display_fields,
            UserSearchOptions default_search_params,
            IEnumerable<IUserDetails> initial_search_results) : base(logger, client)
        {
            _defaultSearchParams = default_search_params;

            // Passes false, so this window never uses a filter expression, unlike the supplier and
            // task presenters.
            ConfigureViewModel(display_fields, initial_search_results, false);

            AddSearchFields();
        }

        protected override void AddSearchFields()
        {
            ViewModel.SearchFields.Add(_portalField = new SearchFieldViewModel
            {
                Name = "Portal",
                Operator = "Equals",
                Value = _defaultSearchParams.Portal
            });

            // Portal and Account Disabled are matched with Equals; user id, both names and email
            // use Contains.
            ViewModel.SearchFields.Add(_userIdField = new SearchFieldViewModel
            {
                Name = "User Id",
                Operator = "Contains",
                Value = _defaultSearchParams.UserId
            });

            ViewModel.SearchFields.Add(_givenNameField = new SearchFieldViewModel
            {
                Name = "Given Name",
                Operator = "Contains",
                Value = _defaultSearchParams.GivenName
            });

            ViewModel.SearchFields.Add(_familyNameField = new SearchFieldViewModel
            {
                Name = "Family Name",
                Operator = "Contains",
                Value = _defaultSearchParams.FamilyName
            });

            ViewModel.SearchFields.Add(_emailField = new SearchFieldViewModel
            {
                Name = "Email",
                Operator = "Contains",
                Value = _defaultSearchParams.Email
            });

            // AccountDisabled is a nullable flag, and its ToString gives "True", "False", or an
            // empty string for null. These match the three list items, so the combo box starts on
            // the saved value.
            ViewModel.SearchFields.Add(_accountDisabledField = new SearchFieldViewModel
            {
                Name = "Account Disabled",
                Operator = "Equals",
                Value = _defaultSearchParams.AccountDisabled.ToString(),
                InputType = SearchFieldInputTypes.ComboBox,
                ListItems = ["", "True", "False"]
            });
        }

        protected override IApiCollection<IUserDetails> OnSearchAsync(int page_size)
        {
            // Turns the combo text back into the flag: "True" gives true and "False" gives false.
            // Anything else, including the blank item or a differently cased "true", gives null.
            bool? account_disabled_value = _accountDisabledField.Value switch
            {
                "True" => true,
                "False" => false,
                _ => null
            };

            // Only these six values are set, so the new options hold nothing else from the
            // defaults.
            var search_params = new UserSearchOptions
            {
                Portal = _portalField.Value,
                UserId = _userIdField.Value,
                GivenName = _givenNameField.Value,
                FamilyName = _familyNameField.Value,
                Email = _emailField.Value,
                AccountDisabled = account_disabled_value
            };

            // Null is passed where the supplier and task presenters pass their filter-expression
            // setting.
            var filter = _userSearchMapper.Map(search_params, null);
            
            RequestOptions request_options = new RequestOptions(page_size);

            // Returned directly, with default(CancellationToken), so the request is never
            // cancelled from here.
            return Client.SearchUserListAsync(filter, request_options, default(CancellationToken));
        }
    }
}
