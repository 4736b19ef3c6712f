/*
 * Serves audit and reporting endpoints under api/v1/audit for callers that pass the Licensing.Read
 * permission check. The log listing reads straight from IAuditRepository. The report, statistics,
 * CSV and status calls are handed to LicenseReporting. Every action turns off response caching, so
 * each request gets current data. The JSON actions turn an ArgumentException into a 400 response
 * with an error body from ActionResultErrorHelper, while the CSV action catches any exception and
 * answers 404 with its message.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace PriraTor.AuthorityServer.Licensing.Controllers
{
  [ApiController]
  [Route("api/v1/audit")]
  [Permission("Licensing.Read")]
  public class AuditController : ControllerBase
  {
    private readonly ILogger _logger;
    private IAuditRepository _auditDB;
    private readonly LicenseReporting _licenseReporting;

    public AuditController(IAuditRepository _adb, LicenseReporting license_reporting, ILogger<AuditController> logger)
    {
      _logger             = logger;
      _auditDB            = _adb;
      _licenseReporting   = license_reporting;
    }

    [HttpGet("license-request-logs")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult GetLicenseRequestLogs()
    {
      _logger.LogDebug("AuditController: GetLicenseRequestLogs");

      try
      {
        // Sorts by Created descending so the newest request comes first, and builds the list
        // inside the try so an ArgumentException raised while enumerating the repository still
        // becomes a 400.
        var audit_logs =_auditDB.GetAll().OrderByDescending(log => log.Created).ToList();
        return Ok(audit_logs);
      }
      catch (ArgumentException ex)
      {
        _logger.LogError("AuditController: Could not get License Request logs: " + ex.Message);
        return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not get License Request logs: " + ex.Message));
      }
    }

    [HttpPost("license-request-logs/report")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult GetLicenseRequestLogReports([FromBody] LicenseReportRequest licenseReportRequest)
    {
      _logger.LogDebug("AuditController: GetLicenseRequestLogs");

      try
      {
        // The whole request body, including Take, is passed through, and LicenseReporting decides
        // how the date range and limit are applied.
        var audit_logs = _licenseReporting.GetLicenseLogReport(licenseReportRequest);
        return Ok(audit_logs);
      }
      catch (ArgumentException ex)
      {
        _logger.LogError("AuditController: Could not get License Request logs: " + ex.Message);
        return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not get License Request logs: " + ex.Message));
      }
    }

    [HttpPost("statistics")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public ActionResult<LicensesReport> GetLicenseRequestReport([FromBody] LicenseReportRequest licenseReportRequest)
    {
      _logger.LogDebug("AuditController: GetLicenseRequestReport");

      try
      {
        // Only the start and end dates reach the statistics call, so a Take value in the body has
        // no effect here.
        var license_report = _licenseReporting.GetLicenseLogStatistics(licenseReportRequest.StartDate, licenseReportRequest.EndDate);
        return Ok(license_report);
      }
      catch (ArgumentException ex)
      {
        _logger.LogError("AuditController: Could not get License Request report: " + ex.Message);
        return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not get License Request report: " + ex.Message));
      }
    }


    [HttpGet("report/csv")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult GetReportCSV(string startDate, string endDate, string take)
    {
      _logger.LogDebug("GetReportCSV");

      try
      {
        // DateTime.Parse uses the server's current culture, so a day/month string can be read
        // either way depending on locale; a missing or unparsable date throws and ends in the 404
        // below.
        DateTime startDateTime            = DateTime.Parse(startDate);
        DateTime endDateTime              = DateTime.Parse(endDate);

        var licenseReportRequest          = new LicenseReportRequest();
        licenseReportRequest.StartDate    = startDateTime;
        licenseReportRequest.EndDate      = endDateTime;
        // Convert.ToInt32 returns 0 when take is omitted (null) and throws on non-numeric text,
        // which also leads to the 404.
        licenseReportRequest.Take         = Convert.ToInt32(take);

        return Content(_licenseReporting.GetReportCSV(licenseReportRequest), "text/csv", Encoding.Default);
      }
      catch (Exception ex)
      {
        // Catches every exception type, not only ArgumentException, so parse errors and reporting
        // failures alike become a 404 carrying the exception text.
        return NotFound("Could not create report. Exception: " + ex.Message);
      }
    }

    [HttpGet("status")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult GetAuditStatus()
    {
      _logger.LogDebug("AuditController: GetAuditStatus");

      try
      {
        var status = _licenseReporting.GetAuditStatus();
        return Ok(status);
      }
      catch (ArgumentException ex)
      {
        _logger.LogError("AuditController: Could not get audit status: " + ex.Message);
        return BadRequest(ActionResultErrorHelper.CreateErrorResponse(HttpStatusCode.BadRequest, "Could not get audit status: " + ex.Message));
      }
    }
  }
}
