namespace PriraTor.WebApps.Common.Domain;

/// <summary>
/// Marks a typed identifier such as Id&lt;T&gt;.
/// </summary>
public interface IId
{
}
