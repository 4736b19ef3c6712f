// Missing from the shipped part: the relay action MailService builds from a rule's relay settings,
// and its runner (registered by 089's SmtpModule), which sends the received message on through
// the configured SMTP host (MailKit).
using MailKit.Net.Smtp;
using MailKit.Security;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class RelayAction : IAction
{
    public string Host { get; set; }
    public int Port { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public bool RequiresSsl { get; set; }
    public bool RequiresAuthentication { get; set; }
}

public class RelayActionRunner : ActionRunnerBase<RelayAction>
{
    public override async Task<IActionResult> Run(RelayAction action, IActionContext context, CancellationToken cancellationToken)
    {
        using var client = new SmtpClient();
        await client.ConnectAsync(action.Host, action.Port,
            action.RequiresSsl ? SecureSocketOptions.Auto : SecureSocketOptions.None, cancellationToken);
        if (action.RequiresAuthentication)
            await client.AuthenticateAsync(action.Username, action.Password, cancellationToken);
        await client.SendAsync(context.Mime, cancellationToken);
        await client.DisconnectAsync(true, cancellationToken);
        return ActionResult.Success();
    }

    /// <summary>
    /// Relaying captures nothing, so it never counts against the quota.
    /// </summary>
    public override Task<bool> ConsumesQuota(IAction ruleAction) => Task.FromResult(false);
}
