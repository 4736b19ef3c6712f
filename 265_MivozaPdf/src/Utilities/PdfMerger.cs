using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Utilities
{
	/// <summary>
	/// Provides methods for merging PDF files.
	/// </summary>
	public class PdfMerger
	{
		private PdfFile pdfFile;
		private Mivoza.Pdf.NETStandard.ResourceSet dests;
		private Mivoza.Pdf.NETStandard.ResourceSet jsnames;
		private Mivoza.Pdf.NETStandard.ResourceSet efnames;
		private PdfDocumentInformation docInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfMerger"/> class.
		/// </summary>
		public PdfMerger()
		{
			dests = new ResourceSet(
					   new PdfCosDictionaryContainer(
						   PdfNames.Names,
						   new PdfCosArray()
					   ));
			jsnames = new ResourceSet(
					   new PdfCosDictionaryContainer(
						   PdfNames.Names,
						   new PdfCosArray()
					   ));
			efnames = new ResourceSet(
					   new PdfCosDictionaryContainer(
						   PdfNames.Names,
						   new PdfCosArray()
					   ));
		}

		/// <summary>
		/// Gets or sets the document information.
		/// </summary>
		public PdfDocumentInformation DocumentInformation
		{
			get { return docInfo; }
			set
			{
				docInfo = value;
				if (docInfo != null)
				{
					// This requires a file to have been appended already, because pdfFile is still
					// null right after construction.
					pdfFile.UpdateInformation = docInfo.ActionHandler;
				}
				else
				{
					pdfFile.UpdateInformation = null;
					// Clearing the information also removes the catalog /Metadata entry, so stale
					// metadata is not written.
					pdfFile.Metadata[PdfNames.Metadata] = null;
				}
			}
		}

		/// <summary>
		/// Saves the document to the specified file.
		/// </summary>
		/// <param name="fileName">
		/// Target file name. File will be created if does not exist or overwritten if exists. Output file is unencrypted unless you specify security handler.
		/// </param>
		/// <param name="securityHandler">Specifies security handler. If not set output will be unencrypted.</param>
		/// <param name="enableObjectCompression">Specifies whether PDF objects should be compressed.</param>
		public void Save(string fileName, PdfSecurityHandler securityHandler = null, bool enableObjectCompression = false)
		{
			using (System.IO.FileStream output = System.IO.File.Create(fileName))
			{
				this.Save(output, securityHandler, enableObjectCompression);
				output.Flush();
			}
		}

		/// <summary>
		/// Appends the specified PDF file.
		/// </summary>
		/// <param name="fileName">Source file name.</param>
		/// <param name="password">Password if source file is encrypted.</param>
		public void AppendFile(string fileName, string password = null)
		{
			using (System.IO.FileStream input = System.IO.File.OpenRead(fileName))
			{
				this.AppendFile(input, password);
			}
		}

		/// <summary>
		/// Merges files.
		/// </summary>
		/// <param name="outputFile">Target file to which merged PDFs will be saved.</param>
		/// <param name="inputFiles">Files to merge.</param>
		public static void MergeFiles(string outputFile, params string[] inputFiles)
		{
			// Merging needs at least one input, because the first file becomes the output
			// document.
			if (inputFiles == null || inputFiles.Length == 0)
			{
				throw new ArgumentException("inputFiles cannot be null or empty");
			}

			PdfMerger merger = new PdfMerger();
			for (int i = 0; i < inputFiles.Length; i++)
			{
				merger.AppendFile(inputFiles[i]);
			}
			merger.Save(outputFile, null, false);
		}

		/// <summary>
		/// Merges files.
		/// </summary>
		/// <param name="output">Output stream to which merged PDFs will be saved.</param>
		/// <param name="input">Input streams to merge.</param>
		public static void MergeFiles(System.IO.Stream output, params System.IO.Stream[] input)
		{
			if (input == null || input.Length == 0)
			{
				throw new ArgumentException("inputFiles cannot be null or empty");
			}

			PdfMerger merger = new PdfMerger();
			for (int i = 0; i < input.Length; i++)
			{
				merger.AppendFile(input[i]);
			}
			merger.Save(output, null, false);
		}

		/// <summary>
		/// Saves the document to the specified stream.
		/// </summary>
		/// <param name="output">Stream to which document will be saved.</param>
		/// <param name="securityHandler">Specifies security handler. If not set output will be unencrypted.</param>
		/// <param name="enableObjectCompression">Specifies whether PDF objects should be compressed.</param>
		public void Save(System.IO.Stream output, PdfSecurityHandler securityHandler = null, bool enableObjectCompression = false)
		{
			// Generate random file ID.
			System.Random rnd = pdfFile.GetRnd();
			// The same 16 random bytes serve as the file ID and as the ID given to the security
			// handler. The handler needs the ID before OnDocumentSecuring derives keys.
			byte[] randomValues = new byte[16];
			rnd.NextBytes(randomValues);

			PdfCosDictionary namesCosDict = CreateNamesCosDictionary();
			// The /Names entry is written only when at least one tree has entries. Otherwise the
			// first file's catalog entry is left as it was.
			if (namesCosDict.Entries.Count > 0)
			{
				pdfFile.Metadata[PdfNames.Names] = namesCosDict;
			}

			if (securityHandler != null)
			{
				securityHandler.FileId = randomValues;
				securityHandler.OnDocumentSecuring();
			}

			pdfFile.Save(output, randomValues, securityHandler, enableObjectCompression, rnd.Next());
		}

		/// <summary>
		/// Appends the specified PDF file.
		/// </summary>
		/// <param name="input">Source stream.</param>
		/// <param name="password">Password if source file is encrypted.</param>
		public void AppendFile(System.IO.Stream input, string password = null)
		{
			PdfFileEx sourcePdf = new PdfFileEx(input, password);
			AppendFile(sourcePdf);
		}

		/// <summary>
		/// Appends the specified PDF file.
		/// </summary>
		/// <param name="pdfFile">Source PDF file.</param>
		public void AppendFile(PdfFileEx pdfFile)
		{
			// if this is first file we just use Metadata
			if (this.pdfFile == null)
			{
				// The first appended file becomes the output document. Every later file is merged
				// into its catalog, so this object is changed in place.
				this.pdfFile = pdfFile;

				// create new pages dictionary so we can work on it
				PdfCosDictionary sourcePages = this.pdfFile.Metadata[PdfNames.Pages] as PdfCosDictionary;
				// A new root Pages node is put above the first file's page tree, with that tree as
				// its only kid. Each later file's page tree is added as another kid. Pages are
				// never copied one by one.
				PdfCosDictionaryContainer pagesDict = new PdfCosDictionaryContainer();
				pagesDict[PdfNames.Type] = PdfNames.Pages;
				pagesDict[PdfNames.Count] = new PdfCosNumber(sourcePages.GetKeyValueAsInt(PdfNames.Count, 0));

				PdfCosArray kids = new PdfCosArray();
				kids.Add(sourcePages);
				pagesDict[PdfNames.Kids] = kids;
				// The old root gets a Parent because it is no longer the top of the tree.
				sourcePages[PdfNames.Parent] = pagesDict;
				this.pdfFile.Metadata[PdfNames.Pages] = pagesDict;

				// store destinations info to merge with other files later
				PdfCosDictionary sourceNames = this.pdfFile.Metadata[PdfNames.Names] as PdfCosDictionary;
				// Name trees are only gathered here. They are merged into one tree when the
				// document is saved, so entries from every appended file end up together.
				AddNameTreeRootToResourceSet(dests, sourceNames, PdfNames.Dests);
				AddNameTreeRootToResourceSet(jsnames, sourceNames, PdfNames.JavaScript);
				AddNameTreeRootToResourceSet(efnames, sourceNames, PdfNames.EmbeddedFiles);

				return;
			}

			// merge current file with previous one
			MergePages(this.pdfFile, pdfFile);
			MergeOutlines(this.pdfFile, pdfFile);
			MergeLayers(this.pdfFile, pdfFile);

			// store destinations info to merge with other files
			var otherSourceNames = pdfFile.Metadata[PdfNames.Names] as PdfCosDictionary;
			AddNameTreeRootToResourceSet(dests, otherSourceNames, PdfNames.Dests);
			AddNameTreeRootToResourceSet(jsnames, otherSourceNames, PdfNames.JavaScript);
			AddNameTreeRootToResourceSet(efnames, otherSourceNames, PdfNames.EmbeddedFiles);

			MergeAcroForm(this.pdfFile, pdfFile);
		}

		/// <summary>
		/// Merges  the pages dictionaries of merged files.
		/// </summary>
		/// <param name="f1">First PDF file.</param>
		/// <param name="f2">Second PDF file.</param>
		private void MergePages(PdfFile f1, PdfFile f2)
		{
			PdfCosDictionary pagesToBeMerged = f1.Metadata[PdfNames.Pages] as PdfCosDictionary;
			PdfCosDictionary pages = f2.Metadata[PdfNames.Pages] as PdfCosDictionary;

			// update Count
			int count1 = pagesToBeMerged.GetKeyValueAsInt(PdfNames.Count, 0);
			int count2 = pages.GetKeyValueAsInt(PdfNames.Count, 0);

			count1 += count2;
			pagesToBeMerged[PdfNames.Count] = new PdfCosNumber(count1);
			// The document state is kept in step with /Count, so the output page count includes
			// the appended pages. For example, 3 + 5 gives 8.
			f1.DocumentState.PageCount = count1;

			// include pages from file 2
			(pagesToBeMerged[PdfNames.Kids] as PdfCosArray).Add(pages);
			pages[PdfNames.Parent] = pagesToBeMerged;
		}

		/// <summary>
		/// Merges  the outlines.
		/// </summary>
		/// <param name="f1">First PDF file.</param>
		/// <param name="f2">Second PDF file.</param>
		private void MergeOutlines(PdfFile f1, PdfFile f2)
		{
			PdfCosDictionary outlines1 = f1.Metadata[PdfNames.Outlines] as PdfCosDictionary;
			PdfCosDictionary outlines2 = f2.Metadata[PdfNames.Outlines] as PdfCosDictionary;
			// if no outline1 just add outlines2 no matter if outline2 exists
			if (outlines1 == null)
			{
				// If the first document has no outline, the second file's outline is used. This
				// may be null, in which case the entry is cleared.
				f1.Metadata[PdfNames.Outlines] = outlines2;
				return;
			}

			// best practice if both are not null
			// in other cases we don't do any implementation
			if (outlines2 != null)
			{
				PdfCosDictionary outlines1Last = outlines1[PdfNames.Last] as PdfCosDictionary;
				if (outlines1Last == null)
				{
					// The first outline has no items, so it is replaced by the second one.
					f1.Metadata[PdfNames.Outlines] = outlines2;
					return;
				}
				PdfCosDictionary outlines2First = outlines2[PdfNames.First] as PdfCosDictionary;
				if (outlines2First != null)
				{
					// update Count
					int count1 = outlines1.GetKeyValueAsInt(PdfNames.Count, 0);
					int count2 = outlines2.GetKeyValueAsInt(PdfNames.Count, 0);

					// The counts are summed. For example, 4 + 6 gives 10. Negative counts, which
					// mark closed items, are summed as they are.
					count1 += count2;
					outlines1[PdfNames.Count] = new PdfCosNumber(count1);

					// link lists
					outlines1Last[PdfNames.Next] = outlines2First;
					outlines2First[PdfNames.Prev] = outlines1Last;
					outlines1[PdfNames.Last] = outlines2[PdfNames.Last];

					// set Parents
					while (outlines2First != null)
					{
						outlines2First[PdfNames.Parent] = outlines1;
						outlines2First = outlines2First[PdfNames.Next] as PdfCosDictionary;
					}
				}
			}
		}

		/// <summary>
		/// Merges  the optional content properties.
		/// </summary>
		/// <param name="f1">First PDF file.</param>
		/// <param name="f2">Second PDF file.</param>
		private void MergeLayers(PdfFile f1, PdfFile f2)
		{
			PdfCosDictionary ocProps1 = f1.Metadata[PdfNames.OCProperties] as PdfCosDictionary;
			PdfCosDictionary ocProps2 = f2.Metadata[PdfNames.OCProperties] as PdfCosDictionary;
			// currently f2 might have optional content
			if (ocProps2 != null)
			{
				if (ocProps1 == null)
				{
					f1.Metadata[PdfNames.OCProperties] = ocProps2;
					return;
				}
				PdfCosArray ocGroup1 = ocProps1[PdfNames.OCGs] as PdfCosArray;
				PdfCosArray ocGroup2 = ocProps2[PdfNames.OCGs] as PdfCosArray;
				if (ocGroup2 != null)
				{
					if (ocGroup1 == null)
					{
						ocProps1[PdfNames.OCGs] = ocGroup2;
					}
					else
					{
						// Optional content groups are appended without checking for duplicates.
						// Groups from each file are separate objects.
						ocGroup1.AddRange(ocGroup2);
					}
				}
				// merge default view info
				PdfCosDictionary defaultView1 = ocProps1[PdfNames.D] as PdfCosDictionary;
				PdfCosDictionary defaultView2 = ocProps2[PdfNames.D] as PdfCosDictionary;

				if (defaultView2 != null)
				{
					if (defaultView1 == null)
					{
						ocProps1[PdfNames.D] = defaultView2;
					}
					else
					{
						MergeLayersDefaultViews(defaultView1, defaultView2);
					}
				}

				PdfCosArray alternateViews1 = ocProps1[PdfNames.Configs] as PdfCosArray;
				PdfCosArray alternateViews2 = ocProps2[PdfNames.Configs] as PdfCosArray;
				if (alternateViews2 != null)
				{
					if (alternateViews1 == null)
					{
						ocProps1[PdfNames.Configs] = alternateViews2;
					}
					else
					{
						alternateViews1.AddRange(alternateViews2);
					}
				}
			}
		}

		/// <summary>
		/// Merges  optional content default views.
		/// </summary>
		/// <param name="defaultView1">First default view.</param>
		/// <param name="defaultView2">Second default view.</param>
		private void MergeLayersDefaultViews(PdfCosDictionary defaultView1, PdfCosDictionary defaultView2)
		{
			// individual props
			CopyValueIfNotExist(defaultView1, defaultView2, PdfNames.Name);
			CopyValueIfNotExist(defaultView1, defaultView2, PdfNames.Creator);
			CopyValueIfNotExist(defaultView1, defaultView2, PdfNames.BaseState);

			// arrays
			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.ON);
			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.OFF);

			CopyValueIfNotExist(defaultView1, defaultView2, PdfNames.Intent);

			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.AS);
			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.Order);

			CopyValueIfNotExist(defaultView1, defaultView2, PdfNames.ListMode);

			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.RBGroups);
			AppendArraysIfExist(defaultView1, defaultView2, PdfNames.Locked);
		}

		/// <summary>
		/// Copies the specified value if doesn't exist. (actually just for consistency)
		/// </summary>
		/// <param name="defaultView1">First default view.</param>
		/// <param name="defaultView2">Second default view.</param>
		/// <param name="valueName">Name of the value.</param>
		private void CopyValueIfNotExist(PdfCosDictionary defaultView1, PdfCosDictionary defaultView2, PdfCosName valueName)
		{
			PdfCosObject objLeft = defaultView1[valueName];
			PdfCosObject objRight = defaultView2[valueName];
			if (objRight != null)
			{
				if (objLeft == null)
				{
					defaultView1[valueName] = objRight;
				}
			}
		}

		/// <summary>
		/// Appends the arrays if both exist.
		/// </summary>
		/// <param name="defaultView1">First default view.</param>
		/// <param name="defaultView2">Second default view.</param>
		/// <param name="arrayName">Name of the array.</param>
		private void AppendArraysIfExist(PdfCosDictionary defaultView1, PdfCosDictionary defaultView2, PdfCosName arrayName)
		{
			PdfCosArray arrLeft = defaultView1[arrayName] as PdfCosArray;
			PdfCosArray arrRight = defaultView2[arrayName] as PdfCosArray;

			if (arrRight != null)
			{
				if (arrLeft == null)
				{
					defaultView1[arrayName] = arrRight;
				}
				else
				{
					arrLeft.AddRange(arrRight);
				}
			}
		}

		/// <summary>
		/// Merges  the document catalog NameTrees if exist.
		/// </summary>
		/// <param name="resourceSet">Destination resource set</param>
		/// <param name="names">Document catalog NameTree.</param>
		/// <param name="resourceName">Name of resource to copy.</param>
		private void AddNameTreeRootToResourceSet(ResourceSet resourceSet, PdfCosDictionary names, PdfCosName resourceName)
		{
			if (names != null)
			{
				PdfCosDictionary treeRoot = names[resourceName] as PdfCosDictionary;
				if (treeRoot != null)
				{
					ResourceSet sourceTreeRoot = new ResourceSet(treeRoot);
					sourceTreeRoot.Traverse();
					resourceSet.MergeWith(sourceTreeRoot);
				}
			}
		}

		/// <summary>
		/// Creates the names cos dictionary.
		/// </summary>
		/// <returns>PdfCosDictionary object.</returns>
		private PdfCosDictionary CreateNamesCosDictionary()
		{
			PdfCosDictionary result = new PdfCosDictionary();

			if (!dests.Empty())
			{
				dests.FinishMerging();
				// Each tree is sorted, and split into child nodes when it holds more than 32
				// entries, before it is attached. The 32 is used for all three trees.
				dests.SortAndDivideIfNeeded(32);
				result[PdfNames.Dests] = dests.RootTreeNode;
			}

			if (!jsnames.Empty())
			{
				jsnames.FinishMerging();
				jsnames.SortAndDivideIfNeeded(32);
				result[PdfNames.JavaScript] = jsnames.RootTreeNode;
			}

			if (!efnames.Empty())
			{
				efnames.FinishMerging();
				efnames.SortAndDivideIfNeeded(32);
				result[PdfNames.EmbeddedFiles] = efnames.RootTreeNode;
			}

			return result;
		}

		/// <summary>
		/// Merges  the interactive forms if exist.
		/// </summary>
		/// <param name="f1">First PDF file.</param>
		/// <param name="f2">Second PDF file.</param>
		private void MergeAcroForm(PdfFile f1, PdfFile f2)
		{
			PdfCosDictionary acroform1 = f1.Metadata[PdfNames.AcroForm] as PdfCosDictionary;
			PdfCosDictionary acroform2 = f2.Metadata[PdfNames.AcroForm] as PdfCosDictionary;
			if (acroform2 != null)
			{
				if (acroform1 == null)
				{
					f1.Metadata[PdfNames.AcroForm] = acroform2;
				}
				else
				{
					PdfCosArray fields1 = acroform1[PdfNames.Fields] as PdfCosArray;
					if (fields1 == null)
					{
						// A missing /Fields array is created so that fields from the second form
						// have somewhere to go.
						fields1 = new PdfCosArray();
						acroform1[PdfNames.Fields] = fields1;
					}

					PdfCosArray fields2 = acroform2[PdfNames.Fields] as PdfCosArray;
					if (fields2 != null)
					{
						if (fields2.Length > 0)
						{
							for (int i = 0; i < fields2.Length; i++)
							{
								// Entries that are not dictionaries arrive as null and are ignored
								// by MergeFormField.
								MergeFormField(fields2[i] as PdfCosDictionary, fields1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges  the form field. Actually because we usually deal with flat hierarchy (all fileds are on 1 level) this method could be simplified.
		/// </summary>
		/// <param name="sourceField">Source field.</param>
		/// <param name="destFields">Destination fields.</param>
		private void MergeFormField(PdfCosDictionary sourceField, PdfCosArray destFields)
		{
			if (sourceField == null)
			{
				return;
			}

			// check if there's such field already
			string key = sourceField.GetKeyValueAsString(PdfNames.T, "");
			// if not (non-terminal) leaf we just add and exit
			if (key == "")
			{
				// A field with no /T, or an empty /T, cannot match any existing field by name, so
				// it is appended as is.
				destFields.Add(sourceField);
				return;
			}
			// if non-terminal we have to merge with same lookink for same kid
			bool found = false;
			for (int i = 0; i < destFields.Length; i++)
			{
				PdfCosDictionary df = destFields[i] as PdfCosDictionary;
				// A field with the same partial name /T is treated as the same field. Its widgets
				// or kids are merged instead of adding a duplicate entry with that name. This
				// assumes every entry in destFields is a dictionary.
				if (df.GetKeyValueAsString(PdfNames.T, "") == key)
				{
					// have to merge
					PdfCosArray srcKids = sourceField[PdfNames.Kids] as PdfCosArray;
					PdfCosArray dstKids = df[PdfNames.Kids] as PdfCosArray;

					if (srcKids != null && dstKids != null)
					{
						for (int j = 0; j < srcKids.Length; j++)
						{
							MergeFormField(srcKids[j] as PdfCosDictionary, dstKids);
						}
					}
					else if (srcKids == null && dstKids == null)
					{
						// neither kids - they are leaf both, we have to add new one and fix parent
						var destField = FormFieldHelper.SplitWidget(df);
						// Both fields are terminal and carry their own widgets. Each one is split
						// so its widget becomes a kid before the two kid lists are joined.
						// Splitting must happen before RemoveWidgetAnnot, because that method
						// reads Kids[0].
						RemoveWidgetAnnot(df);
						var sourceField1 = FormFieldHelper.SplitWidget(sourceField);
						RemoveWidgetAnnot(sourceField);

						// Kids are read again after SplitWidget, because the split is what creates
						// them on a former leaf.
						srcKids = sourceField[PdfNames.Kids] as PdfCosArray;
						dstKids = df[PdfNames.Kids] as PdfCosArray;
						dstKids.AddRange(srcKids);
					}
					else if (srcKids == null && dstKids != null)
					{
						// # same as previous, but we know that Kids in source is null
						var sourceField1 = FormFieldHelper.SplitWidget(sourceField);
						RemoveWidgetAnnot(sourceField);

						// The destination already has kids, so only the source field is split
						// before its new kids are appended.
						srcKids = sourceField[PdfNames.Kids] as PdfCosArray;
						dstKids.AddRange(srcKids);
					}
					else
					{
						//#same as first one, just the kid is not in tree but in sourceField not null
						var destField = FormFieldHelper.SplitWidget(df);
						RemoveWidgetAnnot(df);

						// The source already has Kids, so only the destination field is split. The
						// source kids are then appended to it.
						dstKids = df[PdfNames.Kids] as PdfCosArray;
						dstKids.AddRange(srcKids);
					}
					found = true;
					break;
				}
			}
			// just didn't find this field, we add and exit
			if (!found)
			{
				// No existing field has this name, so the whole source field subtree is appended
				// unchanged.
				destFields.Add(sourceField);
			}
		}

		/// <summary>
		/// Removes the widget annot.
		/// </summary>
		/// <param name="sourceField">Source field.</param>
		private void RemoveWidgetAnnot(PdfCosDictionary sourceField)
		{

			// Assumes Kids exists and its first element is the widget annotation that SplitWidget
			// has just split off. Any page /Annots entry that still points at the field dictionary
			// is redirected to that widget, so the page keeps a reference to its annotation and
			// not to the field.
			PdfCosDictionary annot = (sourceField[PdfNames.Kids] as PdfCosArray)[0] as PdfCosDictionary;
			PdfCosDictionary P = annot[PdfNames.P] as PdfCosDictionary;
			if (P != null)
			{
				// remove in in P / Annots
				PdfCosArray annots = P[PdfNames.Annots] as PdfCosArray;
				if (annots == null)
				{
					annots = new PdfCosArray();
					P[PdfNames.Annots] = annots;
				}
				for (int i = 0; i < annots.Length; i++)
				{
					if ((object)annots[i] == sourceField)
					{
						annots[i] = annot;
						break;
					}
				}
			}
		}
	}
}
