using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace PriraTor.WebApps.Seedwork.API.Extensions;

/// <summary>
/// Ordering of a query by a property path given as text (the sort column a user picked), in dot
/// notation such as <c>Queue.Name</c>. Names are matched case-insensitively. A segment that is no
/// property of the type reached so far (a field name, as in <c>invoicenumber.Value</c>, where the
/// rows are already that field's rows) is passed over.
/// </summary>
public static class QueryableExtensions
{
    private const BindingFlags PropertyFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

    /// <summary>True when the first segment of the path is a public property of the type.</summary>
    public static bool DoesPropertyExist(this Type type, string propertyPath)
    {
        if (string.IsNullOrWhiteSpace(propertyPath))
        {
            return false;
        }

        return type.GetProperty(propertyPath.Split('.')[0], PropertyFlags) != null;
    }

    /// <summary>Orders ascending by the property path; <paramref name="dateFormat"/> is the field's date format where the value is a date field's.</summary>
    public static IOrderedQueryable<T> DynamicOrderBy<T>(this IQueryable<T> source, string propertyPath, int? dateFormat = null)
        => Order(source, propertyPath, nameof(Queryable.OrderBy));

    /// <summary>Orders descending by the property path; <paramref name="dateFormat"/> is the field's date format where the value is a date field's.</summary>
    public static IOrderedQueryable<T> DynamicOrderByDescending<T>(this IQueryable<T> source, string propertyPath, int? dateFormat = null)
        => Order(source, propertyPath, nameof(Queryable.OrderByDescending));

    private static IOrderedQueryable<T> Order<T>(IQueryable<T> source, string propertyPath, string method)
    {
        var parameter = Expression.Parameter(typeof(T), "x");
        Expression body = parameter;
        foreach (var segment in propertyPath.Split('.', StringSplitOptions.RemoveEmptyEntries))
        {
            var property = body.Type.GetProperty(segment, PropertyFlags);
            if (property != null)
            {
                body = Expression.Property(body, property);
            }
        }

        if (body == parameter)
        {
            throw new ArgumentException($"'{propertyPath}' names no property of {typeof(T).Name}.", nameof(propertyPath));
        }

        var keySelector = Expression.Lambda(body, parameter);
        var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), body.Type }, source.Expression, Expression.Quote(keySelector));
        return (IOrderedQueryable<T>)source.Provider.CreateQuery<T>(call);
    }
}
