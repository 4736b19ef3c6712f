/*
 * Approves a stored form and packs its attachments and metadata into a bundle written to a
 * temporary file. The page's generators and outputs then run against that bundle before the
 * approval is committed. Handle loads the Form aggregate and calls Approve. It then fetches the
 * stored form data and the page, builds the bundle, and wraps all of them in an
 * OutputStrategyContext. Next it runs generators, then outputs, disposes the bundle, calls
 * Approved and commits. The temporary path is kept in a field so that Dispose can delete the file
 * after the request is handled.
 */
using System;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Generators;
using PriraTor.WebApps.Forms.Output;
using PriraTor.WebApps.Metadata;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands
{
    public class ApproveFormCommandHandler : IRequestHandler<ApproveFormCommand>, IDisposable
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFormStorageRepository _formStorage;
        private readonly IPageManagementService _pageManagement;
        private readonly IGeneratorStrategy _generatorStrategy;
        private readonly IOutputStrategy _outputStrategy;
        private readonly IFileSystem _filesystem;
        private readonly SettingsManager _settingsManager;

        private readonly ILogger _logger = Log.ForContext<ApproveFormCommandHandler>();
        /// <summary>
        /// Holds the temporary file path from the latest generateBundle call; cleanupFile deletes
        /// whatever file this names.
        /// </summary>
        private string _bundlePath;

        public ApproveFormCommandHandler(
            IRepository<IDomainEvent> repository,
            IFormStorageRepository formStorage,
            IPageManagementService pageManagement,
            IGeneratorStrategy generatorStrategy,
            IOutputStrategy outputStrategy,
            IFileSystem filesystem,
            SettingsManager settingsManager)
        {
            _repository = repository;
            _formStorage = formStorage;
            _pageManagement = pageManagement;
            _generatorStrategy = generatorStrategy;
            _outputStrategy = outputStrategy;
            _filesystem = filesystem;
            _settingsManager = settingsManager;
        }

        public async Task<Unit> Handle(ApproveFormCommand request, CancellationToken cancellationToken)
        {
            var form = _repository.Get<Form>(request.FormId);

            // A missing form stops the command with InvalidOperationException before any bundle or
            // temporary file is created.
            if (form == null)
            {
                throw new InvalidOperationException($"Unable to find form {request.FormId}");
            }

            // Approve is called before any bundle work and Approved only after generators and
            // outputs, and both changes are saved together by the single Commit at the end.
            form.Approve(request.UserId);

            var formData = await _formStorage.GetForm(form.Id, form.PageId, cancellationToken);

            var page = _pageManagement.GetPage<IFormsPage>(form.PageId);

            var bundle = await generateBundle(form, formData, cancellationToken);

            // One context object gives each generator and output the same form data, page,
            // readable bundle and Form aggregate.
            var outputIndex = new OutputStrategyContext(formData, page, bundle, form);

            // Generators run before outputs. A failure in either is logged per item and not
            // rethrown, so one failing generator or output does not stop the others or the
            // approval.
            await generateArtefacts(outputIndex);

            await generateOutputs(outputIndex);

            (bundle as IDisposable)?.Dispose();

            // The bundle opened for reading is disposed before Approved, once every generator and
            // output has finished with it; the temporary file itself remains until the handler's
            // Dispose runs.
            form.Approved();

            await _repository.UnitOfWork.Commit(cancellationToken);

            return Unit.Value;
        }

        /// <summary>
        /// Writes the bundle inside a using block so the writing instance is closed before a second
        /// FormBundle is opened on the same path and returned for the generators and outputs.
        /// </summary>
        private async Task<IBundle> generateBundle(Form form, IForm formData, CancellationToken cancellationToken)
        {
            // GetTempFileName creates an empty file at a unique path, which the FormBundle below
            // then fills.
            _bundlePath = _filesystem.Path.GetTempFileName();

            using (var bundle = new FormBundle(_bundlePath) { Id = form.Id })
            {
                generateHistory(form.Id, bundle.History);

                await copyAttachments(formData, bundle, cancellationToken);

                bundle.Metadata = formData.Metadata;

                updateInfo(bundle, form, formData);
            }

            return new FormBundle(_bundlePath);
        }

        private void updateInfo(IBundle bundle, Form form, IForm formData)
        {
            // The creator is the contact's user id, falling back to the contact's email, and is
            // null when the form has no contact.
            bundle.Info.CreatedByUser = form.Contact?.UserId ?? form.Contact?.Email;
            // Example: for a page id of forms1 this stores PriraTor.WebApps.App.Forms[forms1].
            bundle.Info.CreatedBy = "PriraTor.WebApps.App.Forms[" + form.PageId + "]";
            (bundle.Info as FormInfoCollection).Token = form.Token;
        }

        private async Task copyAttachments(IForm formData, IBundle bundle, CancellationToken cancellationToken)
        {
            // Each attachment gets a new bundle entry under its name and id, and storage streams
            // its data straight into that entry's stream, which is closed before the next
            // attachment starts.
            foreach (var attachment in formData.Attachments)
            {
                using (var fs = bundle.Attachments.Create(attachment.Name, attachment.Id).Open())
                {
                    await _formStorage.GetAttachmentData(formData.Id, attachment.Id, fs, formData.PageId, cancellationToken);
                }
            }
        }

        private void generateHistory(Guid formId, IHistory bundle)
        {
        }

        private async Task generateOutputs(OutputStrategyContext context)
        {
            foreach (var output in context.Page.Outputs)
            {
                try
                {
                    await _outputStrategy.Run(output, context);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to generate output {outputType} for {formId}", output.GetType(),
                        context.FormData.Id);
                }
            }
        }

        private async Task generateArtefacts(OutputStrategyContext context)
        {
            foreach (var generator in context.Page.Generators)
            {
                try
                {
                    await _generatorStrategy.Generate(generator, context);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to generate artefact {outputType} for {formId}", generator.GetType(),
                        context.FormData.Id);
                }
            }
        }

        public void Dispose()
        {
            cleanupFile();
        }

        private void cleanupFile()
        {
            // The existence check means Dispose does nothing when the file is already gone.
            if (_filesystem.File.Exists(_bundlePath))
            {
                _filesystem.File.Delete(_bundlePath);
            }
        }
    }
}
