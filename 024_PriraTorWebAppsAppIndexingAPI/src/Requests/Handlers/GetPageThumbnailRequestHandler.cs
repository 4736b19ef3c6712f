/*
 * Renders one page of an item's stored file as a JPEG thumbnail of a requested size. Handle calls
 * getThumbnail, which uses guardItem to load the item with its queue and file and to check queue
 * view permission. The file is fetched from the repository, and its content stream is rendered
 * with ThumbnailUtil for the requested page. The result is scaled by resize and copied into a
 * fresh stream. Handle wraps that stream as a temporary file named icon.jpg, with a MIME type
 * mapped from the same name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetPageThumbnailRequestHandler : IRequestHandler<GetPageThumbnailRequest, TempFileActionResult>
{
	private readonly IndexingReadContext _read;
	private readonly IFileStorageRepository _fileRepository;
	private readonly IFileStorageService _fileStorageService;
	private readonly IPermissionsService _authz;
	private readonly IPrincipal _user;
	private readonly IMimeMappingService _mimeService;

	public GetPageThumbnailRequestHandler(
        IndexingReadContext read,
		IFileStorageRepository fileRepository,
		IPermissionsService authz, IFileStorageService fileStorageService, IPrincipal user, IMimeMappingService mimeService)
	{
		_read = read;
		_fileRepository = fileRepository;
		_authz = authz;
		_fileStorageService = fileStorageService;
		_user = user;
		_mimeService = mimeService;
	}

	private string getMimeType(String name)
	{
		return _mimeService.Map(name);
	}

	public async Task<TempFileActionResult> Handle(GetPageThumbnailRequest request, CancellationToken cancellationToken)
	{
		const string extension = "jpg";

		Stream stream = await getThumbnail(request, cancellationToken);
		var temp = new TempFileActionResult(new StreamTemporaryFile(stream, $"icon.{extension}"));
		temp.MimeType = getMimeType($"icon.{extension}");
		return temp;
	}

	private async Task<Stream> getThumbnail(GetPageThumbnailRequest request, CancellationToken cancellationToken)
	{
		ItemDto item = await guardItem(request);

		Guid itemFileId = item.File.Id;

		IFile file = _fileRepository.Get(itemFileId);

		Stream stream = await getThumbnail(request, file, cancellationToken);

		return stream;
	}

	private async Task<Stream> getThumbnail(GetPageThumbnailRequest request, IFile file, CancellationToken cancellationToken)
	{
		// Both streams are disposed when the method ends; the position is reset so rendering reads
		// from the start.
		await using Stream originalFileStream = file.Subject.Open();
		originalFileStream.Position = 0;
		using var thumbnailStream = new MemoryStream();

		await ThumbnailUtil.GeneratePdfThumbnail(originalFileStream, thumbnailStream, request.PageNumber, 300, 70);

		using var resized = new MemoryStream();
		// resize disposes thumbnailStream itself through its await using block.
		await resize(thumbnailStream, request, resized);

		resized.Position = 0;

		// resized is disposed when this method returns, so its bytes are copied into a new stream
		// that the caller owns, rewound for reading.
		var finalStream = new MemoryStream();
		await resized.CopyToAsync(finalStream, cancellationToken);
		finalStream.Position = 0;
		return finalStream;
	}

	private async Task<ItemDto> guardItem(GetPageThumbnailRequest request)
	{
		// A malformed ItemId makes the Guid constructor throw before any lookup.
		var itemId = new Guid(request.ItemId);

		// Queue and File are included because the permission check and the file lookup both read
		// them.
		ItemDto? item = await _read.Items
			.Include(dto => dto.Queue)
			.Include(dto => dto.File)
			.Where(i => i.Id == itemId)
			.FirstOrDefaultAsync();

		if (item == null) throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");

		// An unauthorized user gets the same 404 as for a missing item, so the response does not
		// show whether the item exists.
		if (!_authz.Authorize(_user, IndexingResource.ForQueue(item.Queue.Id), IndexingOperations.Queue.View))
		{
			throw new HttpResponseException(HttpStatusCode.NotFound, $"Item {request.ItemId} could not be found");
		}

		return item;
	}

	private static async Task resize(Stream original, GetPageThumbnailRequest request, Stream resized)
	{
		await using (original)
		{
			original.Position = 0;

			// An empty rendering leaves the output stream empty instead of failing in
			// Image.FromStream.
			if (original.Length == 0)
			{
				return;
			}

			using Image image = Image.FromStream(original);

			int max = Math.Max(image.Height, image.Width);
			int size = getSize(request);

			if (size == 0)
			{
				throw new InvalidOperationException();
			}

			// The longest side is scaled to the target size. For example, an 800x600 image with
			// size m gives a ratio of 128/800 = 0.16 and a result of 128x96.
			float ratio = (float)size / (float)max;

			using var resizedImage = new Bitmap(image, (int)Math.Floor(image.Width * ratio), (int)Math.Floor(image.Height * ratio));
			resizedImage.Save(resized, ImageFormat.Jpeg);
		}
	}

	/// <summary>
	/// Maps the size code to a pixel length for the longest side; any other value, null included,
	/// gives 512.
	/// </summary>
	private static int getSize(GetPageThumbnailRequest page)
	{
		switch (page.Size)
		{
			case "i":
				return 32;
			case "s":
				return 64;
			case "m":
				return 128;
			case "l":
				return 256;
			default:
				return 512;
		}
	}
}
