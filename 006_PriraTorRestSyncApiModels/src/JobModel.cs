/*
 * Configures one sync job within a project. It records the item source (an API path, or a file
 * with a CSV delimiter), how pages are requested and read from responses, the refresh settings,
 * and the target table and column mappings. Value-type setters use SetValueProperty, the nullable
 * Guid uses SetNullableProperty, and strings, lists and RefreshOptions use SetProperty. Which
 * fields apply depends on SourceType and PagingStrategy, but the model itself enforces no
 * combination of them.
 */
namespace PriraTor.RestSync.Api.Models;

public class JobModel : ModelBase
{
    private Guid _id;
    private string? _name;
    private bool _enabled;
    private JobSourceTypes _sourceType;
    private string? _apiPath;
    private Guid? _fileDataSourceId;
    private string? _filePath;
    private string? _csvColumnDelimiter;
    private List<RequestHeaderModel>? _requestHeaders;
    private List<QueryParameterModel>? _queryParameters;
    private PagingStrategies _pagingStrategy;
    private string? _requestPageQueryParameter;
    private string? _requestOffsetQueryParameter;
    private string? _responseOffsetTokenProperty;
    private string? _responseValuesProperty;
    private string? _responseNextPageLinkProperty;
    private string? _responseItemIdProperty;
    private RefreshOptions? _refreshOptions;
    private int _sqlBulkCopyLimit;
    private string? _tableName;
    private List<ItemPropertyColumnMappingModel>? _itemPropertyColumnMappings;
    

    public Guid Id
    {
        get => _id;
        set => SetValueProperty(ref _id, value);
    }

    public string? Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    /// <summary>
    /// Chooses among RestApi, LocalFile and RemoteFile. Changing it does not clear the fields that
    /// belong to the other sources.
    /// </summary>
    public JobSourceTypes SourceType
    {
        get => _sourceType;
        set => SetValueProperty(ref _sourceType, value);
    }

    public string? ApiPath
    {
        get => _apiPath;
        set => SetProperty(ref _apiPath, value);
    }

    /// <summary>
    /// Nullable, so a job without a file data source stores null rather than Guid.Empty.
    /// </summary>
    public Guid? FileDataSourceId
    {
        get => _fileDataSourceId;
        set => SetNullableProperty(ref _fileDataSourceId, value);
    }

    public string? FilePath
    {
        get => _filePath;
        set => SetProperty(ref _filePath, value);
    }

    /// <summary>
    /// Kept as a string rather than a char, so a delimiter longer than one character can be stored.
    /// </summary>
    public string? CsvColumnDelimiter
    {
        get => _csvColumnDelimiter;
        set => SetProperty(ref _csvColumnDelimiter, value);
    }

    /// <summary>
    /// Job-level headers, separate from the project's RequestHeaders list. Each entry carries its
    /// own Enabled flag.
    /// </summary>
    public List<RequestHeaderModel>? RequestHeaders
    {
        get => _requestHeaders;
        set => SetProperty(ref _requestHeaders, value);
    }

    public List<QueryParameterModel>? QueryParameters
    {
        get => _queryParameters;
        set => SetProperty(ref _queryParameters, value);
    }

    /// <summary>
    /// Starts at None (0) on a new instance, because the field is never initialized.
    /// </summary>
    public PagingStrategies PagingStrategy
    {
        get => _pagingStrategy;
        set => SetValueProperty(ref _pagingStrategy, value);
    }

    /// <summary>
    /// These query parameter and response property names are stored as plain text. None is checked
    /// here against PagingStrategy.
    /// </summary>
    public string? RequestPageQueryParameter
    {
        get => _requestPageQueryParameter;
        set => SetProperty(ref _requestPageQueryParameter, value);
    }

    public string? RequestOffsetQueryParameter
    {
        get => _requestOffsetQueryParameter;
        set => SetProperty(ref _requestOffsetQueryParameter, value);
    }

    public string? ResponseOffsetTokenProperty
    {
        get => _responseOffsetTokenProperty;
        set => SetProperty(ref _responseOffsetTokenProperty, value);
    }

    public string? ResponseValuesProperty
    {
        get => _responseValuesProperty;
        set => SetProperty(ref _responseValuesProperty, value);
    }

    public string? ResponseNextPageLinkProperty
    {
        get => _responseNextPageLinkProperty;
        set => SetProperty(ref _responseNextPageLinkProperty, value);
    }
    
    public string? ResponseItemIdProperty
    {
        get => _responseItemIdProperty;
        set => SetProperty(ref _responseItemIdProperty, value);
    }

    /// <summary>
    /// Null leaves the job without refresh settings. Assigning a new value swaps the whole
    /// RefreshOptions object through SetProperty.
    /// </summary>
    public RefreshOptions? RefreshOptions
    {
        get => _refreshOptions;
        set => SetProperty(ref _refreshOptions, value);
    }

    /// <summary>
    /// A plain int with no range check; it is 0 on a new instance.
    /// </summary>
    public int SqlBulkCopyLimit
    {
        get => _sqlBulkCopyLimit;
        set => SetValueProperty(ref _sqlBulkCopyLimit, value);
    }

    public string? TableName
    {
        get => _tableName;
        set => SetProperty(ref _tableName, value);
    }

    /// <summary>
    /// Replacing the whole list goes through SetProperty. Adding items to or removing them from the
    /// existing list calls no setter.
    /// </summary>
    public List<ItemPropertyColumnMappingModel>? ItemPropertyColumnMappings
    {
        get => _itemPropertyColumnMappings;
        set => SetProperty(ref _itemPropertyColumnMappings, value);
    }
}
