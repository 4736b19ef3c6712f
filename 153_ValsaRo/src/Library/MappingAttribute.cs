/*
 * Marks a property with its database column name, description, type and search flags; it may be
 * applied only to properties.
 */
using System;

namespace ValsaRo.Library
{
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	[Serializable]
	public class MappingAttribute : Attribute
	{
		public Type ColumnType = typeof(string);
		public string ColumnName;
		public string ColumnDescription;
		public bool Searchable;
		public bool CaseSensitive;
	}
}
