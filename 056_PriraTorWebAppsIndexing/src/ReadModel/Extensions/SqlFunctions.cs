/*
 * Lets EF Core queries call ToDateTime on a string. The method itself throws NotSupportedException
 * if run in memory. AddSqlFunctions, applied to the model builder, maps the method to SQL
 * TRY_CONVERT.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace PriraTor.WebApps.Indexing.ReadModel.Extensions;

public static class SqlFunctions
{
    public static DateTime? ToDateTime(this string s, int format)
    {
        throw new NotSupportedException();
    }

    public static ModelBuilder AddSqlFunctions(this ModelBuilder modelBuilder)
    {
        modelBuilder
            .HasDbFunction(() => ToDateTime(default, default))
            .HasTranslation(args => new SqlFunctionExpression(
                functionName: "TRY_CONVERT",
                arguments: args.Prepend(new SqlFragmentExpression("date")),
                nullable: true,
                argumentsPropagateNullability: new[] { false, true, false }, 
                type: typeof(DateTime),
                typeMapping: null));
        
       return modelBuilder;
    }
}
