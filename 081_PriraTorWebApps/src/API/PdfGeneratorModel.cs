#nullable enable

#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"

namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PdfGeneratorModel : GeneratedArtefact
    {
        private string _typeId;
        private bool _appendAttachments;
        private bool _appendUnmatchedMetadata;
        private System.Collections.ObjectModel.ObservableCollection<string> _includeFields;
        private System.Collections.ObjectModel.ObservableCollection<string> _excludeFields;

        [Newtonsoft.Json.JsonPropertyAttribute("typeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TypeId
        {
            get
            {
                return _typeId;
            }
        
            set 
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("appendAttachments", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AppendAttachments
        {
            get
            {
                return _appendAttachments;
            }
        
            set 
            {
                if (_appendAttachments != value)
                {
                    _appendAttachments = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("appendUnmatchedMetadata", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AppendUnmatchedMetadata
        {
            get
            {
                return _appendUnmatchedMetadata;
            }
        
            set 
            {
                if (_appendUnmatchedMetadata != value)
                {
                    _appendUnmatchedMetadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>Specify the fields to include when generating the PDF</summary>
        /// <example>
        /// [
        ///   &quot;TruckNumber&quot;,
        ///   &quot;TrailerNumbers&quot;,
        ///   &quot;1. Date&quot;,
        ///   &quot;2. Location&quot;
        /// ]
        /// </example>
        [Newtonsoft.Json.JsonPropertyAttribute("includeFields", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<string> IncludeFields
        {
            get
            {
                return _includeFields;
            }
        
            set 
            {
                if (_includeFields != value)
                {
                    _includeFields = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>Specify the fields to exclude when generating the PDF</summary>
        /// <example>
        /// [
        ///   &quot;Description&quot;
        /// ]
        /// </example>
        [Newtonsoft.Json.JsonPropertyAttribute("excludeFields", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<string> ExcludeFields
        {
            get
            {
                return _excludeFields;
            }
        
            set 
            {
                if (_excludeFields != value)
                {
                    _excludeFields = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static PdfGeneratorModel FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PdfGeneratorModel>(data, new Newtonsoft.Json.JsonSerializerSettings());
        }
    }

}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  612
#pragma warning restore 1573
#pragma warning restore 1591
#pragma warning restore 8073
#pragma warning restore 3016
#pragma warning restore 8603
