/*
 * Renders a list of source pages one at a time into output pages, then hands all the outputs to a
 * document builder. The builder writes a single file to a temp path, which is moved to the target
 * path on success. Each uncached page gets a fresh page render context from the factory, and
 * successful page results are reused from a cache keyed by page. The first page that does not
 * succeed ends the run before any build. One listener hears the page progress and another hears
 * the build.
 */
using PriraTor.Collections;
using PriraTor.Core.IO;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.IO.Windows;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PriraTor.Core.Documents.Renderers
{
    public static class DocumentRenderer
    {
        /// <summary>
        /// The form callers name the listeners in: the before-document listener hears the pages render, the
        /// after-document listener the document build. (The trailing flag only tells this form from the positional one.)
        /// </summary>
        public static DocumentRenderResult Render(IReadOnlyList<IFilePageReference> source_pages, string target_file_path, IDocumentRendererFactory renderer_factory, IRenderOptions render_options, CancellationToken cancellation_token, ILogger logger, PageResultCache page_result_cache, IDocumentRenderListener before_document_listener, IDocumentRenderListener after_document_listener, bool named_listeners = true)
            => Render(source_pages, target_file_path, renderer_factory, render_options, cancellation_token, logger, page_result_cache, page_render_listener: before_document_listener, document_build_listener: after_document_listener);

        /// <summary>
        /// A Page can be either the entire document or a specific page in the document
        /// </summary>
        public static DocumentRenderResult Render(IReadOnlyList<IFilePageReference> source_pages, string target_file_path, IDocumentRendererFactory renderer_factory, IRenderOptions render_options, CancellationToken cancellation_token, ILogger logger, PageResultCache page_result_cache = null, IDocumentRenderListener page_render_listener = null, IDocumentRenderListener document_build_listener = null)
        {
            // The temp build folder is required because the build output is written there first.
            // An empty page list is rejected, so the builder always gets at least one page.
            ArgumentNullException.ThrowIfNull(render_options, nameof(render_options));
            ArgumentNullException.ThrowIfNull(render_options.TempBuildFolder, nameof(render_options.TempBuildFolder));
            ArgumentNullException.ThrowIfNull(source_pages, nameof(source_pages));
            if (source_pages.Count == 0) throw new ArgumentException("source_pages must contain at least 1 page");

			// If no listener was supplied, use a null listener
			page_render_listener ??= new NullDocumentRenderListener();
            document_build_listener ??= new NullDocumentRenderListener();

            var render_result = new DocumentRenderResult();
            // A cache supplied by the caller lets pages that succeeded in an earlier call skip
            // rendering.
            page_result_cache = page_result_cache ?? new PageResultCache();

			// Starts at -1 so the increment at the top of the loop gives 0 for the first page;
			// this is the page index passed to the factory.
			int page = -1;

			page_render_listener.Start();
			foreach (var source_page in source_pages)
			{
				cancellation_token.ThrowIfCancellationRequested();
				page++;

				if (!page_result_cache.TryGetResult(source_page, out var page_result))
				{
					var render_context = renderer_factory.GetPageRenderContext(page, source_pages.Count(), source_page, render_options);
					page_result = render_context.Render(source_page);

					// If we got a "FallbackRenderRequired" then we have to do the render again with the output_page
					if (page_result.Outcome == PageRenderOutcomes.FallbackRenderRequired)
					{
						// Only one fallback pass is made. The new context renders the first pass's
						// output page, and if that still does not succeed, the check below ends
						// the run.
						render_context = renderer_factory.GetPageRenderContext(page, source_pages.Count(), page_result.OutputPage, render_options);
						page_result = render_context.Render(page_result.OutputPage);
					}
					// Only successes are cached, so a failed page is rendered again on the next
					// call.
					if (page_result.Outcome == PageRenderOutcomes.Success)
					{
						page_result_cache.Add(source_page, page_result);
					}
				}
				render_result.PageResults.Add(page_result);

				// On failure the build never starts, so DocumentBuildResult stays null and the
				// build listener is neither started nor completed.
				if (page_result.Outcome != PageRenderOutcomes.Success)
				{
					page_render_listener.Complete();
					return render_result;
				}
				// Reports pages done so far: 1 after the first page and the page count after the
				// last.
				page_render_listener.UpdateProgress(page + 1);
			}
			document_build_listener.Start();

			// The temp file keeps the target's extension, and a build that fails leaves any
			// existing target untouched.
			var temp_build_output_path = PathUtil.GenerateTempFilePath(render_options.TempBuildFolder, Path.GetExtension(target_file_path));
			var document_builder = renderer_factory.GetDocumentBuilder(render_options);
			render_result.DocumentBuildResult = document_builder.Build(render_result.PageResults.Select(pr => pr.OutputPage), temp_build_output_path, render_options, document_build_listener, cancellation_token);
			// The existence check covers a builder that reports success without writing the temp
			// file.
			if (render_result.Success && File.Exists(temp_build_output_path))
			{
				// The old target is removed first because File.Move does not overwrite an existing
				// file; its folder is created if missing.
				FileDeleter.Instance.Delete(target_file_path);
				Directory.CreateDirectory(Path.GetDirectoryName(target_file_path));
				var permissions = new InheritedFilePermissions(logger);
				File.Move(temp_build_output_path, target_file_path);
				permissions.TryResetOn(target_file_path);
				// OutputPath is set to the target only after the move; otherwise it keeps what the
				// builder returned.
				render_result.DocumentBuildResult.OutputPath = target_file_path;
			}

			page_render_listener.Complete();
			document_build_listener.Complete();
            return render_result;
        }

    }
}
