/*
 * Serves the administrator notification settings API under api/administration/notifications:
 * reading settings, saving SMTP and reminder settings, and sending a test email. On top of the
 * class-level NorvetraPermission each action adds its own, naming notifications.config for SMTP
 * and test sends and notifications.schedule for reminders. Only the SMTP save sends two requests,
 * saving first and then reading the settings back.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Notifications;
using PriraTor.WebApps.Administration.API.Requests.Notifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

[Authorize(Policy = "administrator")]
[Route("api/administration/notifications")]
[NorvetraPermission("notifications", "notifications")]
public class AdministrationNotificationsController : Controller
{
    private readonly IMediator _mediator;
    private readonly ILogger<AdministrationNotificationsController> _logger;

    public AdministrationNotificationsController(IMediator mediator, ILogger<AdministrationNotificationsController> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }

    /// <summary>
    /// Gets current notification settings
    /// </summary>
    [HttpGet]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminNotificationsSettings), Description = "Successfully listed notification settings")]
    [NorvetraPermission("notifications", "notifications")]
    public async Task<IActionResult> GetNotificationsSettings(CancellationToken cancellationToken = default)
    {
        var settings = await _mediator.Send(new GetNotificationsSettingsRequest(), cancellationToken);

        return Ok(settings);
    }

    /// <summary>
    /// Sets the smtp settings
    /// </summary>
    [HttpPost]
    [Route("smtp")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminNotificationsSettings),
        Description = "Smtp Settings saved")]
    [NorvetraPermission("notifications", "notifications.config")]
    public async Task<IActionResult> SetSmtpSettings([FromBody] AdminNotificationsSettings settings,
        CancellationToken cancellationToken)
    {
        // The save's own result is ignored; it must finish before the read below, so these two
        // awaits have to stay in this order.
        await _mediator.Send(new SetSmtpSettingsRequest(settings), cancellationToken);
        
        // The reply is what the get handler now reports, not an echo of the submitted body, so the
        // client sees the settings as stored.
        var saveResult = await _mediator.Send(new GetNotificationsSettingsRequest(), cancellationToken);

        return Ok(saveResult);
    }

    /// <summary>
    /// Sets the reminder settings
    /// </summary>
    [HttpPost]
    [Route("reminder")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminNotificationsSettings),
        Description = "Reminder Settings saved")]
    [NorvetraPermission("notifications", "notifications.schedule", 1)]
    public async Task<IActionResult> SetReminderSettings([FromBody] AdminNotificationsSettings settings,
        CancellationToken cancellationToken)
    {
        // Unlike the SMTP save there is no read-back: the handler's result is returned directly,
        // and its permission attribute passes the extra argument 1 as written.
        var saveResult = await _mediator.Send(new SetReminderSettingsRequest(settings), cancellationToken);

        return Ok(saveResult);
    }
    
    /// <summary>
    /// Send a test email
    /// </summary>
    [HttpPost]
    [Route("test")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(SendTestNotificationResponse),
        Description = "Test email send response")]
    [NorvetraPermission("notifications", "notifications.config")]
    public async Task<IActionResult> TestNotifications([FromBody] AdminNotificationsSettings settings,
        CancellationToken cancellationToken)
    {
        // The submitted settings go to the test sender as given and nothing here saves them, so a
        // test can run before the SMTP save.
        var response = await _mediator.Send(new SendTestNotificationRequest(settings), cancellationToken);

        return Ok(response);
    }
}
