/*
 * Common shape of project and job request headers, each switched by Enabled.
 */
namespace PriraTor.RestSync.Domain.Entities;

public interface IRequestHeader
{
    string Name { get; set; }

    string Value { get; set; }

    bool Enabled { get; set; }
}
