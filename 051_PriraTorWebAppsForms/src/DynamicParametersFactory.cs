/*
 * Builds Dapper parameter sets from a name-to-value dictionary, or from the named bindings of a
 * compiled SqlKata query.
 */
using System.Collections.Generic;
using Dapper;
using SqlKata;

namespace PriraTor.WebApps.Forms;

public static class DynamicParametersFactory
{
    public static DynamicParameters FromDictionary(IDictionary<string, object> dictionary)
    {
        return new DynamicParameters().AddRange(dictionary);
    }

    public static DynamicParameters FromQuery(SqlResult query)
    {
        return FromDictionary(query.NamedBindings);
    }
}
