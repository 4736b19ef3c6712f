/*
 * Marks an action method so that both license filters skip their check.
 */
using System;

namespace PriraTor.WebApps.License.Filters
{
    [AttributeUsage(AttributeTargets.Method)]
    public class IgnoreLicenseAttribute : Attribute
    {
    }
}
