/*
 * Lets callers set a description text through a single method.
 */
namespace PriraTor.Core.Support;

public interface IDescriptionUpdater
{
    void SetDescription(string description);
}
