using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;


namespace PriraTor.WebApps.API
{
    using System = global::System;

    /// <summary>Error response from the Integration Service</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class IntegrationServiceErrorModel : INotifyPropertyChanged
    {
        private string _message;
        private ObservableCollection<string> _errors;

        /// <summary>Error message from the Integration Service</summary>
        [JsonProperty("message", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Message
        {
            get { return _message; }
            set 
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>Specific information about why an endpoint call failed</summary>
        [JsonProperty("errors", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<string> Errors
        {
            get { return _errors; }
            set 
            {
                if (_errors != value)
                {
                    _errors = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static IntegrationServiceErrorModel FromJson(string data)
        {
            return JsonConvert.DeserializeObject<IntegrationServiceErrorModel>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class FormQueryParameters : INotifyPropertyChanged
    {
        private System.Guid? _campaignId;
        private System.DateTimeOffset? _before;
        private System.DateTimeOffset? _after;
        private long? _limit;
        private long? _offset;
        private ObservableCollection<Status> _status;
        private string _token;
        private string _username;

        [JsonProperty("campaignId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? CampaignId
        {
            get { return _campaignId; }
            set 
            {
                if (_campaignId != value)
                {
                    _campaignId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("before", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? Before
        {
            get { return _before; }
            set 
            {
                if (_before != value)
                {
                    _before = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("after", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? After
        {
            get { return _after; }
            set 
            {
                if (_after != value)
                {
                    _after = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("limit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Limit
        {
            get { return _limit; }
            set 
            {
                if (_limit != value)
                {
                    _limit = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("offset", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Offset
        {
            get { return _offset; }
            set 
            {
                if (_offset != value)
                {
                    _offset = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore, ItemConverterType = typeof(StringEnumConverter))]
        public ObservableCollection<Status> Status
        {
            get { return _status; }
            set 
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("token", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Token
        {
            get { return _token; }
            set 
            {
                if (_token != value)
                {
                    _token = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("username", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Username
        {
            get { return _username; }
            set 
            {
                if (_username != value)
                {
                    _username = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static FormQueryParameters FromJson(string data)
        {
            return JsonConvert.DeserializeObject<FormQueryParameters>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class GetQueuesRequestParameters : INotifyPropertyChanged
    {
        private System.Guid? _typeId;
        private string _pageId;
        private ObservableCollection<Status2> _status;
        private string _sort;
        private string _name;
        private bool? _friendlyName;
        private bool? _empty;
        private int? _limit;
        private int? _offset;

        [JsonProperty("typeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? TypeId
        {
            get { return _typeId; }
            set 
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("pageId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PageId
        {
            get { return _pageId; }
            set 
            {
                if (_pageId != value)
                {
                    _pageId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore, ItemConverterType = typeof(StringEnumConverter))]
        public ObservableCollection<Status2> Status
        {
            get { return _status; }
            set 
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("sort", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Sort
        {
            get { return _sort; }
            set 
            {
                if (_sort != value)
                {
                    _sort = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set 
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("friendlyName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? FriendlyName
        {
            get { return _friendlyName; }
            set 
            {
                if (_friendlyName != value)
                {
                    _friendlyName = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("empty", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Empty
        {
            get { return _empty; }
            set 
            {
                if (_empty != value)
                {
                    _empty = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("limit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Limit
        {
            get { return _limit; }
            set 
            {
                if (_limit != value)
                {
                    _limit = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("offset", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Offset
        {
            get { return _offset; }
            set 
            {
                if (_offset != value)
                {
                    _offset = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static GetQueuesRequestParameters FromJson(string data)
        {
            return JsonConvert.DeserializeObject<GetQueuesRequestParameters>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class PostCreateUploadRequestModel : INotifyPropertyChanged
    {
        private string _filename;
        private ObservableCollection<MetadataItemModel> _metadata;
        private UploadTarget _target;

        [JsonProperty("filename", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Filename
        {
            get { return _filename; }
            set 
            {
                if (_filename != value)
                {
                    _filename = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("metadata", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<MetadataItemModel> Metadata
        {
            get { return _metadata; }
            set 
            {
                if (_metadata != value)
                {
                    _metadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("target", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public UploadTarget Target
        {
            get { return _target; }
            set 
            {
                if (_target != value)
                {
                    _target = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static PostCreateUploadRequestModel FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PostCreateUploadRequestModel>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class UploadTarget : INotifyPropertyChanged
    {
        private string _stageId;
        private string _queueId;
        private string _pageId;
        private string _queueTypeId;

        [JsonProperty("stageId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StageId
        {
            get { return _stageId; }
            set 
            {
                if (_stageId != value)
                {
                    _stageId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("queueId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string QueueId
        {
            get { return _queueId; }
            set 
            {
                if (_queueId != value)
                {
                    _queueId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("pageId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PageId
        {
            get { return _pageId; }
            set 
            {
                if (_pageId != value)
                {
                    _pageId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("queueTypeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string QueueTypeId
        {
            get { return _queueTypeId; }
            set 
            {
                if (_queueTypeId != value)
                {
                    _queueTypeId = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static UploadTarget FromJson(string data)
        {
            return JsonConvert.DeserializeObject<UploadTarget>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public class GetItemsInQueueRequestParameters : INotifyPropertyChanged
    {
        private int? _limit;
        private int? _offset;
        private bool? _includeHistory;
        private bool? _includeMetadata;
        private string _filter;
        private string _sort;

        [JsonProperty("limit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Limit
        {
            get { return _limit; }
            set 
            {
                if (_limit != value)
                {
                    _limit = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("offset", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Offset
        {
            get { return _offset; }
            set 
            {
                if (_offset != value)
                {
                    _offset = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("includeHistory", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IncludeHistory
        {
            get { return _includeHistory; }
            set 
            {
                if (_includeHistory != value)
                {
                    _includeHistory = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("includeMetadata", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IncludeMetadata
        {
            get { return _includeMetadata; }
            set 
            {
                if (_includeMetadata != value)
                {
                    _includeMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("filter", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Filter
        {
            get { return _filter; }
            set 
            {
                if (_filter != value)
                {
                    _filter = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("sort", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Sort
        {
            get { return _sort; }
            set 
            {
                if (_sort != value)
                {
                    _sort = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static GetItemsInQueueRequestParameters FromJson(string data)
        {
            return JsonConvert.DeserializeObject<GetItemsInQueueRequestParameters>(data);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        }
}
