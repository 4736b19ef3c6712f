namespace PriraTor.WebApps.API{
	using System = global::System;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class IndexingCustomActionPriraTorServerStage : IndexingCustomActionStage
	{
		private PriraTorOutputConfigurationModel _configuration;
		private NamingSettingsModel _naming;
		private OutputSelection _outputs;
		private MetadataExportConfig _metadataExportConfig;
	
	
		[Newtonsoft.Json.JsonPropertyAttribute("configuration", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public PriraTorOutputConfigurationModel Configuration 
		{ 
			get
			{
				return _configuration;
			}
			
			set 
			{
				if (_configuration != value)
				{
					_configuration = value;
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
		
		public static IndexingCustomActionPriraTorServerStage FromJson(string data)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionPriraTorServerStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
		}
	}
}
