/*
 * Names an upload route either by id or by name. The two factories guarantee exactly one is set,
 * Guid.Empty or null marking the other. A default value or use of the setters can leave both
 * empty, which upload resolution rejects.
 */
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Integrations.PriraTor;

public struct TargetRoute
{
    /// <summary>
    /// Guid.Empty is refused because consumers treat it as "no id".
    /// </summary>
    public static TargetRoute ForId(Guid id)
    {
        if (id == Guid.Empty)
        {
            throw new InvalidOperationException("Empty guid is not a valid route target");
        }
        
        return new TargetRoute
        {
            Id = id,
            Name = null,
        };
    }
    
    /// <summary>
    /// Null, empty and whitespace-only names are refused.
    /// </summary>
    public static TargetRoute ForName(string name)
    {
        if (name.IsNullOrWhitespace())
        {
            throw new InvalidOperationException("Empty name is not a valid route target");
        }
        
        return new TargetRoute
        {
            Id = Guid.Empty,
            Name = name,
        };
    }
    
    public Guid Id { get; set; }
    public string Name { get; set; }
}
