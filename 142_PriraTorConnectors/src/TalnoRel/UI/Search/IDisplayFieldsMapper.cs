/*
 * Maps enum fields to search display mappings and resolves an enum value from a field id.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.TalnoRel.UI.Search
{
	public interface IDisplayFieldsMapper<TEnum> where TEnum : Enum
	{
		IReadOnlyDictionary<TEnum, SearchFieldMapping> Fields { get; }
		public TEnum EnumFromId(string field_id);
	}
}
