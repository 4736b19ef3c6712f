using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Core.Platform.OpenApi.Annotations;

#nullable enable

#pragma warning disable // Disable all warnings

namespace PriraTor.WebApps.API
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IndexingPage : FieldedPageBase 
    {
        private Import _import;
        private Display2 _display;
        private ObservableCollection<QueueModel2> _queues;
        private Pipeline _preProcessing;
        private ObservableCollection<IndexingCustomAction> _actions;
        private ObservableCollection<IndexingImportModel> _imports;
        private Audit _audit;
        private Notifications _notifications;
        private Permissions6 _permissions;
        /// <summary>
        /// Import
        /// </summary>
        [JsonProperty("import", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Import Import
        {
            get { return _import; }
            set
            {
                if (_import != value)
                {
                    _import = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Display
        /// </summary>
        [JsonProperty("display", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Display2 Display
        {
            get { return _display; }
            set
            {
                if (_display != value)
                {
                    _display = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Queues
        /// </summary>
        [JsonProperty("queues", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<QueueModel2> Queues
        {
            get { return _queues; }
            set
            {
                if (_queues != value)
                {
                    _queues = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// PreProcessing
        /// </summary>
        [JsonProperty("preProcessing", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Pipeline PreProcessing
        {
            get { return _preProcessing; }
            set
            {
                if (_preProcessing != value)
                {
                    _preProcessing = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Actions
        /// </summary>
        [JsonProperty("actions", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<IndexingCustomAction> Actions
        {
            get { return _actions; }
            set
            {
                if (_actions != value)
                {
                    _actions = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Imports
        /// </summary>
        [JsonProperty("imports", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<IndexingImportModel> Imports
        {
            get { return _imports; }
            set
            {
                if (_imports != value)
                {
                    _imports = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Audit
        /// </summary>
        [JsonProperty("audit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Audit Audit
        {
            get { return _audit; }
            set
            {
                if (_audit != value)
                {
                    _audit = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Notifications
        /// </summary>
        [JsonProperty("notifications", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Notifications Notifications
        {
            get { return _notifications; }
            set
            {
                if (_notifications != value)
                {
                    _notifications = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Permissions
        /// </summary>
        [JsonProperty("permissions", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Permissions6 Permissions
        {
            get { return _permissions; }
            set
            {
                if (_permissions != value)
                {
                    _permissions = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
        }

        public static IndexingPage FromJson(string data)
        {
            return JsonConvert.DeserializeObject<IndexingPage>(data, new JsonSerializerSettings());
        }

    }
}

#pragma warning restore  // Enable all warnings
