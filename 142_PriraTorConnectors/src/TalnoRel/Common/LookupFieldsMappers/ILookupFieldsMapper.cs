/*
 * Maps field names to and from an enum, and parses a sort expression into a typed sort order.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers
{
	public interface ILookupFieldsMapper<TEnum> where TEnum : Enum
	{
		TEnum MapToEnum(string field);

		string MapToString(TEnum field);

		SortOrder<TEnum> MapToSortOrder(string sort_expression);
	}
}
