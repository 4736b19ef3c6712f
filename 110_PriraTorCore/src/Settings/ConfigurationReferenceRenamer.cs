/*
 * Carries the rename of a configured item (connection profile, job, KFI, upload, route, report or
 * barcode template) to every place in an ApplicationConfiguration that refers to it, changing the
 * configuration in place. Each public method walks the collections that can hold such a reference,
 * matches references by uid (and in some places by the old name), writes the new name and counts
 * each change in a RenameInfo. Several methods end by calling RenameReferencesOnButtons for their
 * button type and combining both results. Exceptions are logged and returned as an error result.
 */
#nullable enable

using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings;

public class ConfigurationReferenceRenamer
{
	/// <summary>
	/// Alias profiles are matched by uid alone, while references nested in jobs, KFIs, uploads and
	/// routes go through the local function below, which also accepts a match on the old name.
	/// Unlike most of the other methods, this one does not touch job buttons.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameConnectionProfileReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		// Declared outside the try so that the local function at the end of the method, which lies
		// outside the try block, can capture it.
		RenameInfo info;
		try
		{
			info = new RenameInfo();

			var connection_profiles = app_config.ConnectionProfiles;
			var job_configurations = app_config.Jobs;
			var kfi_configurations = app_config.Kfis;
			var upload_configurations = app_config.Uploads;
			var route_configurations = app_config.Routes;

			foreach (var c in connection_profiles)
			{
				// The null-forgiving operator relies on AliasOf being set for every profile of
				// this type. uid.Equals here is an ordinal, case-sensitive comparison.
				if (c.Type == ConnectionTypes.AliasOfPriraTorWeb && uid.Equals(c.AliasOf!.Uid))
				{
					// The with expression builds a new record that keeps the uid and changes only
					// the name, so the property must be reassigned.
					c.AliasOf = c.AliasOf with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var j in job_configurations)
			{
				j.ImportFileConnectorProfiles.ForEach(p => ChangeConnectionProfileReferenceName(p.ConnectionProfileReference));
				j.ImportFolderConnectorProfiles.ForEach(p => ChangeConnectionProfileReferenceName(p.ConnectionProfileReference));
				ChangeConnectionProfileReferenceName(j.OutputConnectionProfileReference);
			}

			foreach (var k in kfi_configurations)
			{
				ChangeConnectionProfileReferenceName(k.ConnectionProfileReference);
				// Flattens the grid input documents of all fields so that each one's profile
				// reference is checked.
				foreach (var g in k.Fields.SelectMany(f => f.GridInputDocuments))
				{
					ChangeConnectionProfileReferenceName(g.ConnectionProfileReference);
				}
			}

			foreach (var u in upload_configurations)
			{
				ChangeConnectionProfileReferenceName(u.ConnectionProfileReference);
			}

			foreach (var r in route_configurations)
			{
				r.ImportFolderConnectorProfiles.ForEach(p => ChangeConnectionProfileReferenceName(p.ConnectionProfileReference));
				foreach (var c in r.RoutingRules.SelectMany(r => r.OutputConnectorProfiles))
				{
					ChangeConnectionProfileReferenceName(c.ConnectionProfileReference);
				}
			}

			// Renames already applied stay in the configuration even if a later step throws and
			// the catch returns an error.
			return SuccessResult.FromInfo(info);
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}

		// Example: old_name "Inbox", uid "A1"; a reference with Name "INBOX" and any uid is
		// renamed because names compare case-insensitively. An unassigned reference, or one with
		// UseDynamicName set, is never changed, even if its uid matches.
		void ChangeConnectionProfileReferenceName(ConnectionProfileReference connection_profile_reference)
		{
			if (connection_profile_reference.IsAssigned && connection_profile_reference.UseDynamicName == false
				&& (string.Equals(connection_profile_reference.Uid, uid, StringComparison.CurrentCultureIgnoreCase)
					|| string.Equals(connection_profile_reference.Name, old_name, StringComparison.CurrentCultureIgnoreCase)))
			{
				connection_profile_reference.Name = new_name;
				info.RenamedCount++;
			}
		}
	}

	/// <summary>
	/// Updates cascaded jobs, the two KFI exception-job lists and job reports, then job buttons of
	/// type Job.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameJobReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var job_configurations = app_config.Jobs;
			var kfi_configurations = app_config.Kfis;
			var report_configurations = app_config.Reports;

