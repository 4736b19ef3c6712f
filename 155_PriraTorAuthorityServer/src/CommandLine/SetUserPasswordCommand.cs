using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using PriraTor.AuthorityServer.Middleware;
using PriraTor.AuthorityServer.Settings;
using System.Security.Cryptography;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Replaces the stored password hash for an existing user through Identity.
/// </summary>
public class SetUserPasswordCommand : ICommand
{
    public string VerbText => "setuserpassword";

    public string HelpDescription => "Update password in users database";

    public ArgumentDetails UsernameArgument { get; }
    public ArgumentDetails PasswordArgument { get; }
    public IList<ArgumentDetails>? Arguments { get; }

    public SetUserPasswordCommand()
    {
        // Positional parameter for the name, also accepted with --username. The constructor values
        // stand as the ArgumentDetails signature defines them.
        UsernameArgument = new ArgumentDetails(
            "username",
            null,
            "The username",
            string.Empty,
            1,
            1,
            null,
            0,
            true).AndExact("--username");

        PasswordArgument = new ArgumentDetails(
            "password",
            null,
            "The new password.",
            string.Empty,
            1,
            1,
            null,
            0,
            true).AndExact("--password");

        Arguments = new[]
        {
            UsernameArgument,
            PasswordArgument,
        };
    }
    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        // Values may be null when the argument is absent, which leads to the null-conditional
        // check. An empty value is treated the same as a missing one.
        var username = UsernameArgument.Values?.FirstOrDefault();
        if (string.IsNullOrEmpty(username))
        {
            // Missing input throws instead of returning false, so the caller's exception handling
            // decides the exit behaviour.
            throw new ArgumentException("A valid username is required");
        }

        var password = PasswordArgument.Values?.FirstOrDefault();
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException("A valid password is required");
        }

        // The host is built only for its service container and is never run. It is disposed with
        // everything resolved from it.
        var host_builder = new AuthorityHostBuilder(logger_factory, context);
        using (var host = host_builder.Build())
        {

            var logger = logger_factory.CreateLogger<SetUserPasswordCommand>();

            var services = host.Services;

            var service_scope_factory = services.GetRequiredService<IServiceScopeFactory>();

            // Do migrations
            using (var scope = service_scope_factory.CreateScope())
            {
                var service_provider = scope.ServiceProvider;

                var settings_manager = service_provider.GetRequiredService<SettingsManager>();
                var database_module = service_provider.GetRequiredService<IDatabaseModule>();

                Startup.DoMigrations(logger, settings_manager, database_module, service_provider);
            }

            // Call async update method
            using (var scope = service_scope_factory.CreateScope())
            {
                var task = UpdateUserPasswordAsync(logger, scope.ServiceProvider, username, password);

                // Blocking is needed because Execute is synchronous, and the scope must stay alive
                // until the task completes.
                return task.GetAwaiter().GetResult();
            }
        }
    }

    private static async Task<bool> UpdateUserPasswordAsync(ILogger logger, IServiceProvider service_provider, string username, string password)
    {
        logger.LogInformation("Getting user manager");
        var user_manager = service_provider.GetRequiredService<UserManager<IdentityUser>>();
        var password_hasher = service_provider.GetRequiredService<IPasswordHasher<IdentityUser>>();

        logger.LogInformation("Updating password for user '{Username}'", username);

        // An unknown name returns false without creating a user.
        var user = await user_manager.FindByNameAsync(username);
        if (user is null)
        {
            logger.LogWarning("Could not find user by name '{Username}'", username);
            return false;
        }

        // The hash is set directly, so password validators are not run on the new password.
        // UpdateAsync only persists the change.
        user.PasswordHash = password_hasher.HashPassword(user, password);
        user.SecurityStamp = Guid.NewGuid().ToString("N");

        var identity_result = await user_manager.UpdateAsync(user);

        if (identity_result.Succeeded)
        {
            logger.LogInformation("Update password succeeded");
            return true;
        }

        // Each Identity error is formatted as one line: "- [Code] Description".
        var message_lines = identity_result.Errors.Select(e => "- [" + e.Code + "] " + e.Description).ToArray();
        logger.LogError("Update password failed.\nErrors:\n{errors}", string.Join("\n", message_lines));
        return false;
    }
}
