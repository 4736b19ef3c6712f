/*
 * Builds and sends one HTML digest email per user. SendDigestEmail renders a queue row for each
 * queue with new or newly indexed items, wraps each page's rows in a page section, and wraps all
 * sections in the outer digest template. Every rendering gets its own fresh filter context of
 * placeholders. Templates come from a Custom folder when present, otherwise from the built-in
 * location. SendEmail embeds the logo as an inline resource and retries SMTP failures, logging
 * rather than throwing when delivery fails.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates;
using Polly;
using Serilog;

namespace PriraTor.WebApps.Indexing.Notifications.Digest;

public class DigestEmailService : IDigestEmailService
{
	private readonly ILogger _logger = Log.ForContext<DigestEmailService>();
	
	private readonly ISmtpService _smtpService;
	private readonly SettingsModel _settings;
	private readonly IPathResolverHelper _resolver;
	private readonly IFileSystem _fileSystem;
	private readonly ConfigurationService _configurationService;

	public DigestEmailService(ISmtpService smtpService,
		SettingsModel settings,
		IPathResolverHelper resolver,
		IFileSystem fileSystem,
		ConfigurationService configurationService)
	{
		_smtpService = smtpService;
		_settings = settings;
		_resolver = resolver;
		_fileSystem = fileSystem;
		_configurationService = configurationService;
	}
	/// <summary>
	/// The default logo is resolved against the current directory. The custom logo goes through the
	/// path resolver and is preferred whenever its file exists.
	/// </summary>
	public const string LogoPath = "wwwroot/content/logo.png";
	public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";

	/// <summary>
	/// Each template name is looked up first under the Custom subfolder, then in the built-in
	/// folder.
	/// </summary>
	private const string digestTemplate = "Digest-Template.html";
	private const string pageTemplate = "Digest-Page.html";
	private const string queueTemplate = "Digest-Queue.html";

	public async Task SendDigestEmail(IProfile user, UserDigest digestInfo)
	{
		string pageTableHtml = "";

		foreach (var page in digestInfo.Pages)
		{
			string queueTableHtml = "";

			// A queue qualifies if either counter is positive, so a queue with 0 new items but 2
			// newly indexed ones is still listed.
			foreach (var queue in page.Queues.Where(q => q.ItemsSinceLastEmail > 0 || q.IndexedItemsSinceLastEmail > 0))
			{
				var queueFilter = buildQueueFilter(user, queue, page.Page);
				queueTableHtml += await loadEmailTemplate(queueTemplate, queueFilter);
			}

			// A page is left out entirely when none of its queues produced any HTML.
			if (queueTableHtml.Length > 0)
			{
				var pageFilter = buildPageFilter(user, page, queueTableHtml);
				pageTableHtml += await loadEmailTemplate(pageTemplate, pageFilter);
			}
		}

		// If no page qualified, this plain sentence fills the digest table and the email is still
		// sent.
		if (pageTableHtml.Length == 0)
		{
			pageTableHtml = "There are no new items to be updated on.";
		}

		var filterContext = buildDigestFilter(user, digestInfo, pageTableHtml);
		
		var emailBody = await loadEmailTemplate(digestTemplate, filterContext);

		await SendEmail(user, digestInfo, emailBody);
	}

	private async Task SendEmail(IProfile User, UserDigest digestInfo, string emailHtml)
	{
		MailMessage message;
		
		// A FormatException while building either address ends the send with a warning. Nothing is
		// sent and nothing is thrown.
		try
		{
			message = new MailMessage(_settings.NotificationSettings.GetMailAddress(), new MailAddress(User.Email))
			{
				Subject = "PriraTor WebApps update"
			};
		}
		catch (FormatException)
		{
			_logger.Warning("Address {email} is invalid. Notification not sent", User.Email);
			return;
		} 
		
		
		var view = AlternateView.CreateAlternateViewFromString(emailHtml, new ContentType("text/html"));

		// The ContentId must match the cid:LogoImage reference in the siteLogo placeholder, or the
		// image will not display inline.
		var logo = new LinkedResource(resolveLogoPath().OpenRead())
		{
			ContentId = "LogoImage",
			ContentType = { MediaType = "image/png" },
		};

		view.LinkedResources.Add(logo);
		
		message.AlternateViews.Add(view);

		_logger.Verbose("Message successfully built");
		
		try
		{
			// RetryAsync(3) means one initial attempt plus up to three retries, so at most four
			// sends. The retry callback logs attempt numbers 1 to 3.
			var retryPolicy = Policy.Handle<SmtpException>()
					.RetryAsync(3, (exception, i, ctx) =>
					{
						_logger.Debug(exception, 
							"Message failed to send to {address}. Attempt {attempt}", User.Email, i);
					});
			
			await retryPolicy.ExecuteAsync(async () =>
			{
				// The same MailMessage instance is reused on every attempt.
				return await _smtpService.SendEmail(message, "RIA Digest");
			});
		}
		catch (Exception e)
		{
			// Errors are swallowed here: exhausted SMTP retries and any non-SMTP exception are
			// only logged, so the caller cannot detect a failed send.
			_logger.Warning(e, "Failed to send mail message to {address}", User.Email);
		}
	}

	private IFilterContext buildQueueFilter(IProfile user, UserDigestQueue queue, IIndexingPage page)
	{
		var fb = new FilterContextBuilderFactory().Default();
		
		fb.AddGlobalPlaceholders(_settings);
		fb.AddUser(user);
		fb.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
		fb.AddPage(page);
		
		fb.AddMember("pageLink", getPageLink(queue.QueueId));
		fb.AddMember("queueId", queue.QueueId);
		
		// The queue called "default" is labelled with its queue type's name instead.
		if (queue.QueueName == "default")
		{
			fb.AddMember("queueName", queue.QueueType.Name);
		}
		else
		{
			fb.AddMember("queueName", queue.QueueName);
		}
		
		fb.AddMember("totalItems", queue.TotalItems);
		fb.AddMember("itemsSinceLastEmail", queue.ItemsSinceLastEmail);
		fb.AddMember("indexedItemsSinceLastEmail", queue.IndexedItemsSinceLastEmail);

		return fb.Build();
	}
	
	private IFilterContext buildPageFilter(IProfile user, UserDigestPage digestPage, string queueTableHtml)
	{
		var fb = new FilterContextBuilderFactory().Default();
		
		fb.AddGlobalPlaceholders(_settings);
		fb.AddUser(user);
		fb.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
		
		fb.AddMember("itemCount", digestPage.ItemCount);
		
		fb.AddMember("queueTable", queueTableHtml);
		
		fb.AddPage(digestPage.Page);
		
		return fb.Build();
	}
	
	private IFilterContext buildDigestFilter(IProfile user, UserDigest digest, string digestTableHtml)
	{
		var fb = new FilterContextBuilderFactory().Default();
		
		fb.AddGlobalPlaceholders(_settings);
		fb.AddUser(user);
		
		// The src points at the LogoImage resource that SendEmail attaches to the HTML view.
		fb.AddMember("siteLogo", "<img alt=\"NORVETRALogo\" src=\"cid:LogoImage\" id=\"NORVETRALogo\" width=\"327\" style=\"width: 100 %; max-width: 327px;\"> " );

		fb.AddSiteUrl(_settings.NotificationSettings.EmailUrl);
		
		fb.AddMember("digestTable", digestTableHtml);

		return fb.Build();
	}

	private string getPageLink(Guid queueId)
	{
		// EmailUrl is concatenated directly, so it must end in '/' for the path to join correctly.
		return _settings.NotificationSettings.EmailUrl + ($"app/indexing/queues/{queueId}/list");
	}

	private async Task<string> loadEmailTemplate(string templateName, IFilterContext context)
	{
		// The template is rendered into memory first, then read back out as a string.
		using var fs = getTemplate(templateName);

		using var ms = new MemoryStream();
		
		await TemplateParser.Render(fs, context, ms);

		// The stream must be rewound after rendering, or ReadToEndAsync would return an empty
		// string.
		ms.Position = 0;
		
		using var sr = new StreamReader(ms);

		return await sr.ReadToEndAsync();
	}

	private IFileInfo resolveLogoPath()
	{
		// CustomLogoPath is a non-blank constant, so this branch always runs, and the fallback is
		// used only when the resolved custom file is missing.
		if (!CustomLogoPath.IsNullOrWhitespace())
		{
			
			_logger.Verbose("Custom logo path: {path}", CustomLogoPath);
		
			if (File.Exists(_resolver.Resolve(CustomLogoPath)))
			{
				var path = _fileSystem.FileInfo.FromFileName(CustomLogoPath);
				_logger.Verbose("Custom logo resolved. Path: {path}", path.FullName);
				
				return path;
			}
		
			_logger.Warning("Custom logo not found. Reverting to default");
		}

		_logger.Verbose("Default logo path: {path}", LogoPath);
		var fallbackPath = _fileSystem.FileInfo.FromFileName(System.IO.Path.Combine(Environment.CurrentDirectory, LogoPath));
		_logger.Verbose("Default logo resolved. Path: {path}", fallbackPath.FullName);

		return fallbackPath;
	}

	private Stream getTemplate(string templateName)
	{
		// The lookup order is the custom template, then the Azure-mode file, then the built-in
		// template read through the file system abstraction.
		var templatePath = "~/App_Data/Templates/Digest";
		
		// First check for an email template customisation, and return it if it exists

		var customTemplate = System.IO.Path.Combine(templatePath, "Custom", templateName);
		
		if (_fileSystem.File.Exists(customTemplate))
		{
			return _fileSystem.FileInfo.FromFileName(customTemplate).OpenRead();
		}
		
		// If no customisation exists, get the built in template (check azure first)
		var path = System.IO.Path.Combine(templatePath, templateName);
		
		if (checkAzureTemplate(path, out var azureFileStream))
		{
			return azureFileStream;
		}
		
		return _fileSystem.FileInfo.FromFileName(path).OpenRead();
	}
	
	/// <summary>
	/// This applies only in Azure mode. A leading "~" is replaced by the current directory, so
	/// "~/App_Data/Templates/Digest/Digest-Page.html" becomes
	/// &lt;CurrentDirectory&gt;/App_Data/Templates/Digest/Digest-Page.html. The file is read with
	/// System.IO directly rather than through _fileSystem.
	/// </summary>
	private bool checkAzureTemplate(string path, out System.IO.Stream fileStream)
	{
		fileStream = null;
		
		if (!_configurationService.IsAzureMode)
		{
			return false;
		}
		
		if (path.StartsWith("~"))
		{
			path = Path.Combine(Environment.CurrentDirectory, path.TrimStart('~').TrimStart('/'));
		}
		
		// A missing file returns false with a null stream, and getTemplate then falls back to its
		// own lookup.
		if (!File.Exists(path))
		{
			return false;
		}

		fileStream = File.OpenRead(path);

		return true;
	}
}
