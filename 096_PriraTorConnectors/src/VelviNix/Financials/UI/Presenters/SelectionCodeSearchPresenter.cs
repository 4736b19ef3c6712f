using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using System.Reflection;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

/// <summary>
/// Selection code search. Unlike the purchase order search, it passes the configured filter
/// expression on to every search.
/// </summary>
public class SelectionCodeSearchPresenter : SearchPresenterBase<ISelectionCodeDetail>
{
    private readonly SelectionCodeSearchOptions _defaultSearchParams;
    private readonly SelectionCodeSearchMapper _selectionCodeSearchMapper = new SelectionCodeSearchMapper();

    private SearchFieldViewModel _descriptionField;
    private SearchFieldViewModel _selectionCodeField;
    private SearchFieldViewModel _selectionTypeField;
    private SearchFieldViewModel _shortDescriptionField;
    private SearchFieldViewModel _statusCodeField;

    public SelectionCodeSearchPresenter(ILogger logger,
                                        IFinancialsClient client,
                                        IEnumerable<string> display_fields,
                                        SelectionCodeSearchOptions default_search_params,
                                        IEnumerable<ISelectionCodeDetail> initial_search_results)
        : base(logger, client)
    {
        _defaultSearchParams = default_search_params;

        // The results are labelled as filtered only when a filter expression exists and the
        // configuration also asks for it in the window. A null options object gives no filter
        // here, but fails when the fields are added.
        bool has_filter = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression)
                           && _defaultSearchParams.UseFilterExpressionInSearchWindow;

        ConfigureViewModel(display_fields, initial_search_results, has_filter);
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        ViewModel.SearchFields.Add(_descriptionField = new SearchFieldViewModel
        {
            Name = "Description",
            Operator = "Equals",
            Value = _defaultSearchParams.Description,
        });

        ViewModel.SearchFields.Add(_selectionCodeField = new SearchFieldViewModel
        {
            Name = "Selection Code",
            Operator = "Equals",
            Value = _defaultSearchParams.SelectionCode,
        });

        ViewModel.SearchFields.Add(_selectionTypeField = new SearchFieldViewModel
        {
            Name = "Selection Type",
            Operator = "Equals",
            Value = _defaultSearchParams.SelectionType,
        });

        ViewModel.SearchFields.Add(_shortDescriptionField = new SearchFieldViewModel
        {
            Name = "Short Description",
            Operator = "Equals",
            Value = _defaultSearchParams.ShortDescription,
        });

        ViewModel.SearchFields.Add(_statusCodeField = new SearchFieldViewModel
        {
            Name = "Status Code",
            Operator = "Equals",
            Value = _defaultSearchParams.StatusCode,
        });
    }

    protected override IApiCollection<ISelectionCodeDetail> OnSearchAsync(int page_size)
    {
        // FilterExpression is always taken from the defaults, because the user cannot change it in
        // this window.
        SelectionCodeSearchOptions search_params = new SelectionCodeSearchOptions
        {
            FilterExpression = _defaultSearchParams.FilterExpression,
            Description = _descriptionField.Value,
            SelectionCode = _selectionCodeField.Value,
            SelectionType = _selectionTypeField.Value,
            ShortDescription = _shortDescriptionField.Value,
            StatusCode = _statusCodeField.Value,
        };

        ISearchElement<SelectionCodeSearchFields> search = _selectionCodeSearchMapper.Map(search_params, true);
        RequestOptions request_options = new RequestOptions(page_size);
        return Client.SearchSelectionCodesAsync(search, request_options);
    }

    /// <summary>
    /// This override adds the UserField properties to the simple typed ones, even when their type
    /// is not simple.
    /// </summary>
    protected override IReadOnlyList<string> GetAllDisplayFields()
    {
        return typeof(ISelectionCodeDetail)
               .GetProperties()
               .Where(property => IsPrimitiveObjectType(property.PropertyType)
                        //NOTE: This is a hack to make sure Prirator does not throw an exception
                        //because it is not aware of how to serialize objects. Since we are
                        //explicitly saying we don't want properties of type:
                        // string, decimal, DateTime, primitives, or
                        // nullable: int, long, decimal, double, DateTime
                        // we will ignore those types. However, on testing we found out that
                        // the UserField might have a type of XmlNode[]. To make sure the
                        // Prirator solution doesn't get broke, we will allow 'userField' properties
                        // to be returned in the column list but understanding the values may
                        // not be interpreted correctly.
                        || IsUserFieldProperty(property))
               .Select(property => property.Name)
               .ToArray();
    }

    private static bool IsUserFieldProperty(PropertyInfo property)
    {
        // Matches any property whose name starts with UserField, ignoring case, such as UserField1
        // or userfield10.
        return property.Name.StartsWith("UserField", StringComparison.CurrentCultureIgnoreCase);
    }
}
