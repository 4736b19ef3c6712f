/*
 * Runs one page through an ordered chain of render steps that a step factory supplies for the
 * target path. Render resets the chain and starts it. Each step receives this context and moves on
 * by calling RenderSuccess with its output page, so the steps run nested rather than in a loop.
 * When no steps remain, RenderSuccess returns a Success result holding the last output page. A
 * step ends the chain early by returning one of the failure results instead.
 */
using PriraTor.Documents.Abstractions;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Renderers
{
    public class PageRenderContext : IPageRenderContext
    {
        private readonly IPageRenderStepFactory _pageRenderStepFactory;
        /// <summary>
        /// Index of the step now running; it is -1 before the first step.
        /// </summary>
        private int _stepIndex;
        private readonly List<IPageRenderStep> _renderSteps = [];

        public PageRenderContext(int page_index, int page_count, IPageRenderStepFactory page_render_step_factory, string target_path, IRenderOptions document_render_options)
        {
            PageIndex = page_index;
            PageCount = page_count;
            _pageRenderStepFactory = page_render_step_factory;
            TargetPath = target_path;
            DocumentRenderOptions = document_render_options;
        }

        public int PageIndex { get; }

        public int PageCount { get; }

        /// <summary>
        /// Keeps the page given to Render, while the page passed down the chain changes with each
        /// step's output.
        /// </summary>
        public IFilePageReference OriginalSourcePage { get; private set; }

        public string TargetPath { get; }

        public IRenderOptions DocumentRenderOptions { get; }

        public PageRenderResult Render(IFilePageReference source_page)
        {
            OriginalSourcePage = source_page;
			// Resetting the index and the step list lets the same context render again without
			// reusing steps from an earlier chain.
			_stepIndex = -1;
            _renderSteps.Clear();
            _renderSteps.AddRange(_pageRenderStepFactory.GetSteps(TargetPath));
            return RenderSuccess(source_page);
        }

        public PageRenderResult RenderSuccess(IFilePageReference output_page)
        {
            // Example with steps A and B: Render moves the index to 0 and runs A. A calls
            // RenderSuccess(out1), so index 1 runs B. B calls RenderSuccess(out2), and index 2 is
            // past the end, so the result is Success with out2.
            _stepIndex++;
            if (_stepIndex < _renderSteps.Count)
            {
                var render_step = _renderSteps[_stepIndex];
                return render_step.Render(output_page, this);
            }
            return new PageRenderResult { Outcome = PageRenderOutcomes.Success, OutputPage = output_page };
        }

        /// <summary>
        /// These failure helpers leave Outcome unset. Only the fallback helper sets an outcome,
        /// together with the page to re-render and the reason.
        /// </summary>
        public PageRenderResult RenderFailure(Exception exception) => new PageRenderResult { Exception = exception };

        public PageRenderResult RenderFailure(string human_readable_exception) => new PageRenderResult { HumanReadableException = human_readable_exception };

        public PageRenderResult RenderFailure(Exception exception, string human_readable_exception) => new PageRenderResult { Exception = exception, HumanReadableException = human_readable_exception };

		public PageRenderResult RenderFailureFallbackRequired(IFilePageReference output_page, string reason) => new PageRenderResult { Outcome = PageRenderOutcomes.FallbackRenderRequired, OutputPage = output_page, HumanReadableException = reason };
	}
}
