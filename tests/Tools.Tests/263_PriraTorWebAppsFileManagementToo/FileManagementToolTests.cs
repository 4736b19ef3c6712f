/*
 * Tests the file-management tool by calling its non-public Main through reflection and capturing
 * its console output. The constructor builds a storage root: four blobs created through FileStore,
 * then a SQLite db.db3 with a live record referencing one blob and a deleted record referencing a
 * subject and an artefact blob, which leaves the fourth blob unreferenced. The tests run backup,
 * clean with its dry-run, purge and orphan options, and cleansql. They then check the blobs on
 * disk, and the rows through fresh contexts. Each test instance has its own root, which Dispose
 * deletes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

namespace Tools.Tests.FileManagementTool
{
    /// <summary>
    /// Runs the file-management tool through its own Main (internal, reached by name) on a storage
    /// directory made in a temp folder: db.db3 with one live and one deleted file, their blobs two
    /// folder levels below the root, and one blob that no record references.
    /// </summary>
    public class FileManagementToolTests : IDisposable
    {
        /// <summary>
        /// A fresh directory for each instance, so tests never share blobs or records.
        /// </summary>
        private readonly string _root = Directory.CreateTempSubdirectory("filemanagement").FullName;
        private readonly Guid _liveFileId;
        private readonly Guid _deletedFileId;
        private readonly string _liveSubject;
        private readonly string _deletedSubject;
        /// <summary>
        /// These fields hold paths relative to the root, as the blob helper returns them. The same
        /// strings are stored in the records and, with slashes turned forward, are the archive
        /// entry names.
        /// </summary>
        private readonly string _deletedArtefact;
        private readonly string _orphan;

        public FileManagementToolTests()
        {
            var store = new FileStore(_root, new System.IO.Abstractions.FileSystem());
            // Lets FileStore choose the id and location, writes the content there, and returns the
            // path relative to the root.
            string blob(string content)
            {
                var id = store.CreateFile();
                var file = store.ResolveFile(id);
                File.WriteAllText(file.FullName, content);
                return Path.GetRelativePath(_root, file.FullName);
            }

            _liveSubject = blob("live subject");
            _deletedSubject = blob("deleted subject");
            _deletedArtefact = blob("deleted artefact");
            _orphan = blob("orphan");

            using var context = NewContext();
            // EnsureCreated builds the schema straight from the model, without migrations.
            context.Database.EnsureCreated();
            var live = new StoredFileDto { Subject = new StoredFileAttachmentDto { Name = "live.pdf", Path = _liveSubject } };
            // The deleted record also carries an artefact and a history event, so cleaning is run
            // on a record that has child rows.
            var deleted = new StoredFileDto
            {
                Deleted = true,
                Subject = new StoredFileAttachmentDto { Name = "deleted.pdf", Path = _deletedSubject },
                Artefacts = { new StoredFileArtefactDto { Name = "ocr.txt", Path = _deletedArtefact } },
                History = { new StoredFileHistoryEventDto { Type = "Created", Timestamp = DateTimeOffset.UtcNow } }
            };
            context.Files.AddRange(live, deleted);
            context.SaveChanges();
            _liveFileId = live.Id;
            _deletedFileId = deleted.Id;
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep db.db3 open, which could stop the root from being
            // deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Each call opens a new context, so checks read the database and not entities tracked by
        /// an earlier context.
        /// </summary>
        private FileStorageContext NewContext() =>
            new FileStorageContext(new DbContextOptionsBuilder<FileStorageContext>()
                .UseSqlite($"Data Source={Path.Combine(_root, "db.db3")}").Options);

        private string Blob(string relativePath) => Path.Combine(_root, relativePath);

        private bool FileRowExists(Guid id)
        {
            using var context = NewContext();
            return context.Files.Any(f => f.Id == id);
        }

        /// <summary>Calls the tool's Main and returns what it wrote to the console.</summary>
        private static string RunMain(params string[] args)
        {
            var program = Assembly.Load("PriraTor.WebApps.FileManagement.Tool")
                .GetType("PriraTor.WebApps.FileManagement.Tool.Program", true)!;
            // Unlike the migration tool, this Main is looked up as non-public. Its return value is
            // not read; failures come out as exceptions.
            var main = program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;

            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps anything Main throws; rethrowing the inner exception lets
                // Assert.Throws see the tool's own exception type.
                throw e.InnerException!;
            }
            finally
            {
                Console.SetOut(previous);
            }

            return output.ToString();
        }

        [Fact]
        public void Backup_WritesArchiveWithDatabaseAndBlobs()
        {
            // The archive goes next to the root, not inside it, so the backup cannot include
            // itself. It is deleted in finally because Dispose removes only the root.
            var output = Path.Combine(_root, "..", $"backup-{Guid.NewGuid():N}.zip");
            try
            {
                RunMain("backup", "--directory", _root, "-o", output);

                using var zip = ZipFile.OpenRead(output);
                var names = zip.Entries.Select(e => e.FullName).ToList();
                Assert.Contains("db.db3", names);
                // Zip entry names use forward slashes, while the relative path may use
                // backslashes.
                Assert.Contains(_liveSubject.Replace('\\', '/'), names);
                // The unreferenced blob is in the archive too, so backup copies every blob and not
                // only the referenced ones.
                Assert.Contains(_orphan.Replace('\\', '/'), names);
                using var reader = new StreamReader(zip.GetEntry(_liveSubject.Replace('\\', '/'))!.Open());
                Assert.Equal("live subject", reader.ReadToEnd());
            }
            finally
            {
                File.Delete(output);
            }
        }

        [Fact]
        public void Backup_DirectoryWithoutDatabase_FailsAndWritesNothing()
        {
            var empty = Directory.CreateDirectory(Path.Combine(_root, "empty")).FullName;
            var output = Path.Combine(empty, "backup.zip");

            // A folder without db.db3 must fail before any archive is written.
            Assert.Throws<InvalidOperationException>(() => RunMain("backup", "--directory", empty, "-o", output));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void Clean_DryRun_ReportsButDeletesNothing()
        {
            // Without -x the run only reports. The checks below show that no blob or row changed.
            var log = RunMain("clean", "--directory", _root);

            // The one entry to truncate is the deleted record.
            Assert.Contains("Found 1 entries to truncate", log);
            Assert.Contains(_deletedFileId.ToString(), log);
            // Orphans are reported by file name only, not by their relative path.
            Assert.Contains($"No references found for file: {Path.GetFileName(_orphan)}", log);
            Assert.True(File.Exists(Blob(_deletedSubject)));
            Assert.True(File.Exists(Blob(_orphan)));
            Assert.True(FileRowExists(_deletedFileId));
        }

        [Fact]
        public void Clean_Execute_PurgesTruncatesAndRemovesOrphans()
        {
            // -x with no other option applies every step: it purges the deleted record's blobs,
            // removes its row, and deletes the orphan.
            RunMain("clean", "--directory", _root, "-x");

            Assert.False(File.Exists(Blob(_deletedSubject)));
            Assert.False(File.Exists(Blob(_deletedArtefact)));
            Assert.False(File.Exists(Blob(_orphan)));
            // The folder that held the orphan must be gone too, not just the blob inside it.
            Assert.False(Directory.Exists(Path.GetDirectoryName(Blob(_orphan))));
            Assert.False(FileRowExists(_deletedFileId));
            Assert.True(FileRowExists(_liveFileId));
            Assert.True(File.Exists(Blob(_liveSubject)));
        }

        [Fact]
        public void Clean_Execute_KeepsTheAttachmentsOfLiveFiles()
        {
            using (var context = NewContext())
            {
                // The added attachment points at the same blob as the live subject. After
                // cleaning, the live record must still have exactly this one attachment.
                context.Files.Include(f => f.Attachments).Single(f => f.Id == _liveFileId)
                    .Attachments.Add(new StoredFileAttachmentDto { Name = "note.txt", Path = _liveSubject });
                context.SaveChanges();
            }

            RunMain("clean", "--directory", _root, "-x");

            using var check = NewContext();
            Assert.Single(check.Files.Include(f => f.Attachments).Single(f => f.Id == _liveFileId).Attachments);
        }

        [Fact]
        public void Clean_Purge_RemovesOnlyBlobsOfDeletedFiles()
        {
            // -p limits cleaning to purging deleted records' blobs. The deleted row and the orphan
            // stay.
            RunMain("clean", "--directory", _root, "-p", "-x");

            Assert.False(File.Exists(Blob(_deletedSubject)));
            Assert.False(File.Exists(Blob(_deletedArtefact)));
            Assert.True(File.Exists(Blob(_liveSubject)));
            Assert.True(File.Exists(Blob(_orphan)));
            Assert.True(FileRowExists(_deletedFileId));
        }

        [Fact]
        public void Clean_Orphan_RemovesOnlyUnreferencedBlobs()
        {
            // -o limits cleaning to unreferenced blobs. The deleted record and its blobs stay.
            RunMain("clean", "--directory", _root, "-o", "-x");

            Assert.False(File.Exists(Blob(_orphan)));
            Assert.True(File.Exists(Blob(_deletedSubject)));
            Assert.True(File.Exists(Blob(_liveSubject)));
            Assert.True(FileRowExists(_deletedFileId));
        }

        [Fact]
        public void Clean_DirectoryWithoutDatabase_Fails()
        {
            var empty = Directory.CreateDirectory(Path.Combine(_root, "empty")).FullName;

            Assert.Throws<InvalidOperationException>(() => RunMain("clean", "--directory", empty, "-x"));
            // The orphan is still present, so nothing was deleted before the failure.
            Assert.True(File.Exists(Blob(_orphan)));
        }

        [Fact]
        public void CleanSql_ReadsSiteSettingsAndGoesToTheSqlServerDatabase()
        {
            var site = Directory.CreateDirectory(Path.Combine(_root, "site")).FullName;
            // The connection string points at port 1 on loopback, with a one-second timeout and no
            // retries, so the connection fails quickly.
            File.WriteAllText(Path.Combine(site, "appsettings.json"), @"{ ""apps"": { ""indexing"": { ""files"": {
                ""db"": { ""sqlServer"": { ""connectionString"": ""Server=127.0.0.1,1;Database=files;Connect Timeout=1;ConnectRetryCount=0;Encrypt=false"" } },
                ""store"": { ""local"": { ""rootPath"": ""~/App_Data/_internal/files"" } } } } } }");

            // No SQL Server listens on that port: reaching it shows that the SQL runner ran on the
            // connection string from the site's settings.
            Assert.Throws<Microsoft.Data.SqlClient.SqlException>(() => RunMain("cleansql", "--directory", site));
        }

        [Fact]
        public void CleanSql_SiteWithoutSettings_StopsBeforeCleaning()
        {
            var site = Directory.CreateDirectory(Path.Combine(_root, "site")).FullName;

            // With no appsettings.json the tool only logs and returns, even with -x, instead of
            // throwing.
            var log = RunMain("cleansql", "--directory", site, "-x");

            Assert.Contains("appsettings.json file does not exist", log);
            Assert.Contains("Unable to find file connection string", log);
        }
    }
}
