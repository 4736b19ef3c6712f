using System;

namespace PriraTor.Connectors.Sdk.Validation
{
    /// <summary>
    /// Marks a member of an action's options that must be given (the Xero connector's search options, 138).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RequiredAttribute : Attribute
    {
    }
}
