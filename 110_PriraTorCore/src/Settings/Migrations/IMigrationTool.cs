/*
 * Runs a settings migration and returns its warnings on success, or the failure, as a
 * FluentResults result.
 */
namespace PriraTor.Core.Settings.Migrations;

using FluentResults;

public interface IMigrationTool
{
    Result<IReadOnlyList<MigrationWarning>> Execute();
}
