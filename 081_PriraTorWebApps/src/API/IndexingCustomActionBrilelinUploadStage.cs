namespace PriraTor.WebApps.API{
	using System = global::System;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class IndexingCustomActionBrilelinUploadStage : IndexingCustomActionStage
	{
		private UploadSettingsModel _integration;
		private OutputSelection _outputs;
		private NamingSettingsModel _naming;
		private MetadataExportConfig _metadataExportConfig;
	
	
		[Newtonsoft.Json.JsonPropertyAttribute("integration", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public UploadSettingsModel Integration 
		{ 
			get
			{
				return _integration;
			}
			
			set 
			{
				if (_integration != value)
				{
					_integration = value;
					RaisePropertyChanged();
				}
			}
		}
	
		[Newtonsoft.Json.JsonPropertyAttribute("outputs", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public OutputSelection Outputs 
		{ 
			get
			{
				return _outputs;
			}
			
			set 
			{
				if (_outputs != value)
				{
					_outputs = value;
					RaisePropertyChanged();
				}
			}
		}
	
		[Newtonsoft.Json.JsonPropertyAttribute("naming", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public NamingSettingsModel Naming 
		{ 
			get
			{
				return _naming;
			}
			
			set 
			{
				if (_naming != value)
				{
					_naming = value;
					RaisePropertyChanged();
				}
			}
		}
	
		[Newtonsoft.Json.JsonPropertyAttribute("metadataExportConfig", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public MetadataExportConfig MetadataExportConfig 
		{ 
			get
			{
				return _metadataExportConfig;
			}
			
			set 
			{
				if (_metadataExportConfig != value)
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
		
		public static IndexingCustomActionBrilelinUploadStage FromJson(string data)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionBrilelinUploadStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
		}
	}
}
