/*
 * Counter option: None, or ResetDaily; None is zero, so a default value means None.
 */
namespace PriraTor.Core.Documents.Persistence;

public enum GlobalCounterOptions
{
    None = 0,
    ResetDaily = 1
}
