/*
 * Maintains one SFTP session on top of SSH.NET and offers listing, upload, download and delete
 * operations that mostly report failures as result objects. Connect builds authentication methods
 * from the options and tries to connect up to five times with growing pauses. On success it wraps
 * the client in an SftpWithRetry stored in _sftp, which every other operation uses. Each operation
 * first requires that session to exist, then catches errors and logs them; when the error shows
 * the link dropped, it disconnects, so later calls fail until Connect runs again. Batch downloads
 * pick names from the current directory listing, download them one by one, then delete the
 * matching cleanup files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Sftp.Library.Models;
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace PriraTor.Connectors.Sftp.Library;

internal sealed class SftpClient : ISftpClient, IDisposable
{
    /// <summary>
    /// Null until a Connect succeeds, and null again after Disconnect; EnsureSftpConnection checks
    /// it.
    /// </summary>
    private SftpWithRetry _sftp;
    private readonly ILogger _logger;
	private string _serverUrl;
	
    private string _loggedInUserName;
    private bool _isDisposed;

    public string ServerUrl => _serverUrl ?? string.Empty;

    public string LoggedInUserName => _loggedInUserName ?? string.Empty;
    
    public bool IsConnected => _sftp?.IsConnected == true;
    
    public SftpClient(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The key is parsed from the opened stream while the using blocks are open; the file is closed
    /// when this method returns.
    /// </summary>
    private IPrivateKeySource LoadPrivateKey( string file_path, string passphrase )
    {
        using ( var key_stream = File.OpenRead(file_path) )
        {
            using ( var stream_reader = new StreamReader( key_stream ) )
            {
                return new PrivateKeyFile( key_stream, passphrase );
            }
        }
    }
    
    /// <summary>
    /// Methods are offered in this order: private key if a key file is set, password if one is set,
    /// and keyboard-interactive always. HandleAuthenticationRequest answers the
    /// keyboard-interactive prompts using the same options.
    /// </summary>
    private ConnectionInfo CreateConnectionInfo(ConnectionOptions options)
    {
        var authentication_methods = new List<AuthenticationMethod>();

        if (!string.IsNullOrEmpty(options.KeyFile))
        {
            _logger.LogDebug("Adding private key authentication. Username={Username}", options.Username);

            IPrivateKeySource private_key = LoadPrivateKey(options.KeyFile, options.Passphrase);
            
            authentication_methods.Add(new PrivateKeyAuthenticationMethod(options.Username, private_key));
        }
        
        if (!string.IsNullOrEmpty(options.Password))
        {
            _logger.LogDebug("Adding password authentication. Username={Username}", options.Username);
            authentication_methods.Add(new PasswordAuthenticationMethod(options.Username, options.Password));
        }

        var keyboard_authentication = new KeyboardInteractiveAuthenticationMethod(options.Username);
        // The handler captures options so the prompt is answered with the password passed to this
        // Connect call.
        keyboard_authentication.AuthenticationPrompt += (s, e) =>
                                                {
                                                    HandleAuthenticationRequest(e, options);
                                                };

        _logger.LogDebug("Adding keyboard interactive authentication. Username={Username}", options.Username);
        authentication_methods.Add(keyboard_authentication);


        var connection_info = new ConnectionInfo(options.Server, 
                                                 options.Port, 
                                                 options.Username,
                                                 authentication_methods.ToArray());

        return connection_info;
    }

    public SftpClientResult Connect(ConnectionOptions options)
    {
        // Declared outside the try so the catch can dispose a client that was created but then
        // failed with an exception other than SshException.
        Renci.SshNet.ISftpClient client = null;

        try
        {
            // Stored before connecting, so ServerUrl and LoggedInUserName reflect the latest
            // attempt even when it fails.
            _serverUrl = options.Server;
            _loggedInUserName = options.Username;

            // Any earlier session is closed and dropped first, so a failed Connect leaves no
            // usable session.
            Disconnect();
            
            _logger.LogInformation("Configuring connection info");

            // The same client object is reused for every attempt.
            client = new Renci.SshNet.SftpClient(CreateConnectionInfo(options));

            // Makes five attempts, i = 0 to 4. Before attempts 1 to 4 the thread sleeps 3 × i
            // seconds, so 3, 6, 9 and 12 seconds, or 30 seconds in total when all attempts fail.
            for (int i = 0; i <= 4; i++)
            {
                if (i > 0)
                {
                    int seconds = 3 * i;

                    _logger.LogInformation("Suspending thread for {Seconds} seconds", seconds);

                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
                }

                var r = this.TryConnectCore(client, options);
                if (r.IsSuccess)
                {
                    // The session becomes visible to the other operations only at this point.
                    _sftp = new SftpWithRetry(client, _logger);
                    return SftpClientResult.Ok();
                }
                // After the fifth failed attempt, the last failure result, carrying the
                // SshException message, is returned.
                if (i >= 4)
                {
                    return r;
                }
            }
            return SftpClientResult.Ok();
        }
        catch (Exception ex)
        {
            // Reached by exceptions other than SshException, from key loading, ConnectionInfo
            // creation or a connect attempt; such an exception ends the retry loop at once.
            _logger.LogWarning("Connect failed. Error={ex}", ex);

            client?.Dispose();
            return SftpClientResult.Fail(ex.Message);
        }
    }

    private void HandleAuthenticationRequest(AuthenticationPromptEventArgs request, ConnectionOptions options)
    {
        foreach (AuthenticationPrompt prompt in request.Prompts)
        {
            _logger.LogDebug("Received authentication prompt '{Prompt}'", prompt.Request);

            // Prompts starting with "password", in any case, get options.Password or an empty
            // string; other prompts are left without a response.
            if (prompt.Request.StartsWith("password", StringComparison.InvariantCultureIgnoreCase))
            {
                prompt.Response = options.Password ?? string.Empty;
            }
            else
            {
                _logger.LogWarning("Authentication prompt '{Prompt}' is unhandled", prompt.Request);
            }
        }
    }

    /// <summary>
    /// Only SshException becomes a failed result here; other exceptions propagate to Connect's
    /// catch.
    /// </summary>
    private SftpClientResult TryConnectCore(Renci.SshNet.ISftpClient client, ConnectionOptions options)
    {
        try
        {
            _logger.LogInformation("Attempting to connect to server {Server:l}:{Port}", options.Server, options.Port);

			client.Connect();

			_logger.LogInformation("KeyExchangeAlgorithm={0} ClientHmacAlgorithm={1}", client.ConnectionInfo.CurrentKeyExchangeAlgorithm, client.ConnectionInfo.CurrentClientHmacAlgorithm);
			

			return SftpClientResult.Ok();
        }
        catch (SshException ex)
        {
            _logger.LogWarning("Connect failed. Ex={Exception}", ex);

            // A partly opened connection is disconnected so the next attempt starts clean. If that
            // disconnect fails, the failure is logged with the original exception and otherwise
            // ignored.
            try
            {
                if (client.IsConnected)
                {
                    _logger.LogWarning("Disconnecting incomplete connection to server");
                    client.Disconnect();
                    _logger.LogDebug("Disconnected");
                }
            }
            catch
            {
                _logger.LogWarning("Disconnect incomplete connection failed. Ex={Exception}", ex);
            }
            return SftpClientResult.Fail(ex.Message);
        }
    }


    /// <summary>
    /// Exceptions during disconnect or dispose are swallowed, so callers such as Connect and
    /// HandleException do not fail here.
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if (_sftp != null)
            {
                if (_sftp.IsConnected)
                {
                    _logger.LogInformation("Disconnecting SFTP session");
                    _sftp.Disconnect();
                }
                _sftp.Dispose();
            }
            _sftp = null;
        }
        catch (Exception )
        {
            // ignored for the moment
        }
    }

    /// <summary>
    /// Turns a folder path into the absolute, slash-terminated form used for CurrentDirectory and
    /// for building file paths by concatenation. Backslashes are converted only when the path has
    /// no forward slash, so "in\new" becomes "/in/new/", while "a\b/c" keeps its backslash and
    /// becomes "/a\b/c/". Null or empty yields "/".
    /// </summary>
    private string CleanseFolderPath(string folder_path)
    {
            
        folder_path = folder_path ?? "";
            
        if (folder_path.Contains("\\") && !folder_path.Contains("/"))
        {
            folder_path = folder_path.Replace("\\", "/");
        }
            
        // For example, "//in///new" becomes "/in/new" before the leading and trailing checks.
        folder_path = Regex.Replace(folder_path, @"/+", "/");  // replace multiple slashes with a single slash

        if (!folder_path.StartsWith("/"))
        {
            folder_path = "/" + folder_path;
        }
            
        if (!folder_path.EndsWith("/"))
        {
            folder_path = folder_path + "/";
        }

        return folder_path;
    }

    [MemberNotNull( nameof(_sftp) )]
    private void EnsureSftpConnection()
    {
        if (_sftp == null)
        {
            throw new InvalidOperationException("SFTP connection has not been established yet");
        }
    }

        
        
        
    public SftpClientResult<List<FtpNode>> GetFolderChildren(string folder_path)
    {
        EnsureSftpConnection();

        try
        {
            _logger.LogInformation("Setting CurrentDirectory = " + folder_path);
            
            // The listing target is chosen by changing the current directory, which stays set on
            // the session afterwards.
            _sftp.CurrentDirectory = CleanseFolderPath(folder_path);

            _logger.LogInformation("Querying FTP files and directories");

            List<Renci.SshNet.Sftp.ISftpFile> file_list = _sftp.GetDirectoryListing();
            // Only the "." and ".." entries are removed; subdirectories and symbolic links stay in
            // the result.
            file_list.RemoveAll(i => i.Name == "."); // remove the "." folder from the list
            file_list.RemoveAll(i => i.Name == ".."); // remove the ".." folder from the list

            return SftpClientResult<List<FtpNode>>.Ok(file_list.Select(FtpNodeFromFtpFileInfo).ToList());
        }
        catch (Exception ex)
        {
            HandleException( ex );
            return SftpClientResult<List<FtpNode>>.Fail(ex.Message);
        }
    }

    private FtpNode FtpNodeFromFtpFileInfo(Renci.SshNet.Sftp.ISftpFile item)
    {
        return new FtpNode
               {
                   Name = item.Name
                 , Size = item.Length
                 , DateModified = item.LastWriteTime
                 , IsDirectory = item.IsDirectory
                 , IsSymbolicLink = item.IsSymbolicLink
                 , Path = item.FullName
               };
    }
        
    /// <summary>
    /// Creates missing folders one level at a time, moving the current directory along the path.
    /// For "/a/b" it sets "/" and checks "a", then sets "/a/" and checks "b", creating each missing
    /// name relative to the current directory. It stops with a failed result at the first folder
    /// that cannot be created.
    /// </summary>
    private SftpClientResult EnsureDirectoryExists(SftpPath folder_path)
    {
        EnsureSftpConnection();

        _logger.LogInformation("Ensuring directory '{Path}' exists", folder_path.Path);
            
        // A full-path check first skips the walk when the folder already exists.
        if (_sftp.DirectoryExists(folder_path.Path))
        {
            _logger.LogDebug("Found existing directory '{Path}'", folder_path.Path);
            return SftpClientResult.Ok();
        }

        _logger.LogInformation("Directory '{Path}' not found", folder_path.Path);

        string next_directory = "/";

        foreach (string directory_name in folder_path.Segments)
        {
            _logger.LogInformation("Setting current directory: {directory}", next_directory);
            _sftp.CurrentDirectory = next_directory;
            _logger.LogInformation("Checking if directory '" + directory_name + "' exists");

            if (!_sftp.DirectoryExists(directory_name))
            {
                string create_directory_path = next_directory + directory_name;
                _logger.LogInformation("Creating directory " + create_directory_path);
                if (!_sftp.CreateDirectory(directory_name).IsSuccess)
                {
                    _logger.LogWarning("The specified path does not exist or can't be created");
                    return SftpClientResult.Fail("The specified path does not exist or can't be created");
                }
            }

            next_directory = next_directory + directory_name + "/";
        }

        return SftpClientResult.Ok();
    }

        
    
    public SftpClientResult UploadFile(string file_path, string upload_folder)
    {
        EnsureSftpConnection();

        try
        {
            // ensure we use forward slashes so the path is normalised to use the leading / and consistent separators
            SftpPath upload_folder_path = !String.IsNullOrEmpty(upload_folder) ?
                                              SftpPath.Normalise( upload_folder ) :
                                              SftpPath.Root;
				
            // The target folder, for example "in\out" normalised to "/in/out", is created if
            // needed before uploading. An empty folder name means the root.
            SftpClientResult create_directory_result = EnsureDirectoryExists(upload_folder_path);
            if ( !create_directory_result.IsSuccess )
            {
                return create_directory_result;
            }

				
            string local_filename = Path.GetFileName(file_path);
            // The remote name is the local file name only, so a local x.csv uploaded to "/in/out"
            // goes to "/in/out/x.csv".
            var qualified_remote_path = upload_folder_path.Append(local_filename);
				
            _logger.LogInformation("Upload file '{LocalFile}' to '{RemoteFile}'", file_path, qualified_remote_path.Path);

            var result = _sftp.UploadFile(file_path, qualified_remote_path.Path);

			if (result.IsSuccess)
            {
				_logger.LogInformation("Upload file completed");
			}

			return result;
        }
        catch (SshException ex)
        {
            HandleException( ex );
            return SftpClientResult.Fail(ex.Message);
        }
    }
    
    
    /// <summary>
    /// Compares the remote modification date with the local clock, so a file dated 10:00:00 counts
    /// as in use until 10:00:30.
    /// </summary>
    private bool FileIsInUse( string remote_file_path )
    {
        EnsureSftpConnection();
        
        return _sftp.GetFileDate(remote_file_path) > (DateTime.Now.AddSeconds(-30)); // if the file is less than 30 seconds old, don't download it - it may not have finished writing to the FTP folder
    }
        
    public SftpClientResult<bool> DirectoryExists( string directory )
    {
        EnsureSftpConnection();

        try
        {
            return SftpClientResult<bool>.Ok(_sftp.DirectoryExists(directory));
        }
        catch (Exception ex)
        {
            HandleException( ex );
            return SftpClientResult<bool>.Fail(ex.Message);
        }
    }
    /// <summary>
    /// Ensures that a remote directory is created in SFTP
    /// </summary>
    /// <param name="remote_directory_path">Path to be checked / created (separator: "/")</param>
    /// <returns><seealso cref="SftpClientResult"/></returns>
    public SftpClientResult CreateDirectory( string remote_directory_path )
    {
        EnsureSftpConnection();

        try
        {
            return _sftp.CreateDirectory(remote_directory_path);
        }
        catch (Exception ex)
        {
            HandleException( ex );
            return SftpClientResult.Fail(ex.Message);
        }
    }
        
    /// <summary>
    /// Downloads one file into output_directory and returns the local path. The local name is the
    /// part after the last "/", or the whole path if there is none, with invalid characters
    /// removed. An existing local file of that name is not overwritten; a versioned path is used
    /// instead. Files changed in the last 30 seconds are refused.
    /// </summary>
    public SftpClientResult<string> DownloadFile(string remote_file_path, string output_directory, bool delete_server_file)
    {
        EnsureSftpConnection();

        try
        {
            string local_filename = remote_file_path.Substring(remote_file_path.LastIndexOf("/") + 1);
            local_filename = new InvalidCharacters(_logger).RemoveFromFilename(local_filename);
            string local_file_path = Path.Combine(output_directory, local_filename);

            if (File.Exists(local_file_path))
            {
                local_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(local_file_path, 0);
                _logger.LogInformation($"Downloading FTP file {remote_file_path} to {local_file_path} as a local file already exists with the same name");
            }

            if (!FileIsInUse(remote_file_path))
            {
                var remote_file_size = _sftp.GetFileSize(remote_file_path);
                _logger.LogInformation($"Downloading FTP file {remote_file_path} binrary data, size = {ByteFormatter.FormatValue((int)remote_file_size, ByteFormats.Auto, "#,##0", "#,##0.0")}");
						
                _sftp.DownloadFile(local_file_path, remote_file_path);
						
                // The remote file is deleted only after the download. If that delete fails, the
                // local copy is removed too, so the file remains only on the server and the call
                // fails.
                if (delete_server_file)
                {
                    _logger.LogInformation("Deleting FTP file - " + remote_file_path);

                    var delete_result = DeleteFile(remote_file_path);
                    if (!delete_result.IsSuccess)
                    {
                        _logger.LogWarning("Failed to deleting FTP file " + remote_file_path + ", Error = " + delete_result.ErrorMessage);
                        _logger.LogInformation("Removing local copy of file " + local_file_path);
                        new LoggedSafeFileDeleter(_logger).Delete(local_file_path);
                        return SftpClientResult<string>.Fail(delete_result.ErrorMessage);
                    }
                }

                return SftpClientResult<string>.Ok(local_file_path);
            }
            else
            {
                _logger.LogInformation("Not downloading FTP file " + remote_file_path + ", it appears to have changed recently");
                return SftpClientResult<string>.Fail("Not downloading FTP file " + remote_file_path + ", it appears to have changed recently");
            }
        }
        catch (Exception ex)
        {
            HandleException( ex );

            return SftpClientResult<string>.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Sets the current directory to remote_folder_path, picks names with GetDownloadFilenames,
    /// downloads each file, then deletes the cleanup list. The first failed download or delete ends
    /// the call with a failure. Files handled before that point stay downloaded, and when
    /// delete_server_file is set they also stay removed from the server.
    /// </summary>
    public SftpClientResult<List<string>> DownloadFiles(string remote_folder_path, string? download_matching_wildcards, string? delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit)
        {
            EnsureSftpConnection();
            
            try
            {
                _logger.LogInformation("Setting CurrentDirectory = " + remote_folder_path);

                _sftp.CurrentDirectory = CleanseFolderPath(remote_folder_path);

                if (!GetDownloadFilenames(download_matching_wildcards, delete_matching_wildcards, file_count_limit, out List<string> files_to_download, out List<string> files_to_delete))
                {
                    return SftpClientResult<List<string>>.Fail("Unable to get filenames from FTP directory");  // error has alrteady been logged
                }

                List<string> downloaded_files = new List<string>(files_to_download.Count());   // newly downloaded files

                for (int i = 0; i < files_to_download.Count(); i++)
                {
                    string file_name = files_to_download[i];

                    // CurrentDirectory is read back from the session and cleansed to build the
                    // full path, for example "/in/" + "a.csv".
                    string remote_file_path = CleanseFolderPath(_sftp.CurrentDirectory) + file_name;

                    var downloaded_file = DownloadFile(remote_file_path, output_directory, delete_server_file);

                    if (downloaded_file.IsSuccess)
                    {
                        downloaded_files.Add(downloaded_file.Value);
                    }
                    else
                    {
                        return SftpClientResult<List<string>>.Fail(downloaded_file.ErrorMessage);
                    }
                }

                // Cleanup deletions run only after every download has succeeded.
                for (int i = 0; i < files_to_delete.Count(); i++)
                {
                    string file_name = files_to_delete[i];

                    string remote_file_path = CleanseFolderPath(_sftp.CurrentDirectory) + file_name;

                    bool deleted_file = this.DeleteFileIfNotInUse( remote_file_path );
                    
                    if( !deleted_file )
                    {
                        return SftpClientResult<List<string>>.Fail("Unable to delete FTP file " + remote_file_path);
                    }
                }

                return SftpClientResult<List<string>>.Ok(downloaded_files);
            }
            catch (Exception ex)
            {
                HandleException( ex );

                return SftpClientResult<List<string>>.Fail(ex.Message);
            }
        }

    /// <summary>
    /// Sorts plain files from the current directory listing into a download list and a delete list,
    /// skipping directories, symbolic links and files changed in the last 30 seconds. A file
    /// matching the download wildcard goes only to the download list, even if it also matches the
    /// delete wildcard. Both lists hold the original names, while matching uses the cleaned names.
    /// Returns false, with the error logged, if listing or matching throws.
    /// </summary>
    private bool GetDownloadFilenames(string? download_matching_wildcards, 
                                      string? delete_matching_wildcards, 
                                      int file_count_limit, 
                                      out List<string> files_to_download, 
                                      out List<string> files_to_delete)
        {
            EnsureSftpConnection();
            files_to_download = new List<string>();
            files_to_delete = new List<string>();
            
        try
        {
            if (string.IsNullOrEmpty(download_matching_wildcards))
            {
                // A null or empty download pattern means "*.*".
                download_matching_wildcards = "*.*";
            }

            List<Renci.SshNet.Sftp.ISftpFile> all_remote_files = _sftp.GetDirectoryListing();
            
            // A file_count_limit of 0 means no limit. Otherwise the scan stops once that many
            // downloads are chosen; with a limit of 2 it stops after the second match, so later
            // files are not checked for deletion either.
            for (int i = 0; i < all_remote_files.Count && (file_count_limit == 0 || files_to_download.Count() < file_count_limit); i++)
            {
                Renci.SshNet.Sftp.ISftpFile remote_file = all_remote_files[i];

                string remote_file_path = CleanseFolderPath(_sftp.CurrentDirectory) + remote_file.Name;
                   if (!remote_file.IsDirectory && !remote_file.IsSymbolicLink && !FileIsInUse(remote_file_path))
                {
                    string file_name = remote_file.Name;
									
                    string file_name_with_invalid_characters_removed = new InvalidCharacters(_logger).RemoveFromFilename(file_name);
									
                    if (new Wildcard(download_matching_wildcards).MatchesFilename(file_name_with_invalid_characters_removed,true))   // NOTE: must check if wildcard matches AFTER removing invalid filename characters
                    {
                        _logger.LogDebug($"Adding FTP file {file_name} to download filenames");
                        files_to_download.Add(file_name);
                    }
                    else if( new Wildcard(delete_matching_wildcards).MatchesFilename(file_name_with_invalid_characters_removed,true))   // NOTE: must check if wildcard matches AFTER removing invalid filename characters
                    {
                        _logger.LogDebug($"Adding FTP file {file_name} to delete filenames");
                        files_to_delete.Add(file_name);
                    }
                    else
                    {
                        _logger.LogDebug($"Not downloading or deleting FTP file {file_name}");
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            HandleException( ex );
            return false;
        }
    }

    /// <summary>
    /// Returns false instead of throwing, both for recently changed files and for errors.
    /// </summary>
    private bool DeleteFileIfNotInUse( string remote_file_path )
    {
        try
        {
            if (!FileIsInUse(remote_file_path))
            {
                return DeleteFile(remote_file_path).IsSuccess;
            }
            _logger.LogInformation("Not deleting SFTP file {RemoteFilePath}, it appears to have changed recently", remote_file_path);
            return false;
        }
        catch (Exception ex)
        {
            HandleException( ex );
            return false;
        }
    }
    private SftpClientResult DeleteFile(string remote_file_path)
        {
            EnsureSftpConnection();
            
            try
            {
                _logger.LogInformation("Deleting remote file {RemoteFilePath}", remote_file_path);

                var result = _sftp.DeleteFile(remote_file_path);

                if (result.IsSuccess)
                {
                    _logger.LogDebug("Successfully deleted remote file {RemoteFilePath}", remote_file_path);
                }
                else
                {
                    _logger.LogWarning("Delete FTP file {RemoteFilePath} failed, Error = {Exception}", remote_file_path, result.ErrorMessage);
                }
                return result;
            }
            catch (Exception ex)
            {
                HandleException( ex );

                return SftpClientResult.Fail(ex.Message);
            }
        }

    /// <summary>
    /// Every caught error is logged. A lost connection also drops the session, so later calls throw
    /// from EnsureSftpConnection until Connect succeeds again.
    /// </summary>
    private void HandleException(Exception ex)
    {
        _logger.LogWarning("{ex}", ex);
        
        if (IsConnectionLostException(ex))
        {
            _logger.LogDebug("Connection was lost, ensuring client is disconnected");
            this.Disconnect();
        }
    }

    /// <summary>
    /// Matches fixed, case-sensitive message fragments on the exception and, recursively, on each
    /// inner exception.
    /// </summary>
    private static bool IsConnectionLostException(Exception ex)
    {
        if (ex.Message.Contains("Connection Lost"))
        {
            return true;
        }

        if (ex.Message.Contains("Client not connected"))
        {
            return true;
        }

        if (ex.Message.Contains("connection was aborted"))
        {
            return true;
        }

        if (ex.Message.Contains("forcibly closed by the remote host"))
        {
            return true;
        }

        return ex.InnerException != null && IsConnectionLostException(ex.InnerException);
    }

    /// <summary>
    /// _isDisposed makes every Dispose call after the first do nothing.
    /// </summary>
    private void Dispose( bool disposing )
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                Disconnect();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose( true );
    }
}
