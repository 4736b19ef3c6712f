/*
 * Pairs a warning message with the configuration object it concerns.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Migrations;

public record MigrationWarning(
    IPrimaryConfigurationObject ConfigurationObject,
    string WarningMessage);
