/*
 * Exposes ID counter administration over HTTP: listing counters and types, creating, editing and
 * deleting counters and their timed reset settings, incrementing a counter, and resetting one.
 * Most actions pass straight through to ICountersRepository and wrap its result in 200 OK.
 * Resetting goes through IdCounterManager instead, which archives request history before restoring
 * the starting value. An ArgumentException from the repository becomes a 400 response with a body
 * from ActionResultErrorHelper, and any other exception propagates. Every action carries the
 * class-level read permission attribute; write actions add Modify and incrementing adds Increment.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.Utils;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Net;

namespace PriraTor.AuthorityServer.IdCounters.Controllers;

/// <summary>
/// Each action template is appended to this prefix, e.g. DELETE api/v1/counters/5 or DELETE
/// api/v1/counters/timed/5.
/// </summary>
[ApiController]
[Route("api/v1/counters")]
[Permission("IdCounters.Read")]
public class IdCountersController : ControllerBase
{
    private readonly ILogger _logger;
    private readonly ICountersRepository _db;
    /// <summary>
    /// Used only by ResetCounter; all other actions call the repository directly.
    /// </summary>
    private readonly IdCounterManager _counterManager;

    /// <inheritdoc />
    public IdCountersController(ICountersRepository db, IdCounterManager counter_manager, ILogger<IdCountersController> logger)
    {
        _logger = logger;
        _db = db;
        _counterManager = counter_manager;
    }

    /// <summary>
    /// Get all ID Counter Types.
    /// </summary>
    /// <returns>The OK response.</returns>
    [HttpGet("types", Name = "GetAllIDCounterTypes")]
    [ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
    public IActionResult GetAllIDCounterTypes()
    {
        _logger.LogDebug("CountersController: GetAllIDCounterTypes");
        // The no-store cache setting tells clients and proxies not to keep a copy, so each request
        // reaches the repository.
        return Ok(_db.GetAllIDCounterTypes());
    }

    /// <summary>
    /// Get all ID Counters.
    /// </summary>
    /// <returns>The OK response.</returns>
    [HttpGet("", Name = "GetAllIDCounters")]
    [ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
    public IActionResult GetAllIDCounters()
    {
        _logger.LogDebug("CountersController: GetAllIDCounters");
        return Ok(_db.GetAllIDCounters());
    }

    /// <summary>
    /// Add a new ID Counter.
    /// </summary>
    /// <param name="counter"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpPost("", Name = "AddIDCounter")]
    public IActionResult AddIDCounter([FromBody] IDCounter counter)
    {
        _logger.LogDebug("CountersController: AddIDCounter");

        try
        {
            // Stops a null body from reaching the repository and answers 400 with a formatting
            // error instead.
            if (counter == null)
            {
                _logger.LogError("CountersController: Could not add ID Counter: The Counter provided was not formatted correctly");
                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest,
                                    "Could not add ID Counter: The Counter provided was not formatted correctly"));
            }
            return Ok(_db.AddIDCounter(counter));
        }
        catch (ArgumentException ex)
        {
            // Only ArgumentException is translated here; its message goes into both the log and
            // the 400 body, so the caller sees the repository's wording.
            _logger.LogError("CountersController: Could not add ID Counter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not add ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Edit an existing ID Counter.
    /// </summary>
    /// <param name="counter"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpPut("", Name = "EditIDCounter")]
    public IActionResult EditIDCounter([FromBody] IDCounter counter)
    {
        _logger.LogDebug("CountersController: EditIDCounter");

        try
        {
            if (counter == null)
            {
                _logger.LogError("CountersController: Could not add ID Counter: The Counter provided was not formatted correctly");
                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not add ID Counter: The Counter provided was not formatted correctly"));
            }
            // Returns whatever the repository's EditIDCounter gives back. IdCounterManager uses
            // the same call to store a reset value.
            return Ok(_db.EditIDCounter(counter));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not edit ID Counter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not edit ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Delete an existing ID Counter.
    /// </summary>
    /// <param name="idCounterID"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpDelete("{idCounterID}", Name = "DeleteIDCounter")]
    public IActionResult DeleteIDCounter(int idCounterID)
    {
        _logger.LogDebug("CountersController: DeleteIDCounter");

        try
        {
            // The bool from the repository becomes the 200 body, so a false result still gives 200
            // OK.
            return Ok(_db.DeleteIDCounter(idCounterID));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not delete ID Counter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not delete ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Increment the value of an existing ID Counter.
    /// </summary>
    /// <param name="request"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Increment")]
    [HttpPut("increment", Name = "IncrementIDCounter")]
    public IActionResult IncrementIDCounter([FromBody] IDCounterIncrementRequest request)
    {
        _logger.LogDebug("CountersController: IncrementIDCounter");

        try
        {
            // The request goes to the repository without a null check; any ArgumentException it
            // raises becomes a 400.
            return Ok(_db.IncrementIDCounter(request));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not increment ID Counter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest,
                                "Could not increment ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Get the Timed Reset ID Counter.
    /// </summary>
    /// <param name="idCounterID"></param>
    /// <returns>The OK response.</returns>
    [HttpGet("timed/{idCounterID}", Name = "GetTimedResetIDCounter")]
    [ResponseCache(NoStore = true, Location = ResponseCacheLocation.None)]
    public IActionResult GetTimedResetIDCounter(int idCounterID)
    {
        _logger.LogDebug("CountersController: GetTimedResetIDCounter");
        // There is no try/catch here, so any exception from the lookup propagates out of the
        // action.
        return Ok(_db.GetTimedResetIDCounter(idCounterID));
    }

    /// <summary>
    /// Add a new Timed Reset ID Counter.
    /// </summary>
    /// <param name="timedResetIDCounter"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpPost("timed", Name = "AddTimedResetIDCounter")]
    public IActionResult AddTimedResetIDCounter([FromBody] TimedResetIDCounter timedResetIDCounter)
    {
        _logger.LogDebug("CountersController: AddTimedResetIDCounter");

        try
        {
            if (timedResetIDCounter == null)
            {
                _logger.LogError("CountersController: Could not add timed ID Counter: The Counter provided was not formatted correctly");
                return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not add timed ID Counter: The Counter provided was not formatted correctly"));
            }
            // Only the timed reset record in the body is passed on to the repository.
            return Ok(_db.AddTimedResetIDCounter(timedResetIDCounter));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not AddTimedResetIDCounter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not add timed reset ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Reset an existing ID Counter.
    /// </summary>
    /// <param name="id"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpPost("{id}/reset", Name = "ResetIDCounter")]
    public IActionResult ResetCounter(int id)
    {
        _logger.LogDebug("CountersController: ResetCounter");

        try
        {
            // The manager looks the counter up and archives its history under a
            // yyyy-MM-dd_CounterName name. It then sets CurrentValue back to 1, or, for a timed
            // counter, to OriginalValue while moving ResetDate on by a year or a month.
            var counter = _counterManager.ResetCounter(id);

            // Ok maps to 200 with the counter, and NotFound (no counter with that id) maps to 404.
            // Any other status maps to 400. The message is the first error, or null when the
            // result has none.
            return counter.Status switch
            {
                Ardalis.Result.ResultStatus.Ok => Ok(counter.Value),
                Ardalis.Result.ResultStatus.NotFound => NotFound(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.NotFound,
                                                            counter.Errors?.FirstOrDefault())),
                _ => BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest,
                    counter.Errors?.FirstOrDefault()))
            };
        }
        catch (ArgumentException ex)
        {
            // Covers ArgumentExceptions thrown before the manager returns a result, such as from
            // the repository calls made during archiving or editing.
            _logger.LogError("CountersController: Could not reset counter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not reset ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Edit Timed Reset ID Counter.
    /// </summary>
    /// <param name="counterModel"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpPut("timed", Name = "EditTimedResetIDCounter")]
    public IActionResult EditIDCounter([FromBody] IDCounterModel counterModel)
    {
        // This overload shares the EditIDCounter name with the plain edit but is bound to PUT
        // timed and takes an IDCounterModel carrying both the counter and its timed settings.
        _logger.LogDebug("CountersController: EditTimedResetIDCounter");

        try
        {
            // These are two separate calls: the base counter is edited first, then the timed
            // settings, and only the second result is returned. An ArgumentException from the
            // second call gives 400 after the first call has already returned.
            _db.EditIDCounter(counterModel.Counter);
            return Ok(_db.EditTimedResetIDCounter(counterModel.TimedResetIDCounter));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not EditTimedResetIDCounter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not edit timed reset ID Counter: " + ex.Message));
        }
    }

    /// <summary>
    /// Delete Timed Reset ID Counter.
    /// </summary>
    /// <param name="idCounterID"></param>
    /// <returns>The OK response.</returns>
    [Permission("IdCounters.Modify")]
    [HttpDelete("timed/{idCounterID}", Name = "DeleteTimedResetIDCounter")]
    public IActionResult DeleteTimedResetIDCounter(int idCounterID)
    {
        _logger.LogDebug("CountersController: DeleteTimedResetIDCounter");

        try
        {
            // The route value goes to DeleteTimedResetIDCounter unchanged, and its bool result is
            // returned as the 200 body.
            return Ok(_db.DeleteTimedResetIDCounter(idCounterID));
        }
        catch (ArgumentException ex)
        {
            _logger.LogError("CountersController: Could not DeleteTimedResetIDCounter: " + ex.Message);
            return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not delete timed reset ID Counter: " + ex.Message));
        }
    }
}
