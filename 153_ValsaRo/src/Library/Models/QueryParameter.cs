/*
 * One query parameter value together with its declared type.
 */
using System;
namespace ValsaRo.Library.Models
{
    public class QueryParameter
    {
        public Type Type { get; set; }

        public object Value { get; set; }
    }
}
