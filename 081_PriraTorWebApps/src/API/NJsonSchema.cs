namespace PriraTor.WebApps.API
{
	using System = global::System;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class IndexingReportConfigurationModel : ReportConfigurationModel
	{
	    private bool _enqueuedItems;
	    private bool _indexedItems;
	    private bool _dequeuedItems;
	    private System.Collections.ObjectModel.ObservableCollection<string> _pageIds;
	    private System.Collections.ObjectModel.ObservableCollection<string> _metadataIds;
	    private bool _includeMetada;
	    private bool _restrictFieldMetadataIds;
	    private System.Collections.ObjectModel.ObservableCollection<ItemConstraintModel> _itemConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<ItemDateConstraintModel> _itemDateConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<ActionConstraintModel> _actionConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<MetadataConstraintModel> _metadataConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<LastActionUserConstraintModel> _lastActionUserConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<LastModifiedConstraintModel> _lastModifiedConstraints;
	    private System.Collections.ObjectModel.ObservableCollection<InQueueSinceConstraintModel> _inQueueSinceConstraints;

	    [Newtonsoft.Json.JsonPropertyAttribute("enqueuedItems", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool EnqueuedItems
	    {
	        get
	        {
	            return _enqueuedItems;
	        }
	        set
	        {
	            if (_enqueuedItems != value)
	            {
	                _enqueuedItems = value;
	                RaisePropertyChanged("EnqueuedItems");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("indexedItems", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool IndexedItems
	    {
	        get
	        {
	            return _indexedItems;
	        }
	        set
	        {
	            if (_indexedItems != value)
	            {
	                _indexedItems = value;
	                RaisePropertyChanged("IndexedItems");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("dequeuedItems", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool DequeuedItems
	    {
	        get
	        {
	            return _dequeuedItems;
	        }
	        set
	        {
	            if (_dequeuedItems != value)
	            {
	                _dequeuedItems = value;
	                RaisePropertyChanged("DequeuedItems");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("pageIds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<string> PageIds
	    {
	        get
	        {
	            return _pageIds;
	        }
	        set
	        {
	            if (_pageIds != (object)value)
	            {
	                _pageIds = value;
	                RaisePropertyChanged("PageIds");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("metadataIds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<string> MetadataIds
	    {
	        get
	        {
	            return _metadataIds;
	        }
	        set
	        {
	            if (_metadataIds != (object)value)
	            {
	                _metadataIds = value;
	                RaisePropertyChanged("MetadataIds");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("includeMetada", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool IncludeMetada
	    {
	        get
	        {
	            return _includeMetada;
	        }
	        set
	        {
	            if (_includeMetada != value)
	            {
	                _includeMetada = value;
	                RaisePropertyChanged("IncludeMetada");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("restrictFieldMetadataIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool RestrictFieldMetadataIds
	    {
	        get
	        {
	            return _restrictFieldMetadataIds;
	        }
	        set
	        {
	            if (_restrictFieldMetadataIds != value)
	            {
	                _restrictFieldMetadataIds = value;
	                RaisePropertyChanged("RestrictFieldMetadataIds");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("itemConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<ItemConstraintModel> ItemConstraints
	    {
	        get
	        {
	            return _itemConstraints;
	        }
	        set
	        {
	            if (_itemConstraints != (object)value)
	            {
	                _itemConstraints = value;
	                RaisePropertyChanged("ItemConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("itemDateConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<ItemDateConstraintModel> ItemDateConstraints
	    {
	        get
	        {
	            return _itemDateConstraints;
	        }
	        set
	        {
	            if (_itemDateConstraints != (object)value)
	            {
	                _itemDateConstraints = value;
	                RaisePropertyChanged("ItemDateConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("actionConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<ActionConstraintModel> ActionConstraints
	    {
	        get
	        {
	            return _actionConstraints;
	        }
	        set
	        {
	            if (_actionConstraints != (object)value)
	            {
	                _actionConstraints = value;
	                RaisePropertyChanged("ActionConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("metadataConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<MetadataConstraintModel> MetadataConstraints
	    {
	        get
	        {
	            return _metadataConstraints;
	        }
	        set
	        {
	            if (_metadataConstraints != (object)value)
	            {
	                _metadataConstraints = value;
	                RaisePropertyChanged("MetadataConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("lastActionUserConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<LastActionUserConstraintModel> LastActionUserConstraints
	    {
	        get
	        {
	            return _lastActionUserConstraints;
	        }
	        set
	        {
	            if (_lastActionUserConstraints != (object)value)
	            {
	                _lastActionUserConstraints = value;
	                RaisePropertyChanged("LastActionUserConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("lastModifiedConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<LastModifiedConstraintModel> LastModifiedConstraints
	    {
	        get
	        {
	            return _lastModifiedConstraints;
	        }
	        set
	        {
	            if (_lastModifiedConstraints != (object)value)
	            {
	                _lastModifiedConstraints = value;
	                RaisePropertyChanged("LastModifiedConstraints");
	            }
	        }
	    }

	    [Newtonsoft.Json.JsonPropertyAttribute("inQueueSinceConstraints", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.ObjectModel.ObservableCollection<InQueueSinceConstraintModel> InQueueSinceConstraints
	    {
	        get
	        {
	            return _inQueueSinceConstraints;
	        }
	        set
	        {
	            if (_inQueueSinceConstraints != (object)value)
	            {
	                _inQueueSinceConstraints = value;
	                RaisePropertyChanged("InQueueSinceConstraints");
	            }
	        }
	    }

	    public string ToJson()
	    {
	        return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
	    }

	    public static IndexingReportConfigurationModel FromJson(string data)
	    {
	        return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingReportConfigurationModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
	    }
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class ItemConstraintModel : ReportDefaultConstraintModel
	{
	    public string ToJson()
	    {
	        return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
	    }

	    public static ItemConstraintModel FromJson(string data)
	    {
	        return Newtonsoft.Json.JsonConvert.DeserializeObject<ItemConstraintModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
	    }
	}
}
