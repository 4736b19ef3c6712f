namespace PriraTor.WebApps.API
{
    using System = global::System;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;

    /// <summary>
    /// Schema For Display Page Schema, this object defines a dynamic enquiry page.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DashboardPage : FieldedPageBase
    {

        private Permissions4 _permissions;

        private System.Collections.ObjectModel.ObservableCollection<DataPanel> _dataPanels;

        private bool _fullWidth;

        /// <summary>
        /// User Permissions used in Enquiry Display Pages.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("permissions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Permissions4 Permissions
        {
            get
            {
                return _permissions;
            }

            set
            {
                if ((_permissions != value))
                {
                    _permissions = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("dataPanels", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<DataPanel> DataPanels
        {
            get
            {
                return _dataPanels;
            }

            set
            {
                if ((_dataPanels != value))
                {
                    _dataPanels = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("fullWidth", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool FullWidth
        {
            get
            {
                return _fullWidth;
            }

            set
            {
                if ((_fullWidth != value))
                {
                    _fullWidth = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static DashboardPage FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DashboardPage>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
