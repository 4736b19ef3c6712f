/*
 * Builds the RestSync API host from the command-line arguments and runs it.
 */
using PriraTor.RestSync.Api;

RestSyncHost.Build(args).Run();
