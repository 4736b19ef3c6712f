/*
 * Wraps an SSH.NET SFTP client so that file and directory calls are retried when they time out,
 * sleeping the calling thread between attempts. Calls that return a value go through the generic
 * retry, which lets other errors propagate. Calls with no value go through the Action retry, which
 * turns any SSH error into a failed SftpClientResult. The wrapper owns the client and disposes it
 * once.
 */
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Sftp.Library
{
    /// <summary>
    /// SSH.NET SFTP client wrapper that handles retrying SFTP operations that timeout.
    /// </summary>
    internal sealed class SftpWithRetry(Renci.SshNet.ISftpClient sftp, ILogger logger) : IDisposable
    {
        private readonly Renci.SshNet.ISftpClient _client = sftp;
        private readonly ILogger _logger = logger;
        private bool _isDisposed;

        /// <summary>
        /// Disconnect failures are logged and swallowed so teardown can continue.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _client.Disconnect();
            }
            catch (SshException ex)
            {
                _logger.LogWarning("Disconnect operation failed. Error = {Error}", ex.Message);
            }
        }

        public SftpClientResult CreateDirectory(string directory) => RetryOnOperationTimeout(() => _client.CreateDirectory(directory));

        public bool DirectoryExists(string directory) => RetryOnOperationTimeout(() => _client.Exists(directory));

        public string CurrentDirectory
        {
            get => _client.WorkingDirectory;
            // Uses the generic retry, so a non-timeout SSH error from ChangeDirectory propagates
            // to the caller.
            set => RetryOnOperationTimeout(() =>
            {
                _client.ChangeDirectory(value);
                return true;
            });
        }

        public List<ISftpFile> GetDirectoryListing()
        {
            // Ensure we don't capture `_client` - the value sent to SFTP may change in this scope while we are retrying
            var currentDirectory = _client.WorkingDirectory;

            return RetryOnOperationTimeout(() => _client.ListDirectory(currentDirectory).ToList());
        }

        public DateTime GetFileDate(string file_name) => RetryOnOperationTimeout(() => _client.GetLastWriteTime(file_name));

        /// <summary>
        /// Fetches the remote file's attributes and returns its length in bytes.
        /// </summary>
        public long GetFileSize(string file_name) => RetryOnOperationTimeout(() => _client.Get(file_name).Length);

        public SftpClientResult DeleteFile(string file_name) => RetryOnOperationTimeout(() => _client.DeleteFile(file_name));

        /// <summary>
        /// Each attempt creates or truncates the local file anew, so a retry overwrites whatever a
        /// timed-out attempt had written.
        /// </summary>
        public SftpClientResult DownloadFile(string local_file_path, string ftp_file_name) => RetryOnOperationTimeout(() =>
        {
            using var fs = File.Create(local_file_path);

            _client.DownloadFile(ftp_file_name, fs);
        });

        /// <summary>
        /// Each attempt reopens the local file, so a retry restarts the upload from the first byte.
        /// </summary>
        public SftpClientResult UploadFile(string local_file_path, string ftp_file_name) => RetryOnOperationTimeout(() =>
        {
            using var fs = File.OpenRead(local_file_path);

            _client.UploadFile(fs, ftp_file_name);
        });

        public bool IsConnected => _client.IsConnected;

        /// <summary>
        /// The counter is bumped before each attempt and a timeout is caught only while it is at
        /// most 5, so there are up to six attempts with sleeps of 3, 6, 9, 12 and 15 seconds (45 s
        /// in all); the sixth timeout, and any other exception, escape to the caller.
        /// </summary>
        private TResult RetryOnOperationTimeout<TResult>(Func<TResult> operation, [CallerMemberName] string method_name = null!)
        {
            var retry_count = 0;

            while (true)
                try
                {
                    retry_count++;

                    return operation();
                }
                catch (SshOperationTimeoutException) when (retry_count <= 5)
                {
                    var sleep_timespan = TimeSpan.FromSeconds(retry_count * 3);

                    _logger.LogWarning("{MethodName} operation timed out. Sleeping thread for {Timespan}ms before retrying", method_name, sleep_timespan.TotalMilliseconds);

                    Thread.Sleep(sleep_timespan);
                }
        }

        /// <summary>
        /// Same schedule as the generic version, but because the timeout exception is itself an
        /// SshException, the sixth timeout falls through to the second catch. It is then logged and
        /// returned as a failed result, like any other SSH error. Non-SSH exceptions, such as local
        /// file errors, still propagate.
        /// </summary>
        private SftpClientResult RetryOnOperationTimeout(Action operation, [CallerMemberName] string method_name = null!)
        {
            var retry_count = 0;
            while (true)
            {
                try
                {
                    retry_count++;

                    operation();

                    return SftpClientResult.Ok();
                }
                catch (SshOperationTimeoutException) when (retry_count <= 5)
                {
                    var sleep_timespan = TimeSpan.FromSeconds(retry_count * 3);

                    _logger.LogWarning("{MethodName} operation timed out. Sleeping thread for {Timespan}ms before retrying", method_name, sleep_timespan.TotalMilliseconds);

                    Thread.Sleep(sleep_timespan);

                }
                catch (SshException ex)
                {
                    _logger.LogWarning("{MethodName} operation failed. Error = {Error}", method_name, ex.Message);

                    return ex;
                }
            }
        }

        /// <summary>
        /// The flag makes repeated Dispose calls harmless; the client is disposed only on the
        /// explicit path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _client.Dispose();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
