/*
 * Processes queued file ids in a two-stage TPL Dataflow pipeline. A single-threaded stage drops
 * ids whose file is missing. A parallel stage copies each remaining file to a temporary file,
 * picks the first generator that accepts the name, and stores the JPEG as a thumbnail artefact.
 * Enqueue only fills an in-memory queue, and nothing is processed until Run drains it. Each stage
 * uses its own child lifetime scope and repository, and changes are persisted only through
 * repository.Commit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Autofac;
using PriraTor.WebApps.Bundle;
using Serilog;

namespace PriraTor.WebApps.FileManagement.ThumbnailGenerator
{
    public class ThumbnailDispatcher
    {
        private const string ThumbnailType = "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail";

        private readonly IEnumerable<IThumbnailGenerator> _generators;
        private readonly IFileSystem _fileSystem;
        private readonly ILifetimeScope _scope;

        private readonly ConcurrentQueue<Guid> _queue = new();

        private readonly ILogger _logger = Log.ForContext<ThumbnailDispatcher>();

        public ThumbnailDispatcher(
            IEnumerable<IThumbnailGenerator> generators,
            IFileSystem fileSystem,
            ILifetimeScope scope)
        {
            _generators = generators;
            _fileSystem = fileSystem;
            _scope = scope;
        }

        public void Enqueue(Guid fileId)
        {
            // Skips an id that is already waiting in the queue. An id that a Run has already
            // dequeued can still be added again.
            if (!_queue.All(q => q != fileId)) return;

            _queue.Enqueue(fileId);
        }

        public async Task Run(CancellationToken ct)
        {
            // TransformMany lets the check emit zero ids to drop a file, or one id to pass it on.
            TransformManyBlock<Guid, Guid> shouldGenerateBlock = new(
                async id => await shouldGenerate(id),
                new ExecutionDataflowBlockOptions
                {
                    MaxDegreeOfParallelism = 1,
                    CancellationToken = ct
                });

            ActionBlock<Guid> generateBlock = new(
                async id => await generate(id),
                new ExecutionDataflowBlockOptions
                {
                    MaxDegreeOfParallelism = Math.Max(Environment.ProcessorCount - 1, 1),
                    CancellationToken = ct
                });

            // PropagateCompletion completes generateBlock once shouldGenerateBlock has completed
            // and passed on every id, so awaiting generateBlock covers both stages.
            shouldGenerateBlock.LinkTo(generateBlock, new DataflowLinkOptions
            {
                PropagateCompletion = true
            });

            // Only ids present while this loop runs are posted; ids enqueued later wait for a
            // later Run.
            while (!_queue.IsEmpty)
            {
                if (!_queue.TryDequeue(out Guid fileId)) return;

                shouldGenerateBlock.Post(fileId);
            }

            shouldGenerateBlock.Complete();

            await generateBlock.Completion;
        }

        private async Task generate(Guid id)
        {
            try
            {
                using ILifetimeScope scope = _scope.BeginLifetimeScope("thumbnail.dispatch");
                // A child scope per file gives each parallel generation its own repository, which
                // is disposed when the method exits.
                IFileStorageRepository repository = scope.Resolve<IFileStorageRepository>();

                IFile file = repository.Get(id);
                try
                {
                    // The source is copied to a temporary file so generators get a local, seekable
                    // stream. GetTempFileName creates the file, which lets Truncate open it, and
                    // DeleteOnClose removes it when inFile is disposed.
                    string tempPath = _fileSystem.Path.GetTempFileName();
                    using Stream inFile = _fileSystem.FileStream.Create(
                        tempPath,
                        FileMode.Truncate,
                        FileAccess.ReadWrite,
                        FileShare.None,
                        4096,
                        FileOptions.DeleteOnClose
                    );

                    _logger.Debug("Creating temporary file for icon generation source at {path}", tempPath);

                    using (Stream fileStream = file.Subject.Open())
                    {
                        await fileStream.CopyToAsync(inFile);
                    }

                    _logger.Debug("Copied {length} bytes", inFile.Length);

                    // CopyToAsync leaves inFile at its end, so it is rewound for the generator to
                    // read from the start.
                    inFile.Position = 0;

                    // The first matching generator in enumeration order wins. The shown generators
                    // accept extension sets that do not overlap.
                    IThumbnailGenerator? generator = _generators.FirstOrDefault(g => g.CanCreate(file.Subject.Name));
                    if (generator == null)
                    {
                        _logger.Debug("Generator for filename {filename} could not be found", file.Subject.Name);
                        // Returning here also skips Commit, so nothing is saved for unsupported
                        // files.
                        return;
                    }

                    using MemoryStream outFile = new();

                    _logger.Debug("Generating thumbnail for {fileId} using tool {generatorType} ({toolType})",
                        file.Id, generator.GetType().FullName, generator.ToolName);

                    Stopwatch sw = new();
                    sw.Start();

                    await generator.Generate(inFile, outFile);

                    sw.Stop();
                    _logger.Debug("Thumbnail generated in {stopwatch}", sw.Elapsed);
                    _logger.Debug("Thumbnail size {size}", outFile.Length);

                    // The generator leaves outFile at its end, so it is rewound before being
                    // copied into the artefact.
                    outFile.Position = 0;

                    await writeThumbnail(file, outFile, generator.ToolName);
                }
                catch (Exception ex)
                {
                    // A generation failure is logged here, and the repository is still committed
                    // below.
                    _logger.Warning(ex, "Failed to generate thumbnail for file {fileId}", file.Id);
                }

                await repository.Commit();
            }
            catch (Exception ex)
            {
                // Catches failures outside the generation step, such as resolving the repository,
                // loading the file or committing.
                _logger.Warning(ex, "Failed to generate thumbnail for file {fileId}", id);
            }
        }

        private async Task<IEnumerable<Guid>> shouldGenerate(Guid id)
        {
            try
            {
                using ILifetimeScope scope = _scope.BeginLifetimeScope("thumbnail.dispatch");
                IFileStorageRepository repository = scope.Resolve<IFileStorageRepository>();

                _logger.Debug("Getting file {fileId}", id);

                IFile file = repository.Get(id);

                // Ids whose record is absent, or whose stored content does not exist, are dropped
                // and never reach generate.
                if (file == null || file.Subject.Exists == false)
                {
                    _logger.Debug("Requested file {fileId}, which does not exist", id);

                    return Enumerable.Empty<Guid>();
                }

                return Enumerable.Repeat(id, 1);
            }
            catch (Exception ex)
            {
                // Any error while checking also drops the id, so one bad id does not fault the
                // pipeline block.
                _logger.Warning(ex, "Failed to check file {fileId} for whether icon should be generated", id);

                return Enumerable.Empty<Guid>();
            }
        }

        private async Task writeThumbnail(IFile file, Stream outFile, string toolName)
        {
            _logger.Debug("Removing existing thumbnails from file");

            // ToList takes a snapshot so artefacts can be removed from the collection being
            // filtered. Every existing thumbnail is removed, leaving only the new one.
            foreach (IArtefact a in file.Artefacts.Where(a => a.Info.Type == ThumbnailType).ToList())
            {
                _logger.Verbose("Removed thumbnail {artefactId}", a.Info.Id);

                file.Artefacts.Remove(a);
            }

            _logger.Debug("Adding new thumbnail for file {fileId}", file.Id);

            IArtefact thumbnailArtefact = file.Artefacts.Create("thumbnail.jpg");
            thumbnailArtefact.Info.Tool = toolName;
            thumbnailArtefact.Info.Type = ThumbnailType;

            using Stream newStream = thumbnailArtefact.Open();

            await outFile.CopyToAsync(newStream);
        }
    }
}
