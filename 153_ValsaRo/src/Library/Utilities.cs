/*
 * Builds objects from the current row of an OdbcDataReader or from a DataRow by reflection. Each
 * public property that carries a MappingAttribute with a column name is filled from that column,
 * converted to the property's type with the invariant culture. All four methods follow the same
 * steps and differ only in their source, their generic constraint and how they handle errors. Each
 * method reads just the current row, so a reader must already be positioned on one.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Data;
using ValsaRo.Library.Interfaces;
using System.Globalization;

namespace ValsaRo.Library
{
    public static class Utilities
    {
        /// <summary>
        /// Generic method to map object of type OdbcDataReader to the generic type
        /// </summary>
        public static T MapToClass<T>(this OdbcDataReader reader)
        {
            // T needs a public parameterless constructor; the instance is held as object so
            // reflection can set its properties, then cast back to T on return.
            var type = Activator.CreateInstance(typeof(T));
            // Properties come from the runtime type, so every public property of T is visited,
            // mapped or not.
            var properties = type.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                // Only the first MappingAttribute of a property is used; properties without one,
                // or whose ColumnName is null, keep whatever the constructor set.
                MappingAttribute[] attrs = (MappingAttribute[])properties[i].GetCustomAttributes(typeof(MappingAttribute), true);

                if (attrs != null && attrs.Length > 0 && attrs[0].ColumnName != null)
                {
                    // The column is looked up by name, so a column absent from the result set
                    // throws here and ends the whole mapping.
                    Type sourceType = reader[attrs[0].ColumnName].GetType();
                    Type targetType = properties[i].PropertyType;

                    // handle null values of type DBNull from OdbcDataReader and value types in target
                    if (sourceType == typeof(DBNull) && targetType.IsValueType)
                    {
                        // A database null going into a value-type property becomes that type's
                        // zero value, because Activator.CreateInstance of a value type returns it;
                        // for example an int gets 0 and a bool gets false.
                        properties[i].SetValue(type, Convert.ChangeType(Activator.CreateInstance(targetType),
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                    else 
                    {
                        // Otherwise the raw value is converted. For example, a column holding the
                        // text "42" fills an int property with 42, parsed with the invariant
                        // culture so the result does not depend on the machine's locale; a value
                        // that cannot be converted throws.
                        properties[i].SetValue(type, Convert.ChangeType(reader[attrs[0].ColumnName],
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                }
            }
            return (T)type;
        }

        /// <summary>
        /// Generic method to map object of type DataRow to the generic type
        /// </summary>
        public static T MapToClass<T>(this DataRow row)
        {
            var type = Activator.CreateInstance(typeof(T));
            var properties = type.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                // Unlike the reader versions, a failure for one property, such as a missing column
                // or a failed conversion, is swallowed, so that property keeps its constructed
                // value and mapping carries on with the next one.
                try
                {
                    MappingAttribute[] attrs = (MappingAttribute[])properties[i].GetCustomAttributes(typeof(MappingAttribute), true);

                    if (attrs != null && attrs.Length > 0 && attrs[0].ColumnName != null)
                    {
                        Type sourceType = row[attrs[0].ColumnName].GetType();
                        Type targetType = properties[i].PropertyType;

                        // handle null values of type DBNull from the DataRow and value types in target
                        if (sourceType == typeof(DBNull) && targetType.IsValueType)
                        {
                            properties[i].SetValue(type, Convert.ChangeType(Activator.CreateInstance(targetType),
                                properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                        }
                        else
                        {
                            properties[i].SetValue(type, Convert.ChangeType(row[attrs[0].ColumnName],
                                properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                        }
                    }
                }
                catch { }
            }

            return (T)type;
        }

        /// <summary>
        /// Fills and returns a new T from the current reader row in exactly the same way as the
        /// reader MapToClass, with T limited to reference types.
        /// </summary>
        public static T GetMappingAttribute<T>(this OdbcDataReader reader) where T : class
        {
            var type = Activator.CreateInstance(typeof(T));
            var properties = type.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                MappingAttribute[] attrs = (MappingAttribute[])properties[i].GetCustomAttributes(typeof(MappingAttribute), true);

                if (attrs != null && attrs.Length > 0 && attrs[0].ColumnName != null)
                {
                    Type sourceType = reader[attrs[0].ColumnName].GetType();
                    Type targetType = properties[i].PropertyType;

                    // handle null values of type DBNull from OdbcDataReader and value types in target
                    if (sourceType == typeof(DBNull) && targetType.IsValueType)
                    {
                        properties[i].SetValue(type, Convert.ChangeType(Activator.CreateInstance(targetType),
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                    else
                    {
                        properties[i].SetValue(type, Convert.ChangeType(reader[attrs[0].ColumnName],
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                }
            }
            return (T)type;
        }

        /// <summary>
        /// Map Data Reader To Generic
        /// </summary>
        public static T MapDataReaderToClass<T>(OdbcDataReader reader)
            where T : ISearchableModel
        {
            // Not an extension method; it maps the current reader row as the reader MapToClass
            // does, with T limited to types implementing ISearchableModel.
            var type = Activator.CreateInstance(typeof(T));
            var properties = type.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                MappingAttribute[] attrs = (MappingAttribute[])properties[i].GetCustomAttributes(typeof(MappingAttribute), true);

                if (attrs != null && attrs.Length > 0 && attrs[0].ColumnName != null)
                {
                    Type sourceType = reader[attrs[0].ColumnName].GetType();
                    Type targetType = properties[i].PropertyType;

                    // handle null values of type DBNull from OdbcDataReader and value types in target
                    if (sourceType == typeof(DBNull) && targetType.IsValueType)
                    {
                        properties[i].SetValue(type, Convert.ChangeType(Activator.CreateInstance(targetType),
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                    else
                    {
                        properties[i].SetValue(type, Convert.ChangeType(reader[attrs[0].ColumnName],
                            properties[i].PropertyType, CultureInfo.InvariantCulture), null);
                    }
                }
            }
            return (T)type;
        }


    }
}
