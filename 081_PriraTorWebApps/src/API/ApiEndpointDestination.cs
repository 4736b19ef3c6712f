using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace PriraTor.WebApps.API {

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ApiEndpointDestination : Destination
    {
        private string _typeId;
        private string _httpMethod;
        private string _endpointUrl;
        private ObservableCollection<ApiEndpointHeaderModel> _headers;
        private string _body;
        private string _bodyType;

        /// <summary>Gets or sets the type id.</summary>
        [JsonProperty("typeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TypeId
        {
            get => _typeId;
            set
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    RaisePropertyChanged("TypeId");
                }
            }
        }

        /// <summary>Gets or sets the http method.</summary>
        [JsonProperty("httpMethod", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string HttpMethod
        {
            get => _httpMethod;
            set
            {
                if (_httpMethod != value)
                {
                    _httpMethod = value;
                    RaisePropertyChanged("HttpMethod");
                }
            }
        }

        /// <summary>Gets or sets the endpoint url.</summary>
        [JsonProperty("endpointUrl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EndpointUrl
        {
            get => _endpointUrl;
            set
            {
                if (_endpointUrl != value)
                {
                    _endpointUrl = value;
                    RaisePropertyChanged("EndpointUrl");
                }
            }
        }

        /// <summary>Gets or sets the headers.</summary>
        [JsonProperty("headers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ApiEndpointHeaderModel> Headers
        {
            get => _headers;
            set
            {
                if (_headers != value)
                {
                    _headers = value;
                    RaisePropertyChanged("Headers");
                }
            }
        }

        /// <summary>Gets or sets the body.</summary>
        [JsonProperty("body", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Body
        {
            get => _body;
            set
            {
                if (_body != value)
                {
                    _body = value;
                    RaisePropertyChanged("Body");
                }
            }
        }

        /// <summary>Gets or sets the type of the body.</summary>
        [JsonProperty("bodyType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string BodyType
        {
            get => _bodyType;
            set
            {
                if (_bodyType != value)
                {
                    _bodyType = value;
                    RaisePropertyChanged("BodyType");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static ApiEndpointDestination FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiEndpointDestination>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
