/*
 * Administers the built-in SMTP server over HTTP: reading and replacing its configuration, listing
 * and editing its ordered rule list, and paging through received messages. A single received
 * message can also be retried. Every action sends a MediatR request, and configuration and rule
 * updates are followed by a second get request so the response shows the stored state after the
 * write. A logger records debug messages after successful writes. Routes sit under
 * administration/smtp, without the api segment the other administration controllers use.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
using PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer;

namespace PriraTor.WebApps.Administration.API.Controllers.Features;

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using Permissions;

[Authorize(Policy = "administrator")]
[Route("administration/smtp")]
[NorvetraPermission("smtp", "smtp")]
public class AdministrationSmtpServerController : Controller
{
    private readonly IMediator _mediator;
    private readonly ILogger<AdministrationSmtpServerController> _logger;

    public AdministrationSmtpServerController(IMediator mediator, ILogger<AdministrationSmtpServerController> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }
    
    [HttpGet]
    [Route("server")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ServerConfiguration), Description = "Returns the configuration of the built-in SMTP server")]
    public async Task<IActionResult> GetServerConfiguration(
        CancellationToken cancellationToken = default)
    {
        var c = await _mediator.Send(new GetServerConfigurationRequest(), cancellationToken);

        return Ok(c);
    }
    
    [HttpPut]
    [Route("server")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ServerConfiguration), Description = "Updated SMTP Configuration")]
    public async Task<IActionResult> UpdateServerConfiguration(
        [FromBody] ServerConfiguration serverConfiguration, 
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new UpdateServerConfigurationRequest(serverConfiguration), cancellationToken);
        
        _logger.LogDebug("Server successfully updated. Returning new configuration");
        
        // This read runs after the update has completed, so the returned configuration reflects
        // the write rather than the posted body.
        var c = await _mediator.Send(new GetServerConfigurationRequest(), cancellationToken);
        return Ok(c);
    }

    [HttpGet]
    [Route("rules")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(Rule[]), Description = "Returns a list of rules for the SMTP server")]
    public async Task<IActionResult> GetRules(
        CancellationToken cancellationToken = default)
    {
        var c = await _mediator.Send(new GetRulesRequest(), cancellationToken);

        return Ok(c); 
    }
    
    [HttpPost]
    [Route("rules")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "SMTP Rule added")]
    public async Task<IActionResult> AddRule(
        [FromBody] Rule rule, 
        CancellationToken cancellationToken)
    {
        
        // The created rule is not returned, so clients that need its id or position must read the
        // rules list again.
        await _mediator.Send(new CreateRuleRequest(rule), cancellationToken);
        
        _logger.LogDebug("Successfully added rule. Returning updated list");

        return Ok();
    }

    [HttpPut]
    [Route("rules/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(Rule), Description = "SMTP Rule updated")]
    public async Task<IActionResult> UpdateRule(Guid id,
        [FromBody] Rule rule,
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new UpdateRuleRequest(id, rule), cancellationToken);
        
        _logger.LogDebug("Successfully updated rule. Returning updated list");

        // Reads back by the route id after the update, which returns the single stored rule rather
        // than the full list.
        var updatedRule = await _mediator.Send(new GetRuleRequest(id), cancellationToken);
        
        return Ok(updatedRule);
    }

    [HttpDelete]
    [Route("rules/{id}")]
    [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "SMTP Rule delete")]
    public async Task<IActionResult> DeleteRule(Guid id,
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new DeleteRuleRequest(id), cancellationToken);

        return Ok();
    }
    
    /// <summary>
    /// Because of the guid and int constraints, a request whose id is not a GUID or whose order is
    /// not an integer matches no route and never reaches the action.
    /// </summary>
    [HttpPut]
    [Route("rules/{id:guid}/order/{order:int}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "SMTP rule moved")]
    public async Task<IActionResult> MoveRule(Guid id, int order,
        CancellationToken cancellationToken)
    {
        // The handler decides how the rule is placed in the order; this action only forwards the
        // rule id and the target order.
        await _mediator.Send(new MoveRuleRequest(id, order), cancellationToken);

        return Ok();
    }
    
    [HttpGet]
    [Route("messages")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetReceivedMessagesResponse), Description = "Get a list of recieved messages")]
    public async Task<IActionResult> GetReceivedMessages(
        CancellationToken cancellationToken,
        int take = 50,
        int skip = 0,
        bool unprocessedOnly = false,
        string? sort = null,
        string? filter = null)
    {
        // Paging, sorting and filtering come from the query string, with defaults of 50 taken,
        // none skipped and all messages included. Sort and filter stay null when absent and are
        // passed unchanged for the handler to interpret.
        var r = await _mediator.Send(new GetReceivedMessages
        {
            Take = take,
            Skip = skip,
            Sort = sort,
            Filter = filter,
            UnprocessedOnly = unprocessedOnly
        }, cancellationToken);

        return Ok(r);
    }
    
    [HttpPost]
    [Route("messages/{messageId}/retry")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Retries a held item")]
    public async Task<IActionResult> RetryReceivedMessage(Guid messageId,
        CancellationToken cancellationToken)
    {
        // Only the message id is sent, and the response is an empty 200 once the retry request
        // completes.
        await _mediator.Send(new RetryReceivedMessage(messageId), cancellationToken);

        return Ok();
    }
}
