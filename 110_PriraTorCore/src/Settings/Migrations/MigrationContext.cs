/*
 * Binds one configuration object to a warning list owned by the caller, so AddWarning records a
 * MigrationWarning tagged with that object into the shared list.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Migrations;

public class MigrationContext
{
    private readonly IPrimaryConfigurationObject _configurationObject;
    private readonly List<MigrationWarning> _warnings;

    public MigrationContext(IPrimaryConfigurationObject configuration_object, List<MigrationWarning> warnings)
    {
        _configurationObject = configuration_object;
        _warnings = warnings;
    }

    public void AddWarning(string message)
    {
        _warnings.Add(new MigrationWarning(_configurationObject, message));
    }
}
