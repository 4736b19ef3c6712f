/*
 * Builds a report of files still waiting in the input folders of jobs, or of routes when the
 * routing flag is set, and writes it as HTML or CSV. Generate picks one named job or route, or
 * every one sorted by name when the name matches none, and expands each folder path and its
 * placeholders before calling FolderToDataTable per folder. Each call appends one row to a shared
 * summary table passed by ref, which CreateSummary creates on first use, and returns a fresh
 * detail table of queued files. A single-target run keeps its detail table, but the all-targets
 * branch discards it so the report holds the summary alone.
 */
using System.Data;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Jobs;
using PriraTor.Core.Routing;
using PriraTor.DateAndTime;
using PriraTor.Environment;
using PriraTor.IO;
using PriraTor.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Auditing;

public class OutstandingWorkReport
{
    private readonly AppContext     _appContext;
    private readonly ILogger        _logger;
    
    public OutstandingWorkReport( AppContext app_context, ILogger logger )
    {
        _appContext = app_context;
        _logger = logger;
    }
    
    /// <summary>
    /// Returns a failed Result as soon as any folder scan fails, naming that job or route, and rows
    /// built for earlier items are dropped with the tables. Otherwise the result comes straight
    /// from the HTML or CSV writer.
    /// </summary>
    public Result Generate( string target_name, string report_path, ReportFileFormats report_output, bool generate_routing_report )
    {
	    DataTable? item_summary = null;
	    DataTable? item_details = null;
        
        var app_config = _appContext.AppConfig;
		var path_convert_factory = new PathSettingConverterFactory( _appContext );

		string report_title;

		if( !generate_routing_report )
		{
		    var path_convert = path_convert_factory.PathConverterForJobInputFolder();
		    var placeholder_replace_factory = new JobPlaceholderReplacerFactory( _appContext, _logger );
		    
		    // Any name not found, including an empty one, falls through to the branch that scans
		    // every job.
		    if( app_config.Jobs.ContainsName( target_name ) )
		    {
		        var job = app_config.Jobs[target_name];
		        
		        var placeholder_replace = placeholder_replace_factory.Create( job );
		        
		        // The setting is first expanded to a path, then this job's placeholders are
		        // replaced in the result; a folder that does not exist still yields a summary row
		        // with zero files.
		        var in_dir = placeholder_replace.Replace(
		            path_convert.ExpandPathSettingOrDefault( job.DefInputDirectory ) );
			    
		        // Jobs also skip *.bad files on top of their own delete pattern, and item_summary
		        // goes by ref so each call appends to the same table.
		        if( !FolderToDataTable( "Job",
		                job.Name,
		                in_dir,
		                job.MaximumFolderImportDepth,
		                job.FilesToImport ?? String.Empty, 
				        job.FilesToDelete ?? String.Empty,
				        "*.bad",
		                job.TreatUnsupportedFilesAs,
		                ref item_summary,
		                out item_details ) )
		        {
		            return Result.Fail( $"Failed to retrieve outstanding work report for Job '{job.Name}'" );
		        }
		    }
		    else
		    {
			    // include all jobs
			    var natural_string_comparer = new NaturalComparer();
			    
			    // Sorting with NaturalComparer fixes the order in which summary rows are appended.
			    var sorted_jobs = app_config.Jobs.OrderBy( j => j.Name, natural_string_comparer );
			    
			    foreach( var job in sorted_jobs )
		        {
		            var placeholder_replace = placeholder_replace_factory.Create( job );
		            
		            var in_dir = placeholder_replace.Replace(
		                path_convert.ExpandPathSettingOrDefault( job.DefInputDirectory ) );
				    
		            if( !FolderToDataTable( "Job",
		                    job.Name,
		                    in_dir,
		                    job.MaximumFolderImportDepth,
		                    job.FilesToImport ?? String.Empty, 
					        job.FilesToDelete ?? String.Empty,
					        "*.bad",
		                    job.TreatUnsupportedFilesAs,
		                    ref item_summary,
		                    out item_details ) )
		            {
		                return Result.Fail( $"Failed to retrieve outstanding work report for Job '{job.Name}'" );
		            }
		        }
			    
			    // don't output detail page
			    item_details = null; 
		    }
		}
		else
		{
		    // Routes also use the job input folder converter, but read their folder from
		    // SourcePath.
		    var path_convert = path_convert_factory.PathConverterForJobInputFolder();
		    var placeholder_replace_factory = new RoutePlaceholderReplacerFactory( _appContext, _logger );
		    
		    if( app_config.Routes.ContainsName( target_name ) )
		    {
		        var route = app_config.Routes[target_name];
		        
		        var placeholder_replace = placeholder_replace_factory.Create( route );

		        var in_dir = placeholder_replace.Replace(
		            path_convert.ExpandPathSettingOrDefault( route.SourcePath ) );
			    
		        // Routes skip both *.bad and *.db files in addition to their own delete pattern.
		        if( !FolderToDataTable( "Route",
		                route.Name,
		                in_dir,
		                route.MaximumFolderImportDepth,
		                route.FilesToImport ?? String.Empty, 
				        route.FilesToDelete ?? String.Empty,
		                "*.bad|*.db",
		                route.TreatUnsupportedFilesAs,
		                ref item_summary,
		                out item_details ) )
		        {
		            return Result.Fail( $"Failed to retrieve outstanding work report for Route '{route.Name}'" );
		        }
		    }
		    else
		    {
			    // include all routes
			    var natural_string_comparer = new NaturalComparer();

			    var sorted_routes = app_config.Routes.OrderBy( r => r.Name, natural_string_comparer );
			    
			    foreach( var route in sorted_routes )
		        {
		            var placeholder_replace = placeholder_replace_factory.Create( route );
		            
		            var in_dir = placeholder_replace.Replace(
		                path_convert.ExpandPathSettingOrDefault( route.SourcePath ) );
				    
		            if( !FolderToDataTable( "Route",
		                    route.Name,
		                    in_dir,
		                    route.MaximumFolderImportDepth,
		                    route.FilesToImport ?? String.Empty, 
					        route.FilesToDelete ?? String.Empty,
				            "*.bad|*.db",
		                    route.TreatUnsupportedFilesAs,
		                    ref item_summary,
		                    out item_details ) )
		            {
		                return Result.Fail( $"Failed to retrieve outstanding work report for Route '{route.Name}'" );
		            }
		        }
			    
			    // don't output detail page
			    item_details = null;
		    }
		}

		var report_dir = Path.GetDirectoryName( report_path );
		
		// A report path with no directory part gives an empty directory name and nothing is
		// created; otherwise missing folders are made before the writer opens the file.
		if( !string.IsNullOrEmpty( report_dir ) && !Directory.Exists( report_dir ) )
	        Directory.CreateDirectory( report_dir );

		if( generate_routing_report )
		     report_title = "PriraTor Routing - Work Outstanding Report";
		else report_title = "PriraTor - Work Outstanding Report";
		
		// Htm selects the HTML writer with the application's template path; every other format
		// goes to the CSV writer, whose second argument is true only for Csv.
		if( report_output == ReportFileFormats.Htm )
		{
	        var html_report = new HtmlOutstandingReport( report_path, 
	            ApplicationInstance.ApplicationFolders.ReportTemplatePath, 
	            report_title,
	            _logger );
	        
			// For all-target runs item_details is null here, so the writer gets only the summary.
			return html_report.Generate( item_summary, item_details );
		}
		
		var csv_report = new CsvOutstandingReport( report_path, 
		    report_output == ReportFileFormats.Csv, 
		    report_title,
		    _logger );
		        
		return csv_report.Generate( item_summary, item_details );
    }
    
	
    /// <summary>
    /// Scans one folder tree. A file is queued only if it matches files_to_import, matches neither
    /// files_to_delete nor files_to_ignore, and has a known type from its extension or from
    /// treat_unsupported_files_as. Every other file adds one to files_ignored. Any exception is
    /// logged and returned as false, which Generate turns into a failed Result.
    /// </summary>
    private bool FolderToDataTable( string item_type,
	                                string item_name,
	                                string folder_path,
	                                int max_search_depth,
	                                string files_to_import,
	                                string files_to_delete,
	                                string files_to_ignore,
	                                PriraTorFileType treat_unsupported_files_as,
	                                ref DataTable? folder_summary,
	                                out DataTable? folder_details )
    {
	    // Assigned before the try so the out parameter is set even when the scan throws.
	    folder_details = new DataTable( "Details" );

        try
        {
            // One timestamp serves the whole scan, so every Minutes Queued value is measured from
            // the same instant.
            var dt_now = DateTime.Now;
            
            // The variable named date_oldest collects the latest creation time, starting from a
            // low sentinel, while date_newest collects the earliest, starting ten years ahead.
            // CreateSummary receives them crosswise, so its oldest_date gets the earliest.
            var date_oldest = new DateTime(1900, 1, 1);
            var date_newest = dt_now.AddYears( 10 );

            long bytes_queued = 0;
            var files_ignored = 0;

            folder_details.Columns.Add( "File Name", typeof(string), null ).MaxLength = 255;
            folder_details.Columns.Add( "Folder Path", typeof(string), null ).MaxLength = 1024;
            folder_details.Columns.Add( "Date Created", typeof(DateTime) );
            folder_details.Columns.Add( "Minutes Queued", typeof(long) );
            folder_details.Columns.Add( "Size", typeof(string), null ).MaxLength = 255;
		    
            // A missing folder skips the scan, leaving zero rows, zero bytes and both sentinel
            // dates.
            if( Directory.Exists( folder_path ) )
            {
                // Files arrive folder by folder, each folder's files in creation-time order, down
                // to max_search_depth levels.
                var foldersFilesEnumerator =
                    new SimpleFileEnumerator( folder_path, max_search_depth );

                var files_list = foldersFilesEnumerator.EnumerateFiles();

                // Cycle files
                foreach( var file in files_list )
                {
                    // The include test runs first; a file that fails it is counted as ignored
                    // without checking the other patterns.
                    if( new Wildcard( files_to_import ).MatchesName( file.Name, true ) )
                    {
                        if( !new Wildcard( files_to_delete ).MatchesName( file.Name, true ) && 
                            !new Wildcard( files_to_ignore ).MatchesName( file.Name, true ) )
						{
						    var file_type = ImageTypeConverter.FromExtension( Path.GetExtension( file.Name ) );
						    
						    // An unknown extension takes the configured fallback type; if the
						    // fallback is itself Unknown, the file is counted as ignored.
						    if( file_type == PriraTorFileType.Unknown )
						    {
						        file_type = treat_unsupported_files_as;
						    }
						    
						    if( file_type != PriraTorFileType.Unknown )
						    {
								var new_row = folder_details.NewRow();
								new_row[ "File Name" ] = file.Name;
								new_row[ "Folder Path" ] = file.DirectoryName;
								
								var creation_time = file.CreationTime;
								
								new_row[ "Date Created" ] = creation_time;

			                    var time_in_folder = dt_now - creation_time;
								
								// Convert.ToInt32 rounds to the nearest minute with halves to
								// even, so a file created 150.5 minutes ago stores 150 and one
								// created 151.5 minutes ago stores 152.
								new_row[ "Minutes Queued" ] = Convert.ToInt32( time_in_folder.TotalMinutes );
								// Size is stored as formatted text, so the column sorts as text;
								// raw bytes are summed separately in bytes_queued for the summary.
								new_row[ "Size" ] = ByteFormatter.FormatValue(
								                        file.Length, ByteFormats.BestFit, "#,##0", "#,##0.0" );
								
								folder_details.Rows.Add( new_row );
			
								date_oldest = DateUtil.DateMax( date_oldest, creation_time );
					            date_newest = DateUtil.DateMin( date_newest, creation_time );
			
								bytes_queued += file.Length;
						    }
						    else
						    {
					        	files_ignored += 1;
						    }
						}
                        else
					    {
                            files_ignored += 1;
					    }
                    }
                    else
                    {
                        files_ignored += 1;
                    }
                }
            }
            
            // Rows.Count equals the number of queued files, since exactly one row is added per
            // queued file.
            return CreateSummary( ref folder_summary, item_type, item_name, folder_details.Rows.Count,
                                  date_newest, date_oldest, bytes_queued, files_ignored );
        }
        catch( Exception ex )
        {
            _logger.LogError( "{ex}", ex );
        }
        
        return false;
    }

