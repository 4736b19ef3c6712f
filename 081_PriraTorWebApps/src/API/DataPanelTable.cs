namespace PriraTor.WebApps.API
{
    using System = global::System;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DataPanelTable : DataPanel
    {

        private string _provider;

        private System.Nullable<System.Guid> _dataSourceId;

        private System.Nullable<System.Guid> _dataQueryId;

        private int _refreshRate;

        private bool _showExport;

        private int _pagination;

        /// <summary>
        /// The unique identifier for the Chart data provider for this data panel.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("provider", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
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

        /// <summary>
        /// The Data Source Unique Identifier for this data panel.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataSourceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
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

        /// <summary>
        /// The Data Query Unique Identifier
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataQueryId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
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

        /// <summary>
        /// The optional refresh rate in seconds that this chart should be refreshed at.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("refreshRate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int RefreshRate
        {
            get
            {
                return _refreshRate;
            }

            set
            {
                if ((_refreshRate != value))
                {
                    _refreshRate = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Show export button.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("showExport", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowExport
        {
            get
            {
                return _showExport;
            }

            set
            {
                if ((_showExport != value))
                {
                    _showExport = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Results per page.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pagination", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Pagination
        {
            get
            {
                return _pagination;
            }

            set
            {
                if ((_pagination != value))
                {
                    _pagination = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static DataPanelTable FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DataPanelTable>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
