/*
 * Data contract for one people-picker entry; PeopleSearcher reads search JSON into a list of
 * these, matching Key, Description and DisplayText by name.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	[Obfuscation(Exclude = true)]
	[DataContract]
	public class MemberInfo
	{
		[DataMember]
		public string Key
		{
			get;
			set;
		}

		[DataMember]
		public string Description
		{
			get;
			set;
		}

		[DataMember]
		public string DisplayText
		{
			get;
			set;
		}
	}
}
