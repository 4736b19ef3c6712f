#pragma warning disable // Disable all warnings

namespace PriraTor.WebApps.API
{
	using System = global::System;

	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionAppFormsStage : IndexingCustomActionStage
    {
        private PageTargetModel _page;
        private string _formIdPlaceholder;
        private string _formAction;
        private string _formActionComment;
        private bool _mapMetadata;
	
        [Newtonsoft.Json.JsonPropertyAttribute("page", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public PageTargetModel Page 
        {
            get 
            {
                return _page; 
            } 
            set 
            {
                if ((_page != value))
                {
                    _page = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("formIdPlaceholder", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormIdPlaceholder 
        {
            get 
            {
                return _formIdPlaceholder; 
            } 
            set 
            {
                if ((_formIdPlaceholder != value))
                {
                    _formIdPlaceholder = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("formAction", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormAction 
        {
            get 
            {
                return _formAction; 
            } 
            set 
            {
                if ((_formAction != value))
                {
                    _formAction = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("formActionComment", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormActionComment 
        {
            get 
            {
                return _formActionComment; 
            } 
            set 
            {
                if ((_formActionComment != value))
                {
                    _formActionComment = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("mapMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool MapMetadata 
        {
            get 
            {
                return _mapMetadata; 
            } 
            set 
            {
                if ((_mapMetadata != value))
                {
                    _mapMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionAppFormsStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionAppFormsStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionConditionStage : IndexingCustomActionStage
    {
        private System.Collections.ObjectModel.ObservableCollection<ConditionStageCheckModel> _conditions;
        private string _conditionOperator;
        private bool _failIfConditionImpossible;
	
        [Newtonsoft.Json.JsonPropertyAttribute("conditions", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<ConditionStageCheckModel> Conditions 
        {
            get 
            {
                return _conditions; 
            } 
            set 
            {
                if ((_conditions != value))
                {
                    _conditions = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("conditionOperator", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConditionOperator 
        {
            get 
            {
                return _conditionOperator; 
            } 
            set 
            {
                if ((_conditionOperator != value))
                {
                    _conditionOperator = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("failIfConditionImpossible", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool FailIfConditionImpossible 
        {
            get 
            {
                return _failIfConditionImpossible; 
            } 
            set 
            {
                if ((_failIfConditionImpossible != value))
                {
                    _failIfConditionImpossible = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionConditionStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionConditionStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionConditionEndStage : IndexingCustomActionStage
    {
        private System.Guid _conditionStageId;
	
        [Newtonsoft.Json.JsonPropertyAttribute("conditionStageId", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid ConditionStageId 
        {
            get 
            {
                return _conditionStageId; 
            } 
            set 
            {
                if ((_conditionStageId != value))
                {
                    _conditionStageId = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionConditionEndStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionConditionEndStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionQueryStage : IndexingCustomActionStage
    {
        private string _provider;
        private System.Nullable<System.Guid> _dataSourceId;
        private System.Nullable<System.Guid> _dataQueryId;
	
        [Newtonsoft.Json.JsonPropertyAttribute("provider", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Provider 
        {
            get 
            {
                return _provider; 
            } 
            set 
            {
                if ((_provider != value))
                {
                    _provider = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("dataSourceId", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> DataSourceId 
        {
            get 
            {
                return _dataSourceId; 
            } 
            set 
            {
                if ((_dataSourceId != value))
                {
                    _dataSourceId = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("dataQueryId", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> DataQueryId 
        {
            get 
            {
                return _dataQueryId; 
            } 
            set 
            {
                if ((_dataQueryId != value))
                {
                    _dataQueryId = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionQueryStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionQueryStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionUpdateMetadataStage : IndexingCustomActionStage
    {
        private bool _updateMetadata;
        private bool _clearExistingMetadata;
        private bool _copyAttributes;
        private System.Collections.ObjectModel.ObservableCollection<MappingValueModel> _mappingValues;
	
        [Newtonsoft.Json.JsonPropertyAttribute("updateMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool UpdateMetadata 
        {
            get 
            {
                return _updateMetadata; 
            } 
            set 
            {
                if ((_updateMetadata != value))
                {
                    _updateMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("clearExistingMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ClearExistingMetadata 
        {
            get 
            {
                return _clearExistingMetadata; 
            } 
            set 
            {
                if ((_clearExistingMetadata != value))
                {
                    _clearExistingMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("copyAttributes", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool CopyAttributes 
        {
            get 
            {
                return _copyAttributes; 
            } 
            set 
            {
                if ((_copyAttributes != value))
                {
                    _copyAttributes = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("mappingValues", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<MappingValueModel> MappingValues 
        {
            get 
            {
                return _mappingValues; 
            } 
            set 
            {
                if ((_mappingValues != value))
                {
                    _mappingValues = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionUpdateMetadataStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionUpdateMetadataStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionFilesystemStage : IndexingCustomActionStage
    {
        private string _directory;
        private bool _includeMetadata;
        private bool _uniqueFilename;
        private NamingSettingsModel _naming;
        private OutputSelection _outputs;
        private MetadataExportConfig _metadataExportConfig;
	
        [Newtonsoft.Json.JsonPropertyAttribute("directory", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Directory 
        {
            get 
            {
                return _directory; 
            } 
            set 
            {
                if ((_directory != value))
                {
                    _directory = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("includeMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeMetadata 
        {
            get 
            {
                return _includeMetadata; 
            } 
            set 
            {
                if ((_includeMetadata != value))
                {
                    _includeMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("uniqueFilename", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool UniqueFilename 
        {
            get 
            {
                return _uniqueFilename; 
            } 
            set 
            {
                if ((_uniqueFilename != value))
                {
                    _uniqueFilename = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("naming", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public NamingSettingsModel Naming 
        {
            get 
            {
                return _naming; 
            } 
            set 
            {
                if ((_naming != value))
                {
                    _naming = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("outputs", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public OutputSelection Outputs 
        {
            get 
            {
                return _outputs; 
            } 
            set 
            {
                if ((_outputs != value))
                {
                    _outputs = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("metadataExportConfig", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public MetadataExportConfig MetadataExportConfig 
        {
            get 
            {
                return _metadataExportConfig; 
            } 
            set 
            {
                if ((_metadataExportConfig != value))
                {
                    _metadataExportConfig = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionFilesystemStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionFilesystemStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }

    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionAzureBlobStorageStage : IndexingCustomActionStage
    {
        private System.Guid _externalConnectionId;
        private string _directory;
        private string _container;
        private bool _includeMetadata;
        private bool _uniqueFilename;
        private NamingSettingsModel _naming;
        private OutputSelection _outputs;
        private MetadataExportConfig _metadataExportConfig;
	
        [Newtonsoft.Json.JsonPropertyAttribute("externalConnectionId", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid ExternalConnectionId 
        {
            get 
            {
                return _externalConnectionId; 
            } 
            set 
            {
                if ((_externalConnectionId != value))
                {
                    _externalConnectionId = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("directory", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Directory 
        {
            get 
            {
                return _directory; 
            } 
            set 
            {
                if ((_directory != value))
                {
                    _directory = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("container", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Container 
        {
            get 
            {
                return _container; 
            } 
            set 
            {
                if ((_container != value))
                {
                    _container = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("includeMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeMetadata 
        {
            get 
            {
                return _includeMetadata; 
            } 
            set 
            {
                if ((_includeMetadata != value))
                {
                    _includeMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("uniqueFilename", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool UniqueFilename 
        {
            get 
            {
                return _uniqueFilename; 
            } 
            set 
            {
                if ((_uniqueFilename != value))
                {
                    _uniqueFilename = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("naming", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public NamingSettingsModel Naming 
        {
            get 
            {
                return _naming; 
            } 
            set 
            {
                if ((_naming != value))
                {
                    _naming = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("outputs", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public OutputSelection Outputs 
        {
            get 
            {
                return _outputs; 
            } 
            set 
            {
                if ((_outputs != value))
                {
                    _outputs = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("metadataExportConfig", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public MetadataExportConfig MetadataExportConfig 
        {
            get 
            {
                return _metadataExportConfig; 
            } 
            set 
            {
                if ((_metadataExportConfig != value))
                {
                    _metadataExportConfig = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionAzureBlobStorageStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionAzureBlobStorageStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
		
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionDeleteStage : IndexingCustomActionStage
    {
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionDeleteStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionDeleteStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionHistoryStage : IndexingCustomActionStage
    {
        private string _eventType;
        private string _comment;
	
        [Newtonsoft.Json.JsonPropertyAttribute("eventType", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EventType 
        {
            get 
            {
                return _eventType; 
            } 
            set 
            {
                if ((_eventType != value))
                {
                    _eventType = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("comment", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Comment 
        {
            get 
            {
                return _comment; 
            } 
            set 
            {
                if ((_comment != value))
                {
                    _comment = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionHistoryStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionHistoryStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingCustomActionSmtpStage : IndexingCustomActionStage
    {
        private string _to;
        private string _cc;
        private string _bcc;
        private string _replyTo;
        private string _from;
        private string _fromName;
        private string _subject;
        private string _body;
        private OutputSelection _selection;
        private UploadNamingSettings _naming;
        private bool _includeAttachments;
        private bool _includeMetadata;
        private System.Nullable<System.Guid> _emailTemplateId;
        private EmailBodyTypeModel _bodyType;
	
        [Newtonsoft.Json.JsonPropertyAttribute("to", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string To 
        {
            get 
            {
                return _to; 
            } 
            set 
            {
                if ((_to != value))
                {
                    _to = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("cc", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cc 
        {
            get 
            {
                return _cc; 
            } 
            set 
            {
                if ((_cc != value))
                {
                    _cc = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("bcc", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Bcc 
        {
            get 
            {
                return _bcc; 
            } 
            set 
            {
                if ((_bcc != value))
                {
                    _bcc = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("replyTo", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReplyTo 
        {
            get 
            {
                return _replyTo; 
            } 
            set 
            {
                if ((_replyTo != value))
                {
                    _replyTo = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("from", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string From 
        {
            get 
            {
                return _from; 
            } 
            set 
            {
                if ((_from != value))
                {
                    _from = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("fromName", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FromName 
        {
            get 
            {
                return _fromName; 
            } 
            set 
            {
                if ((_fromName != value))
                {
                    _fromName = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("subject", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Subject 
        {
            get 
            {
                return _subject; 
            } 
            set 
            {
                if ((_subject != value))
                {
                    _subject = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("body", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Body 
        {
            get 
            {
                return _body; 
            } 
            set 
            {
                if ((_body != value))
                {
                    _body = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("selection", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public OutputSelection Selection 
        {
            get 
            {
                return _selection; 
            } 
            set 
            {
                if ((_selection != value))
                {
                    _selection = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("naming", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public UploadNamingSettings Naming 
        {
            get 
            {
                return _naming; 
            } 
            set 
            {
                if ((_naming != value))
                {
                    _naming = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("includeAttachments", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeAttachments 
        {
            get 
            {
                return _includeAttachments; 
            } 
            set 
            {
                if ((_includeAttachments != value))
                {
                    _includeAttachments = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("includeMetadata", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeMetadata 
        {
            get 
            {
                return _includeMetadata; 
            } 
            set 
            {
                if ((_includeMetadata != value))
                {
                    _includeMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("emailTemplateId", Required=Newtonsoft.Json.Required.Default , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<System.Guid> EmailTemplateId 
        {
            get 
            {
                return _emailTemplateId; 
            } 
            set 
            {
                if ((_emailTemplateId != value))
                {
                    _emailTemplateId = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        [Newtonsoft.Json.JsonPropertyAttribute("bodyType", Required=Newtonsoft.Json.Required.DisallowNull , NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EmailBodyTypeModel BodyType 
        {
            get 
            {
                return _bodyType; 
            } 
            set 
            {
                if ((_bodyType != value))
                {
                    _bodyType = value;
                    RaisePropertyChanged();
                }
            }
        }
	
        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
	
        public static IndexingCustomActionSmtpStage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionSmtpStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}

#pragma warning restore  // Enable all warnings