			foreach (var j in job_configurations)
			{
				if (uid.Equals(j.CascadedJob.Uid))
				{
					j.CascadedJob = j.CascadedJob with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var k in kfi_configurations)
			{
				// FindIndex returns only the first match, or -1, so at most one entry per list is
				// renamed. These list lookups ignore case, unlike the uid.Equals checks.
				var index1 = k.DataExceptionJobs.FindIndex(r => string.Equals(r.Uid, uid, StringComparison.InvariantCultureIgnoreCase));
				if (index1 > -1)
				{
					// The new record must be stored back at the same index, or the list would keep
					// the old instance.
					k.DataExceptionJobs[index1] = k.DataExceptionJobs[index1] with { Name = new_name };
					info.RenamedCount++;
				}
				var index2 = k.RegoExceptionJobs.FindIndex(r => string.Equals(r.Uid, uid, StringComparison.InvariantCultureIgnoreCase));
				if (index2 > -1)
				{
					k.RegoExceptionJobs[index2] = k.RegoExceptionJobs[index2] with { Name = new_name };
					info.RenamedCount++;
				}
			}

			// If a report exists for this job, check if the job name was used in the report
			foreach (var r in report_configurations)
			{
				// isForJob separates job reports from route reports; RenameRouteReferences handles
				// the other case.
				if(r.isForJob && uid.Equals(r.JobOrRouteUid))
				{
					r.JobOrRouteName = new_name;
					info.RenamedCount++;
				}
			}

			// Rename any job button references
			return SuccessResult.FromInfo(info).CombineWith(RenameReferencesOnButtons(app_config, JobButtonTypes.Job, old_name, new_name, uid, logger));
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	/// <summary>
	/// Matching here uses the uid alone; old_name is not read and no buttons are updated.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameKfiReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var job_configurations = app_config.Jobs;
			var kfi_configurations = app_config.Kfis;
			var upload_configurations = app_config.Uploads;
			var route_configurations = app_config.Routes;

			foreach (var j in job_configurations)
			{
				if (uid.Equals(j.Kfi.Uid))
				{
					j.Kfi = j.Kfi with { Name = new_name };
					info.RenamedCount++;
				}
				if (uid.Equals(j.DefaultKfi.Uid))
				{
					j.DefaultKfi = j.DefaultKfi with { Name = new_name };
					info.RenamedCount++;
				}
				// Only the first matching entry in AvailableKfis is renamed.
				var i = j.AvailableKfis.FindIndex(r => string.Equals(r.Uid, uid, StringComparison.InvariantCultureIgnoreCase));
				if (i > -1)
				{
					j.AvailableKfis[i] = j.AvailableKfis[i] with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var k in kfi_configurations)
			{
				if (uid.Equals(k.Kfi2.Uid))
				{
					k.Kfi2 = k.Kfi2 with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var u in upload_configurations)
			{
				if (uid.Equals(u.SourceKfi.Uid))
				{
					u.SourceKfi = u.SourceKfi with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var r in route_configurations)
			{
				if (uid.Equals(r.Kfi.Uid))
				{
					r.Kfi = r.Kfi with { Name = new_name };
					info.RenamedCount++;
				}
			}

			return SuccessResult.FromInfo(info);
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	/// <summary>
	/// Covers upload references in jobs, KFIs and routes, plus uploads chained to this one, then
	/// buttons of type UploadApproval.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameUploadReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var job_configurations = app_config.Jobs;
			var kfi_configurations = app_config.Kfis;
			var upload_configurations = app_config.Uploads;
			var route_configurations = app_config.Routes;

			foreach (var j in job_configurations)
			{
				if (uid.Equals(j.Upload.Uid))
				{
					j.Upload = j.Upload with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var k in kfi_configurations)
			{
				if (uid.Equals(k.Upload.Uid))
				{
					k.Upload = k.Upload with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var u in upload_configurations)
			{
				if (uid.Equals(u.ChainToUpload.Uid))
				{
					u.ChainToUpload = u.ChainToUpload with { Name = new_name };
					info.RenamedCount++;
				}
			}

			foreach (var r in route_configurations)
			{
				if (uid.Equals(r.Upload.Uid))
				{
					r.Upload = r.Upload with { Name = new_name };
					info.RenamedCount++;
				}
			}

			return SuccessResult.FromInfo(info).CombineWith(RenameReferencesOnButtons(app_config, JobButtonTypes.UploadApproval, old_name, new_name, uid, logger));
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	/// <summary>
	/// Covers cascaded routes, recognition routes, route reports and the application-wide initial
	/// service route, then buttons of type QueueRoute.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameRouteReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var route_configurations = app_config.Routes;
			var report_configurations = app_config.Reports;

			foreach (var r in route_configurations)
			{
				if (uid.Equals(r.CascadedRoute.Uid))
				{
					r.CascadedRoute = r.CascadedRoute with { Name = new_name };
					info.RenamedCount++;
				}

				// Inside the lambda, r is a recognition-route entry, not the route from the loop.
				var ri = r.RecognitionRoutes.FindIndex(r => string.Equals(r.Uid, uid, StringComparison.InvariantCultureIgnoreCase));
				if (ri > -1)
				{
					r.RecognitionRoutes[ri] = r.RecognitionRoutes[ri] with { Name = new_name };
					info.RenamedCount++;
				}
			}

			// If a report exists for this route, check if the route name was used in the report
			foreach (var r in report_configurations)
			{
				if (r.isForJob == false && uid.Equals(r.JobOrRouteUid))
				{
					r.JobOrRouteName = new_name;
					info.RenamedCount++;
				}
			}

			// A single reference held at application level rather than inside a collection.
			if (uid.Equals(app_config.InitialServiceRoute.Uid))
			{
				app_config.InitialServiceRoute = app_config.InitialServiceRoute with { Name = new_name };
				info.RenamedCount++;
			}

			// Rename any job button references
			return SuccessResult.FromInfo(info).CombineWith(RenameReferencesOnButtons(app_config, JobButtonTypes.QueueRoute, old_name, new_name, uid, logger));
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	public static SuccessResult<RenameInfo> RenameReportReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var job_configurations = app_config.Jobs;

			// One reference object is built here, and every matching job is given this same
			// instance.
			var i_r_cfg = new NamedObjectReference<ReportConfiguration> { Name = new_name, Uid = uid };

			foreach (var j in job_configurations)
			{
				if (uid.Equals(j.AuditReport.Uid))
				{
					j.AuditReport = i_r_cfg;
					info.RenamedCount++;
				}
			}

			return SuccessResult.FromInfo(info).CombineWith(RenameReferencesOnButtons(app_config, JobButtonTypes.AuditReport, old_name, new_name, uid, logger));
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	/// <summary>
	/// Only the barcode print template reference on jobs is checked, then buttons of type
	/// EdrmsManageBarcode.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameBarcodeReferences(ApplicationConfiguration app_config, string old_name, string new_name, string uid, ILogger logger)
	{
		try
		{
			RenameInfo info = new RenameInfo();

			var job_configurations = app_config.Jobs;

			foreach (var j in job_configurations)
			{
				if (uid.Equals(j.EdrmsBarcodePrintTemplate.Uid))
				{
					j.EdrmsBarcodePrintTemplate = j.EdrmsBarcodePrintTemplate with { Name = new_name };
					info.RenamedCount++;
				}
			}

			// Rename any job button references
			return SuccessResult.FromInfo(info).CombineWith(RenameReferencesOnButtons(app_config, JobButtonTypes.EdrmsManageBarcode, old_name, new_name, uid, logger));
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
			return SuccessResult.FromError<RenameInfo>(ex);
		}
	}

	/// <summary>
	/// Has no try block of its own; an exception reaches the caller's catch when it is called from
	/// the methods above. A button matches if its ReferencedUid equals uid (ordinal) or its Name
	/// equals old_name ignoring case. Example: a button named "export" with no ReferencedUid,
	/// old_name "Export", gets the new name and the uid.
	/// </summary>
	public static SuccessResult<RenameInfo> RenameReferencesOnButtons(ApplicationConfiguration app_config, JobButtonTypes button_type, string old_name, string new_name, string uid, ILogger logger)
	{
		RenameInfo info = new RenameInfo();

		// search for button reference by guid, and in case that guid reference hasn't been set by searching by name
		var button_references = app_config.JobButtons.Buttons.Where(b => b != null && b.ButtonType == button_type &&
			(string.Equals(uid, b.ReferencedUid) || string.Equals(old_name, b.Name, StringComparison.CurrentCultureIgnoreCase)))
			.ToArray();

		// The matches are materialised with ToArray first, so their count is fixed before names
		// change and can be logged.
		foreach (var b in button_references)
		{
			b.Name = new_name; // rename any references on job buttons for this name
			// Setting the uid lets later renames find the button by uid even if its name no longer
			// matches.
			b.ReferencedUid = uid; // Add in the referenced guid
			info.RenamedCount++;
		}

		// Logs only when at least one button changed.
		if (button_references.Length > 0)
		{
			logger.LogInformation($"Renamed {button_references.Length} job button(s)");
		}

		return SuccessResult.FromInfo(info);
	}
}
