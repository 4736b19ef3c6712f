/*
 * Runs one configured output for a submitted form. Handle loads the Form, fetches its stored data
 * and its page, and writes a bundle of attachments, metadata and info to a temp file. The page's
 * generators then add artefacts, and the first artefact is copied into the bundle subject. The
 * FormOutput is started, run through an IOutputStrategy and marked complete or failed, and then
 * the unit of work is committed. The temp path and the reopened bundle are kept in fields so that
 * Dispose can release the bundle and delete the file afterwards.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Generators;
using PriraTor.WebApps.Forms.Infrastructure;
using PriraTor.WebApps.Forms.Output;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using MediatR;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Commands.Output.Handlers
{
    public class RunFormOutputCommandHandler : IRequestHandler<RunFormOutputCommand>, IDisposable
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFormStorageRepository _formStorage;
        private readonly IGeneratorStrategy _generatorStrategy;
        private readonly IPageManagementService _pageManagement;
        private readonly IFileSystem _filesystem;
        private readonly IFormOutputLoggerFactory _formOutputLoggerFactory;
        private readonly ILifetimeScope _lifetimeScope;
        private readonly ILogger<RunFormOutputCommandHandler> _logger;
        /// <summary>
        /// Set by generateBundle and read by Dispose, so a handler instance tracks only the temp
        /// file of its latest Handle call.
        /// </summary>
        private string _bundlePath;
        private IBundle _bundle;

        public RunFormOutputCommandHandler(
            IRepository<IDomainEvent> repository, 
            IFormStorageRepository formStorage,
            IGeneratorStrategy generatorStrategy,
            IPageManagementService pageManagement,
            IFileSystem filesystem,
            IFormOutputLoggerFactory formOutputLoggerFactory,
            ILifetimeScope lifetimeScope,
            ILogger<RunFormOutputCommandHandler> logger)
        {
            _repository = repository;
            _formStorage = formStorage;
            _generatorStrategy = generatorStrategy;
            _pageManagement = pageManagement;
            _filesystem = filesystem;
            _formOutputLoggerFactory = formOutputLoggerFactory;
            _lifetimeScope = lifetimeScope;
            _logger = logger;
        }
        
        public async Task Handle(RunFormOutputCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);

            if (form == null)
            {
                throw new InvalidOperationException($"Unable to find form {request.FormId}");
            }

            var formData = await _formStorage.GetForm(form.Id, form.PageId, cancellationToken);
            var page = _pageManagement.GetPage<IFormsPage>(form.PageId);
            var bundle = await generateBundle(form, formData, cancellationToken);

            var outputContext = new OutputStrategyContext(formData, page, bundle, form)
            {
                UserId = request.UserId
            };
            // Artefacts must exist before generateSubject copies the first one. A generator
            // exception propagates from here, so the FormOutput is never started and nothing is
            // committed.
            await generateArtefacts(outputContext);
            await generateSubject(bundle);
            // The FormOutput is looked up only after generation, so a missing record is reported
            // after the temp bundle has already been written.
            var formOutput = _repository.Get<FormOutput>(request.FormOutputId);

            if (formOutput == null)
            {
                throw new InvalidOperationException($"Unable to find form output {request.FormOutputId}");
            }

            // runOutput catches output failures and marks the FormOutput failed instead of
            // throwing, so this commit runs after a successful output and after a failed one.
            await runOutput(outputContext, formOutput);

            await _repository.UnitOfWork.Commit(cancellationToken);
        }
       
        /// <summary>
        /// Runs the output inside a child Autofac scope whose loggers also write to a per-output
        /// log, tying the strategy's log lines to this page, form and form output.
        /// </summary>
        private async Task runOutput(OutputStrategyContext context, FormOutput formOutput)
        {
            using (var scope = _lifetimeScope.BeginLifetimeScope(builder =>
            {
                AddJobLoggerProvider(builder, context.Page.Id, context.Form.Id, formOutput.Id);
            }))
            {
                var logger = scope.Resolve<ILogger<RunFormOutputCommandHandler>>();
                var outputStrategy = scope.Resolve<IOutputStrategy>();

                // The output is matched by the FormOutput's own OutputId; if no page output
                // matches, output is null and is passed to the strategy as it is.
                var output =
                 context.Page.Outputs.FirstOrDefault(y => y.Id == formOutput.OutputId);
                
                try
                {
                    formOutput.Start();

                    await outputStrategy.Run(output, context);
                    
                    formOutput.Complete();
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Failed to generate output {outputType} for {formId}", output?.GetType(), context.FormData.Id);
                    formOutput.Fail();
                }
            }
        }

        /// <summary>
        /// Registers in the child scope a LoggerFactory backed by the global Serilog logger and by
        /// the per-output provider, plus an open generic Logger&lt;&gt; as ILogger&lt;&gt;. Every
        /// ILogger&lt;T&gt; resolved in that scope then writes to both.
        /// </summary>
        private void AddJobLoggerProvider(ContainerBuilder builder, string pageId, Guid formId, Guid formOutputId)
        {
            var serilogProvider = new SerilogLoggerProvider(Log.Logger);
            var isDebug = _logger.IsEnabled(LogLevel.Debug);

            var loggerProvider = _formOutputLoggerFactory.ForOutput(pageId, formId, formOutputId);

            var providers = new ILoggerProvider[] {
                serilogProvider,
                loggerProvider
            };

            var factory = new LoggerFactory(providers);

            builder.RegisterInstance(serilogProvider);
            builder.RegisterInstance(loggerProvider);
            builder.RegisterInstance(factory).As<ILoggerFactory>();

            builder.RegisterGeneric(typeof (Logger<>))
                .As(typeof (ILogger<>));
        }

        /// <summary>
        /// Creates the bundle at a fresh temp file and fills it with attachments, metadata and
        /// info. It disposes that writing instance and then opens the same path again; the reopened
        /// bundle is stored in _bundle and returned.
        /// </summary>
        private async Task<IBundle> generateBundle(Form form, IForm formData, CancellationToken cancellationToken)
        {
            _bundlePath = _filesystem.Path.GetTempFileName();
            using (var bundle = new FormBundle(_bundlePath)
            {
                Id = form.Id
            })
            {
                await copyAttachments(formData, bundle, cancellationToken);
                bundle.Metadata = formData.Metadata;
                updateInfo(bundle, form, formData);
            }
            _bundle = new FormBundle(_bundlePath);
            return _bundle;
        }
        
        /// <summary>
        /// Runs the page's generators one at a time, in order. The first failure is logged and
        /// rethrown, so the generators after it are skipped.
        /// </summary>
        private async Task generateArtefacts(OutputStrategyContext context)
        {
            var generators = context.Page.Generators.ToList();

            foreach (var generator in generators)
            {
                try
                {
                    await _generatorStrategy.Generate(generator, context);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to generate artefact {outputType} for {formId}", generator.GetType(), context.FormData.Id);
                    throw;
                }
            }
        }

        /// <summary>
        /// The bundle's subject is the generated form document, its first artefact (as a bundle output makes it), which
        /// the artefact output item writes; the artefact stays in the bundle for the outputs that take artefacts.
        /// </summary>
        private static async Task generateSubject(IBundle bundle)
        {
            // With no artefacts the subject is never created; otherwise the first artefact's name
            // and content are copied into it.
            var document = bundle.Artefacts.FirstOrDefault();
            if (document == null)
                return;
            await bundle.Subject.Create(document.Info.Name);
            await using var source = document.Open();
            await using var target = bundle.Subject.Open();
            await source.CopyToAsync(target);
        }

        private void updateInfo(IBundle bundle, Form form, IForm formData)
        {
            var info = bundle.Info;
            // Uses the contact's UserId and falls back to its Email; when there is no contact,
            // CreatedByUser is null.
            info.CreatedByUser = form.Contact?.UserId ?? form.Contact?.Email;
            info.CreatedBy = $"PriraTor.WebApps.App.Forms[{form.PageId}]";
            var forms = (info as FormInfoCollection);
            forms.Token = form.Token;
        }

        /// <summary>
        /// Creates each attachment in the bundle under its name and id and streams its bytes from
        /// storage straight into that file. The file's stream is closed before the next attachment
        /// starts.
        /// </summary>
        private async Task copyAttachments(IForm formData, IBundle bundle, CancellationToken cancellationToken)
        {
            foreach (var attachment in formData.Attachments)
            {
                var attachmentFile = bundle.Attachments.Create(attachment.Name, attachment.Id);
                using (var fs = attachmentFile.Open())
                {
                    await _formStorage.GetAttachmentData(formData.Id, attachment.Id, fs, formData.PageId, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Releases the reopened bundle before deleting its temp file, and clears the field so a
        /// second Dispose call skips the bundle.
        /// </summary>
        public void Dispose()
        {
            (_bundle as IDisposable)?.Dispose();
            _bundle = null;
            cleanupFile();
        }

        private void cleanupFile()
        {
            if (_filesystem.File.Exists(_bundlePath))
            {
                _filesystem.File.Delete(_bundlePath);
            }
        }
    }
}
