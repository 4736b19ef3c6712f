using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PriraTor.WebApps.API
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingMicrosoftEmailImportModel : IndexingImportModel
    {
        private Guid? _externalConnectionId;
        private string? _mailBox;
        private string? _sourceFolder;
        private bool _saveEmailMetadata;
        private EmailImportModesModel _emailImportMode;

        [JsonProperty("externalConnectionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Guid? ExternalConnectionId
        {
            get { return _externalConnectionId; }

            set
            {
                if (_externalConnectionId != value)
                {
                    _externalConnectionId = value;
                    RaisePropertyChanged("ExternalConnectionId");
                }
            }
        }

        [JsonProperty("mailBox", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? MailBox
        {
            get { return _mailBox; }

            set
            {
                if (_mailBox != value)
                {
                    _mailBox = value;
                    RaisePropertyChanged("MailBox");
                }
            }
        }

        [JsonProperty("sourceFolder", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? SourceFolder
        {
            get { return _sourceFolder; }

            set
            {
                if (_sourceFolder != value)
                {
                    _sourceFolder = value;
                    RaisePropertyChanged("SourceFolder");
                }
            }
        }

        [JsonProperty("saveEmailMetadata", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public bool SaveEmailMetadata
        {
            get { return _saveEmailMetadata; }

            set
            {
                if (_saveEmailMetadata != value)
                {
                    _saveEmailMetadata = value;
                    RaisePropertyChanged("SaveEmailMetadata");
                }
            }
        }

        [JsonProperty("emailImportMode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EmailImportModesModel EmailImportMode
        {
            get { return _emailImportMode; }

            set
            {
                if (_emailImportMode != value)
                {
                    _emailImportMode = value;
                    RaisePropertyChanged("EmailImportMode");
                }
            }
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static IndexingMicrosoftEmailImportModel FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingMicrosoftEmailImportModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }
}
