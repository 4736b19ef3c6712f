namespace PriraTor.WebApps.API{
	using System = global::System;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class IndexingCustomActionRouteStage : IndexingCustomActionStage
	{
		private string _comments;
		private bool _createQueue;
		private QueueLookupModel _target;
	
	
		[Newtonsoft.Json.JsonPropertyAttribute("comments", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public string Comments 
		{ 
			get
			{
				return _comments;
			}
			
			set 
			{
				if (_comments != value)
				{
					_comments = value;
					RaisePropertyChanged();
				}
			}
		}
	
		[Newtonsoft.Json.JsonPropertyAttribute("createQueue", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public bool CreateQueue 
		{ 
			get
			{
				return _createQueue;
			}
			
			set 
			{
				if (_createQueue != value)
				{
					_createQueue = value;
					RaisePropertyChanged();
				}
			}
		}
	
		[Newtonsoft.Json.JsonPropertyAttribute("target", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
		public QueueLookupModel Target 
		{ 
			get
			{
				return _target;
			}
			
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
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
		}
		
		public static IndexingCustomActionRouteStage FromJson(string data)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<IndexingCustomActionRouteStage>(data, new Newtonsoft.Json.JsonSerializerSettings());
		}
	}
}
