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
    public class EmailDesination : Destination
    {
        private System.Collections.ObjectModel.ObservableCollection<OutputFileItem> _items;
        private string _typeId;
        private string _subject;
        private string _toAddress;
        private string _fromAddress;
        private string _fromName;
        private string _htmlContent;
        private System.Guid? _emailTemplateId;
        private EmailBodyTypeModel _bodyType = default(EmailBodyTypeModel);

        [Newtonsoft.Json.JsonPropertyAttribute("items", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<OutputFileItem> Items
        {
            get
            {
                return _items;
            }
        
            set 
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged();
                }
            }
        }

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

        [Newtonsoft.Json.JsonPropertyAttribute("subject", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Subject
        {
            get
            {
                return _subject;
            }
        
            set 
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("toAddress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ToAddress
        {
            get
            {
                return _toAddress;
            }
        
            set 
            {
                if (_toAddress != value)
                {
                    _toAddress = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("fromAddress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FromAddress
        {
            get
            {
                return _fromAddress;
            }
        
            set 
            {
                if (_fromAddress != value)
                {
                    _fromAddress = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("fromName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FromName
        {
            get
            {
                return _fromName;
            }
        
            set 
            {
                if (_fromName != value)
                {
                    _fromName = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("htmlContent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string HtmlContent
        {
            get
            {
                return _htmlContent;
            }
        
            set 
            {
                if (_htmlContent != value)
                {
                    _htmlContent = value;
                    RaisePropertyChanged();
                }
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("emailTemplateId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? EmailTemplateId
        {
            get
            {
                return _emailTemplateId;
            }
        
            set 
            {
                if (_emailTemplateId != value)
                {
                    _emailTemplateId = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>Valid email content types for a body</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("bodyType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverterAttribute(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EmailBodyTypeModel BodyType
        {
            get
            {
                return _bodyType;
            }
        
            set 
            {
                if (_bodyType != value)
                {
                    _bodyType = value;
                    RaisePropertyChanged();
                }
            }
        }

        public new string ToJson() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }

        public static new EmailDesination? FromJson(string data) 
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<EmailDesination>(data, new Newtonsoft.Json.JsonSerializerSettings());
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
