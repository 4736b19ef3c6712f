using System;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Library;

/// 
/// Provides context for a SharePoint web url.
/// 
public sealed class WebUrl
{
    /// 
    /// Initialize a new instance of the WebUrl class.
    /// 
    /// The SharePoint site URI.
    /// The SharePoint page URI.
    /// 
    public WebUrl(Uri web_uri,Uri page_uri,
                  ILogger logger)
    {
        _siteUri = web_uri;
        _pageUri = page_uri;

        // The page URI is broken down into individual components.  The site relative
        // URL helps determine the directory that we are in (document library, view, or list) 
        // The URI path is then compared to the site URL path to determine the site path.  

        String pathString = page_uri.GetComponents(UriComponents.Path,
                UriFormat.SafeUnescaped);
        // Null paths become empty strings so the length comparison below is safe.
        if (pathString == null) pathString = String.Empty;
        String webPathString = web_uri.GetComponents(UriComponents.Path,
            UriFormat.SafeUnescaped);
        if (webPathString == null) webPathString = String.Empty;

        logger.LogDebug("Comparing page URI path '{0}' to web URI path '{1}'",
            pathString,webPathString);

        // Assumes the page path starts with the site path. If it is not longer, FileUrl and
        // ListRootFolder stay null.
        if (pathString.Length > webPathString.Length)
        {
            _siteRelativeFileUrl = pathString.Substring(webPathString.Length);

            // For example, site "/sites/a" and page "/sites/a/Lists/Tasks/x.aspx" give file URL
            // "/Lists/Tasks/x.aspx" and root "Lists/Tasks".
            string[] folders = _siteRelativeFileUrl.TrimStart('/').Split('/');
            _libraryRootFolder = folders[0];
            if (_libraryRootFolder.Equals("Lists", StringComparison.CurrentCultureIgnoreCase) && folders.Length > 1)
            {
                _libraryRootFolder = _libraryRootFolder + "/" + folders[1];
            }
        }
    }


    /// 
    /// The URI that represents the site.
    /// 
    public Uri SiteUri
    {
        get { return _siteUri; }
    }

    /// 
    /// The site URL as a string.
    /// Calls SiteUri.ToString().
    /// 
    public String SiteUrl
    {
        get { return SiteUri.ToString(); }
    }

    /// 
    /// The URI of this page.
    /// 
    public Uri PageUri
    {
        get { return _pageUri; }
    }

    /// 
    /// Get the name of the root folder for the given library.  This is not 
    /// designed to be a full path, but just the relative name.  Composing the full 
    /// URL from here is relatively straightforward.  (We add the file URL and the 
    /// library rootfolder together.)
    /// 
    public String ListRootFolder
    {
        get { return _libraryRootFolder; }
    }


    /// 
    /// Get the site relative URL to the file that is being accessed.
    /// If there is no site relative URL, this property will return null.
    /// 
    public String FileUrl
    {
        get { return _siteRelativeFileUrl; }
    }



    ///  Contains the site URI.
    private Uri _siteUri;


    /// 
    /// The URI of this page.
    /// 
    private Uri _pageUri;


    /// 
    /// the site relative file URL if there is one.
    /// 
    private String _siteRelativeFileUrl;

    private string _libraryRootFolder;

} // end class WebUrl
