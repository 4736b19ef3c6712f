using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.IO;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Scanning;
using System.IO;

namespace PriraTor.Core.Documents;

/// <summary>
/// Turns imported input documents into stored pages, recording for each page the chain of files it
/// was rendered from.
/// </summary>
public class PageHarvester
{
    /// <summary>
    /// Runs the synchronous harvest on the thread pool; the token cancels only before the work
    /// starts and is also passed down to rendering.
    /// </summary>
    public static Task<List<DocumentPage>> HarvestPagesFromSourceFilesAsync(IBatchRepository batch_repository, Batch batch, IItemProgressFactory item_progress_factory, List<InputDocument> input_documents, ImportRenderer import_renderer, CombineFileActions combine_file_action, CancellationToken cancellation_token)
        => Task.Run(() => HarvestPagesFromSourceFiles(batch_repository, batch, item_progress_factory, input_documents, import_renderer, combine_file_action, cancellation_token), cancellation_token);

    /// <summary>
    /// Harvests an in-memory scan (a multi-frame TIFF): each frame is written to its own file and
    /// stored in the batch as an input document, its pages are rendered as for any import, and
    /// the frame each stored document came from, with the scanner's MICR value for it, is recorded
    /// in the scan's InputDocumentToDocumentPageMappings.
    /// </summary>
    public static Task<List<DocumentPage>> HarvestPagesFromInputDocument(IBatchRepository batch_repository, Batch batch, IItemProgressFactory item_progress_factory, InputDocument scanned_document, ImportRenderer import_renderer)
        => Task.Run(() =>
        {
            var memory_stream = scanned_document.MemoryStream ?? throw new ArgumentException("The input document holds no scan in memory", nameof(scanned_document));
            memory_stream.Position = 0;

            var frame_documents = new List<InputDocument>();
            using (var image = System.Drawing.Image.FromStream(memory_stream))
            {
                var frame_count = image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
                for (var frame_index = 0; frame_index < frame_count; frame_index++)
                {
                    image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, frame_index);
                    var frame_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
                    image.Save(frame_path, System.Drawing.Imaging.ImageFormat.Tiff);

                    var frame_document = new InputDocument
                    {
                        SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = frame_path },
                                                          FileSources.Scanned,
                                                          file_size: FileUtil.GetFileSize(frame_path),
                                                          created_datetime: FileUtil.GetCreationDateTime(frame_path))
                    };
                    scanned_document.InputDocumentToDocumentPageMappings[frame_document] = new ScannedPageInfo(frame_index + 1, frame_path)
                    {
                        MicrValue = scanned_document.ScannedPageInfos?.ElementAtOrDefault(frame_index)?.MicrValue ?? string.Empty
                    };
                    frame_documents.Add(frame_document);
                }
            }

            var store_result = batch_repository.StoreDocuments(batch, frame_documents);
            if (store_result.FileSystemResult != FileSystemResult.OK)
            {
                throw new IOException(store_result.ErrorMessage);
            }

            return HarvestPagesFromSourceFiles(batch_repository, batch, item_progress_factory, frame_documents, import_renderer, CombineFileActions.CreateSeparatePages, CancellationToken.None);
        });

    private static List<DocumentPage> HarvestPagesFromSourceFiles(IBatchRepository batch_repository, Batch batch, IItemProgressFactory item_progress_factory, List<InputDocument> input_documents, ImportRenderer import_renderer, CombineFileActions combine_file_action, CancellationToken cancellation_token)
    {
        var new_pages = new List<DocumentPage>();

        // Compared by reference to spot the last input document, which gets different prompt and
        // separator handling.
        var last_input_document = input_documents.LastOrDefault();

        foreach (var input_document in input_documents)
        {
            // Every input document renders into the same temp folder, which is deleted once its
            // pages are stored.
            var render_options = new ImportRenderOptions()
            {
                TargetFolderPath = PathUtil.Combine(ApplicationInstance.TempFolder, "render")
            };

            var is_last_input_document = input_document == last_input_document;
            //if prompt mode then import renderer need to return a null intput document reference for last input document

            var equal_render_prompt_mode = combine_file_action == CombineFileActions.PromptIfPageCountNotEqual && !is_last_input_document;

            // Prompt mode is asked for on every input document but the last when pages are to be
            // combined only if page counts match.
            var render_result = import_renderer.RenderDocument(input_document, render_options, equal_render_prompt_mode, item_progress_factory, cancellation_token);

            // Keyed by output path so several pages from one generated file share a single stored
            // input document.
            var generated_file_input_document_map = new Dictionary<string, InputDocument>();
            // Keyed by source path; later pages whose chain starts at a known path reuse the input
            // document already built for it.
            var successfully_rendered_file_guid_map = new Dictionary<string, InputDocument>();

            // Map the complete source file to its input document, for pages rendered directly from it:
            successfully_rendered_file_guid_map.Add(input_document.SourceFile.CurrentLocation, input_document);

            var local_new_pages = new List<DocumentPage>();
            // Make new pages for each rendered result, creating new input documents as we go:
            foreach (var rendered_page in render_result)
            {
                if (rendered_page.IsGenerated)
                {
                    // We have a generated file which is an *output* from the import-render. It should just be a file
                    // page ref.

                    if (!generated_file_input_document_map.TryGetValue(rendered_page.OutputFile.Path, out var input_document_based_on_page))
                    {
                        // A generated output file becomes its own import source with no link to
                        // the document it came from.
                        input_document_based_on_page = new InputDocument
                        {
                            SourceFile = SourceFile.CreateNew(
                                new SourceDetailsFileSystem { OriginalLocation = rendered_page.OutputFile.Path },
                                FileSources.Import,
                                file_size: FileUtil.GetFileSize(rendered_page.OutputFile.Path),
                                created_datetime: FileUtil.GetCreationDateTime(rendered_page.OutputFile.Path))
                        };

                        generated_file_input_document_map.Add(rendered_page.OutputFile.Path, input_document_based_on_page);

                        // We need to store generated source files to a new destination, with no source info whatsoever:
                        var store_result = batch_repository.StoreDocuments(batch, [input_document_based_on_page]);
                        // Any storage failure aborts the whole harvest, leaving pages stored for
                        // earlier input documents in place.
                        if (store_result.FileSystemResult != FileSystemResult.OK)
                        {
                            throw new IOException(store_result.ErrorMessage);
                        }
                    }

                    // Generated-file pages are given isolated high priority and take no alternate
                    // render or separator.
                    var new_file_page = DocumentPage.CreateNew(new FilePageReference(rendered_page.OutputFile.PageNumber, input_document_based_on_page.SourceFile.CurrentLocation), input_document_based_on_page, rendered_page.OutputFile.PageNumber);
                    new_file_page.OriginalDocumentPriority = OriginalDocumentPriority.IsolatedHighPriority;
                    local_new_pages.Add(new_file_page);
                }
                else
                {
                    //Add render alternate file reference based on the PDF:
                    IFilePageReference[]? alternate_pdf_render = null;

                    // Dummy renders have no real source, so no PDF alternate is looked for.
                    if (!rendered_page.IsDummyRender)
                    {
                        // If the page was rendered from a PDF, we want the alternate render to be the PDF
                        var pdf_source_index = rendered_page.SourceDocumentChain.FindIndex(d => Path.GetExtension(d.SourceDocument.Path).ToLower() == ".pdf");
                        // The PDF qualifies only if something was rendered from it further down
                        // the chain and it was not itself pulled from a container.
                        if (pdf_source_index >= 0 && ((pdf_source_index + 1) < rendered_page.SourceDocumentChain.Count) && (rendered_page.SourceDocumentChain[pdf_source_index].IsExtracted == false))
                        {
                            alternate_pdf_render = [rendered_page.SourceDocumentChain[pdf_source_index].SourceDocument];
                        }
                    }

                    // The first entry of the chain is the lookup key for the page's input
                    // document.
                    if (!successfully_rendered_file_guid_map.TryGetValue(rendered_page.SourceDocumentChain.First().SourceDocument.Path, out var input_document_based_on_page))
                    {
                        // It's brand new. We need a 'chain' based on the source documents (being relevant start of chain).

                        // First we'll check to see if we have any REAL intermediate source documents to add:
                        var relevant_source_document_chain = rendered_page.SourceDocumentChain.Where(d => d.IsExtracted).ToArray();
                        // With no extracted entries in the chain, the page is attributed to the
                        // input document itself.
                        if (relevant_source_document_chain.Any())
                        {
                            // Work in reverse here so we can set CreatedFrom
                            foreach (var source_document in relevant_source_document_chain.Reverse())
                            {
                                if (!successfully_rendered_file_guid_map.TryGetValue(source_document.SourceDocument.Path, out var built_source_document))
                                {
                                    //it's a source document that we didn't already have.
                                    //these source documents can only come out of containers
                                    built_source_document = new InputDocument
                                    {
                                        SourceFile = SourceFile.CreateNew(
                                            new SourceDetailsExtracted { Name = source_document.NameUsedInsideContainer ?? source_document.SourceDocument.Path, SourceLocation = source_document.SourceDocument.Path },
                                            FileSources.Extracted,
                                            file_size: FileUtil.GetFileSize(source_document.SourceDocument.Path),
                                            created_datetime: FileUtil.GetCreationDateTime(source_document.SourceDocument.Path))
                                    };

                                    // Each extracted file points back to the one built just before
                                    // it, or to the input document for the first one built.
                                    built_source_document.SourceFile.CreatedFrom = (input_document_based_on_page ?? input_document).SourceFile;

                                    var store_result = batch_repository.StoreDocuments(batch, [built_source_document]);
                                    if (store_result.FileSystemResult != FileSystemResult.OK)
                                    {
                                        throw new IOException(store_result.ErrorMessage);
                                    }

                                    // copy the companion files and index file
                                    built_source_document.CompanionFiles = input_document?.CompanionFiles?.ToList();
                                    // Extracted documents inherit the companion and index files of
                                    // the input document they came from.
                                    built_source_document.IndexFile = input_document.IndexFile;

                                    successfully_rendered_file_guid_map.Add(source_document.SourceDocument.Path, built_source_document);
                                }

                                // After the loop this holds the document built from the first
                                // chain entry, which the page is attached to.
                                input_document_based_on_page = built_source_document;
                            }
                        }
                        else
                        {
                            // Otherwise the page comes straight from the input document
                            input_document_based_on_page = input_document;
                        }
                    }

                    // The source page number is taken from the start of the chain, not from the
                    // rendered output.
                    var new_page = DocumentPage.CreateNew(rendered_page.OutputFile, input_document_based_on_page, rendered_page.SourceDocumentChain.First().SourceDocument.PageNumber);

                    //pages from low priority input documents are deprioritised
                    if (rendered_page.IsLowPriorityInputDocument)
                    {
                        new_page.OriginalDocumentPriority = OriginalDocumentPriority.LowPriority;
                    }

                    //Chain together the alternate pdf render if not null
                    if (alternate_pdf_render != null && alternate_pdf_render.Any())
                    {
                        // Appends to any alternate renders already present rather than replacing
                        // them.
                        if (new_page.AlternateRenders == null)
                        {
                            new_page.AlternateRenders = alternate_pdf_render.ToList();
                        }
                        else
                        {
                            new_page.AlternateRenders.AddRange(alternate_pdf_render.ToList());
                        }
                    }

                    // A dummy page always continues the document, even if it is also marked as an
                    // end of document.
                    if (rendered_page.IsDummyRender)
                    {
                        //if the page was a dummy, the document continues
                        new_page.SetAutoSelectedSeparatorType(DocumentSeparators.DocumentContinued);
                    }
                    else if (rendered_page.MarksEndOfDocument)
                    {
                        //if the page should mark end of doc, keep as a separator (auto-selected)
                        new_page.SetAutoSelectedSeparatorType(DocumentSeparators.Full);
                    }

                    local_new_pages.Add(new_page);
                }
            } // Each rendered page

            //if not combining - ensure last page set as separator

            if (!is_last_input_document && combine_file_action == CombineFileActions.DoNotCombine)
            {
                // Without combining, each input document but the last ends with a full separator
                // so it becomes its own document; this throws if nothing was rendered.
                local_new_pages.Last().SetAutoSelectedSeparatorType(DocumentSeparators.Full);
            }

            // Pages are stored per input document, and the stored copies, not the local ones, are
            // returned.
            new_pages.AddRange(batch_repository.StorePageRenders(batch, local_new_pages));

            DirectoryDeleter.Instance.Delete(render_options.TargetFolderPath);
        } // Each input_document
        return new_pages;
    }
}