    /// <summary>
    /// Appends one row for a job or route to the shared summary table. The first call creates the
    /// table and names its first column from item_type, as Job Name or Route Name. Exceptions are
    /// logged and return false.
    /// </summary>
    private bool CreateSummary( ref DataTable? folder_summary, 
        string item_type, 
        string item_name,
        int    file_count, 
        DateTime oldest_date, 
        DateTime newest_date,
        long total_size, 
        int files_ignored )
    {
        try
        {
            if( folder_summary == null )
            {
                folder_summary = new DataTable( "Summary" );

                folder_summary.Columns.Add( item_type + " Name", typeof(string), null ).MaxLength = 255;
                folder_summary.Columns.Add( "Files Queued", typeof(int) );
                folder_summary.Columns.Add( "Oldest File Date", typeof(DateTime) );
                folder_summary.Columns.Add( "Newest File Date", typeof(DateTime) );
                folder_summary.Columns.Add( "Total Size", typeof(string), null ).MaxLength = 255;
                folder_summary.Columns.Add( "Files Ignored", typeof(int) );
            }

            var new_row = folder_summary.NewRow();

            new_row[ item_type + " Name" ] = item_name;
				
            new_row[ "Files Queued" ] = file_count;

            // When no file was queued, the newest date still holds the low sentinel, so both date
            // cells stay DBNull rather than showing sentinel values.
            if( newest_date > new DateTime( 1900, 1, 1 ) )
            {
	            new_row[ "Oldest File Date" ] = oldest_date;
	            new_row[ "Newest File Date" ] = newest_date;
            }
				
            // Total bytes use the same best-fit formatting as each detail row's size.
            new_row[ "Total Size" ] = ByteFormatter.FormatValue(
                                        total_size, ByteFormats.BestFit, "#,##0", "#,##0.0" );
            
            new_row[ "Files Ignored" ] = files_ignored;
            
            folder_summary.Rows.Add( new_row );
                
            return true;
        }
        catch( Exception ex )
        {
            _logger.LogError( "{ex}", ex );
        }
        
        return false;
    }
}
