/*
 * Talks to a WebDAV server through HttpWebRequest: each public operation turns a path into a URI,
 * sends PROPFIND, MKCOL, GET, PUT or PROPPATCH requests through DoWebRequest, and parses any
 * multistatus XML reply. All paths are resolved against the Server value of the ConnectionParams
 * given to the constructor, and its credentials go with every request when a username is set. Most
 * public methods catch exceptions, log them as warnings and return a WebDavClientResult carrying
 * the message; TestConnection, GetFullRemotePath and the private helpers let exceptions escape.
 * UploadFile chains the others: it probes the parent with GetPath, creates missing collections one
 * level at a time, PUTs the bytes and then sets properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using PriraTor.Connectors.WebDav.Library.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Library
{
    /// <summary>
    /// Holds no per-request state beyond the connection settings and logger, so one instance can
    /// issue any number of calls in sequence.
    /// </summary>
    class WebDavClient
    {
        private readonly ILogger _logger;
        private readonly ConnectionParams _connectionParams;

        /// <summary>
        /// ConnectionParams is a class and is kept by reference, so later changes to its Server or
        /// credentials affect the requests that follow.
        /// </summary>
        public WebDavClient(ConnectionParams connection_params, ILogger logger)
        {
            _connectionParams = connection_params;
            _logger = logger;
        }

        /// <summary>
        /// Sends a body-less PROPFIND with Depth 0 to the server root, with a trailing slash, which
        /// asks only for the root's own properties; any 2xx status counts as success and any other
        /// status returns its status description. Nothing is caught here, so exceptions from the
        /// request reach the caller.
        /// </summary>
        public WebDavClientResult TestConnection()
        {
            var reqheaders = new Dictionary<string, string>();
            reqheaders.Add("Depth", "0");

            var res = DoWebRequest(GetRemoteUri(_connectionParams.Server, true), "PROPFIND", reqheaders);
            if((int)res.StatusCode >= 200 && (int)res.StatusCode <= 299)
            {
                return WebDavClientResult.Ok();
            }
            else
            {
                return WebDavClientResult.Error(res.StatusDescription);
            }
        }

        /// <summary>
        /// Normalises the path to exactly one trailing slash or none, then escapes characters not
        /// allowed in a URI, such as spaces. Example: ".../docs//" trims to ".../docs", then
        /// becomes ".../docs/" with append_trailing_slash true and stays ".../docs" with false.
        /// Collections are addressed with the slash so that relative names resolve inside them.
        /// </summary>
        private Uri GetRemoteUri(string remote_path, bool append_trailing_slash)
        {
            remote_path = remote_path.TrimEnd('/');
            remote_path += append_trailing_slash ? "/" : "";
            return new Uri(Uri.EscapeUriString(remote_path));
        }

        /// <summary>
        /// Joins a path relative to the server root onto Server with exactly one slash between
        /// them, because the Server setter strips trailing slashes and leading slashes are trimmed
        /// here: "/docs/a" and "docs/a" both give Server + "/docs/a", and an empty path gives
        /// Server + "/". OriginalString returns the joined text as written, unescaped, so it can
        /// later go through GetRemoteUri, which does the escaping.
        /// </summary>
        public string GetFullRemotePath(string relative_remote_path)
        {
            relative_remote_path = relative_remote_path.TrimStart('/');
            var uri = new Uri(_connectionParams.Server + "/" + relative_remote_path);
            return uri.OriginalString;
        }

        /// <summary>
        /// Reverses GetFullRemotePath: both sides are escaped the same way, MakeRelativeUri strips
        /// the root prefix, a leading slash is put back and escapes are decoded. Example: Server +
        /// "/docs/my file" yields "/docs/my file".
        /// </summary>
        private string GetRelativeRemotePath(string remote_path)
        {
            // The trailing slash makes the last segment of Server a directory; without it
            // MakeRelativeUri keeps that segment, so a Server ending in "/dav" would give
            // "dav/docs" instead of "docs".
            var root_uri = new Uri(Uri.EscapeUriString(_connectionParams.Server + "/"));
            var remote_path_uri = new Uri(Uri.EscapeUriString(remote_path));
            var relative_uri = root_uri.MakeRelativeUri(remote_path_uri);

            var relative_path = Uri.UnescapeDataString("/" + relative_uri.OriginalString);

            return relative_path;
        }

        /// <summary>
        /// Builds and sends one synchronous request and returns the response, which the caller then
        /// owns. Method, credentials and headers are set, and ContentLength is fixed, before
        /// GetRequestStream is called, because the request can no longer be changed once its body
        /// stream is open.
        /// </summary>
        private HttpWebResponse DoWebRequest(Uri uri, string request_method, IDictionary<string, string> headers, byte[] content = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            // 20000 ms, i.e. 20 seconds, applied to both GetRequestStream and GetResponse.
            request.Timeout = 20000;

            // This is a process-wide static setting, so every HttpWebRequest in the process stops
            // waiting for a 100-Continue reply before sending its body, not only this client's
            // requests.
            ServicePointManager.Expect100Continue = false;

            // With no username the request goes out without credentials; PreAuthenticate lets
            // later requests to the same URI prefix send the Authorization header up front once a
            // challenge has succeeded.
            if (!string.IsNullOrEmpty(_connectionParams.Username))
            {
                request.Credentials = new NetworkCredential(_connectionParams.Username, _connectionParams.Password, _connectionParams.UserDomain);
                request.PreAuthenticate = true;
            }
            request.Method = request_method;

            if (headers != null)
            {
                foreach (var key in headers.Keys)
                {
                    // Set replaces any value already present for that header name.
                    request.Headers.Set(key, headers[key]);
                }
            }
            if (content != null)
            {
                // ContentLength must equal the bytes written; an empty array still sends a
                // zero-length body, while null sends no body at all.
                request.ContentLength = content.Length;
                var rst = request.GetRequestStream();
                rst.Write(content, 0, content.Length);
                rst.Close();
            }

            // The response holds its connection until it, or its stream, is disposed.
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Maps one d:response element of a multistatus reply to a NodeInfo. The prefix d is bound
        /// to the DAV: namespace here because XPath needs an explicit prefix for namespaced
        /// elements, whatever prefix the server itself used. The href is unescaped first and
        /// GetRelativeRemotePath escapes it again, which puts both paths in the same form for
        /// MakeRelativeUri.
        /// </summary>
        private NodeInfo ExtractNodeInfo(XmlDocument xml, XmlNode node)
        {
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("d", "DAV:");

            var nodeInfo = new NodeInfo();
            nodeInfo.FullPath = Uri.UnescapeDataString(node.SelectSingleNode("d:href", ns).InnerText);
            nodeInfo.RelativePath = GetRelativeRemotePath(nodeInfo.FullPath);
            nodeInfo.DisplayName = node.SelectSingleNode("d:propstat/d:prop/d:displayname", ns).InnerText;
            // A resource counts as a collection only when its resourcetype contains a collection
            // element; an empty resourcetype reads as a plain file.
            nodeInfo.IsCollection = node.SelectSingleNode("d:propstat/d:prop/d:resourcetype/d:collection", ns) != null;

            // When ishidden is absent, IsHidden keeps its default of false; only the exact text
            // "1" sets it true, so "true" or "0" both read as false.
            if(node.SelectSingleNode("d:propstat/d:prop/d:ishidden", ns) != null)
            {
                nodeInfo.IsHidden = node.SelectSingleNode("d:propstat/d:prop/d:ishidden", ns).InnerText == "1";
            }

            return nodeInfo;
        }

        /// <summary>
        /// Fetches one resource's own properties with a Depth 0 PROPFIND asking for displayname,
        /// resourcetype and ishidden, and reads the first child of the multistatus root as its
        /// d:response. Any failure, including an error status that makes GetResponse throw, comes
        /// back as an Error result, which UploadFile treats as the path not existing.
        /// </summary>
        public WebDavClientResult<NodeInfo> GetPath(string remote_path)
        {
            try
            {
                var uri = GetRemoteUri(remote_path, true);
                var body = new StringBuilder();
                body.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                body.Append("<propfind xmlns=\"DAV:\">");
                body.Append("  <prop>");
                body.Append("    <displayname/>");
                body.Append("    <resourcetype/>");
                body.Append("    <ishidden/>");
                body.Append("  </prop>");
                body.Append("</propfind>");

                IDictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Depth", "0");
                
                // The XML is fully loaded before the using block disposes the response stream.
                using (var stream = DoWebRequest(uri, "PROPFIND", headers, Encoding.UTF8.GetBytes(body.ToString())).GetResponseStream())
                {
                    var xml = new XmlDocument();
                    xml.Load(stream);
                    
                    return WebDavClientResult.Ok(ExtractNodeInfo(xml, xml.DocumentElement.FirstChild));
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error<NodeInfo>(ex.Message);
            }
        }

        /// <summary>
        /// Lists the direct children of a collection with a Depth 1 PROPFIND, asking for the same
        /// properties as GetPath.
        /// </summary>
        public WebDavClientResult<List<NodeInfo>> GetPathContents(string remote_path)
        {
            try
            {
                var uri = GetRemoteUri(remote_path, true);
                var body = new StringBuilder();
                body.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                body.Append("<propfind xmlns=\"DAV:\">");
                body.Append("  <prop>");
                body.Append("    <displayname/>");
                body.Append("    <resourcetype/>");
                body.Append("    <ishidden/>");
                body.Append("  </prop>");
                body.Append("</propfind>");

                IDictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Depth", "1");

                using (var stream = DoWebRequest(uri, "PROPFIND", headers, Encoding.UTF8.GetBytes(body.ToString())).GetResponseStream())
                {
                    var nodes = new List<NodeInfo>();
                    var xml = new XmlDocument();
                    xml.Load(stream);
                    //Remove 1st element of returned PROPFIND.
                    //First element is always returned due to Depth = 1.
                    //Remove it so that this function can be consistently be used when enumerating nodes.
                    if(xml.DocumentElement.ChildNodes.Count > 0)
                    {
                        xml.DocumentElement.RemoveChild(xml.DocumentElement.FirstChild);
                        // Each remaining d:response becomes one NodeInfo in the order the server
                        // sent them; a reply holding only the collection itself yields an empty
                        // list.
                        foreach (XmlNode node in xml.DocumentElement.ChildNodes)
                        {
                            nodes.Add(ExtractNodeInfo(xml, node));
                        }
                    }
                    return WebDavClientResult.Ok(nodes);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error<List<NodeInfo>>(ex.Message);
            }
        }

        /// <summary>
        /// Creates one collection with MKCOL at the folder path plus collection_name, always
        /// addressed with a trailing slash. An empty collection_name leaves "folder/", which
        /// GetRemoteUri trims and re-slashes, so the folder path itself is created; UploadFile
        /// relies on this. MKCOL makes only one level, so the parent must already exist.
        /// </summary>
        public WebDavClientResult CreateCollection(string remote_folder_path, string collection_name)
        {
            try
            {
                remote_folder_path = remote_folder_path.TrimEnd('/');
                remote_folder_path += "/" + collection_name;
                var uri = GetRemoteUri(remote_folder_path, true);
                var rmName = "MKCOL".ToString();

                // Only success matters here; an error status makes GetResponse throw, and the
                // catch below turns it into an Error result.
                DoWebRequest(uri, rmName, null).Dispose();

                return WebDavClientResult.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Streams a GET response into a local file in 4096-byte chunks; FileMode.Create replaces
        /// an existing file or creates a new one. The file is addressed without a trailing slash.
        /// </summary>
        public WebDavClientResult DownloadFile(string remote_file_path, string local_file_path)
        {
            try
            {
                var uri = GetRemoteUri(remote_file_path, false);
                var rmName = "GET".ToString();
                var response = DoWebRequest(uri, rmName, null);
                using (var dataStream = response.GetResponseStream())
                {
                    using (var fileStream = new FileStream(local_file_path, FileMode.Create, FileAccess.Write))
                    {
                        var buff = new byte[4096];
                        var i = 0;
                        // Read returns 0 only at the end of the stream; that last pass writes zero
                        // bytes and ends the loop.
                        do
                        {
                            i = dataStream.Read(buff, 0, buff.Length);
                            fileStream.Write(buff, 0, i);
                        } while (i > 0);
                    }
                }

                return WebDavClientResult.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error(ex.Message);
            }
        }
        
        /// <summary>
        /// Uploads a local file into a remote folder and returns the final document URI;
        /// parent_remote_path is a full path such as GetFullRemotePath produces. The whole file is
        /// read into memory before the PUT, and properties are set only after the PUT succeeds, so
        /// a property failure returns an Error even though the file is already stored.
        /// </summary>
        public WebDavClientResult<string> UploadFile(string local_file_path, string parent_remote_path, string file_name, IEnumerable<PropValue> props)
        {
            try
            {
                
                var parent_node_info = GetPath(parent_remote_path);
                GetRemoteUri(_connectionParams.Server, true);

                var remote_uri = GetRemoteUri(parent_remote_path, false);

                //Ensure parent folder exists before uploading document
                if (!parent_node_info.Success)
                {
                    // Walks the folder path from the root one segment at a time, probing each
                    // level and creating it when the probe fails, since MKCOL cannot create
                    // intermediate levels. Example: relative "/a/b" probes Server + "/a", then
                    // Server + "/a/b". After the loop, parent_node_info describes the deepest
                    // level.
                    var relative_path = GetRelativeRemotePath(parent_remote_path);
                    var path_parts = relative_path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    var relative_path_running = "";
                    foreach (var relative_path_part in path_parts)
                    {
                        relative_path_running += "/" + relative_path_part;
                        var remote_path_running = GetFullRemotePath(relative_path_running);
                        parent_node_info = GetPath(remote_path_running);
                        if (!parent_node_info.Success)
                        {
                            // An empty name makes CreateCollection target remote_path_running
                            // itself; a failed MKCOL stops the upload and returns its message.
                            var create_result = CreateCollection(remote_path_running, "");
                            if (!create_result.Success)
                            {
                                return WebDavClientResult.Error<string>(create_result.ErrorMessage);
                            }
                            // Probing again makes parent_node_info reflect the new collection,
                            // including IsCollection, for the check below.
                            parent_node_info = GetPath(remote_path_running);
                        }
                    }
                }
                // The ?. covers Error results, whose Value is null, so only a confirmed collection
                // gets the file name appended; otherwise the PUT goes to the parent path itself,
                // as computed above.
                if (parent_node_info.Value?.IsCollection == true)
                {
                    // The base ends in '/', so URI resolution places file_name inside the folder:
                    // ".../docs/" plus "a.pdf" gives ".../docs/a.pdf", whereas without the slash
                    // "docs" would be replaced.
                    remote_uri = new Uri(GetRemoteUri(parent_remote_path, true), file_name);
                }

                var file_contents = File.ReadAllBytes(local_file_path);

                DoWebRequest(remote_uri, "PUT", null, file_contents).Dispose();

                // Runs against the same URI as the PUT; it throws on any property error, which the
                // catch below turns into an Error result.
                UpdateDocumentProperties(remote_uri, props);

                return WebDavClientResult.Ok(remote_uri.OriginalString);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error<string>(ex.Message);
            }
        }

        /// <summary>
        /// Sets every given property on a document with one PROPPATCH and throws if the server
        /// reports any of them as not set; null or empty input sends nothing. Names go into the
        /// body as element names, so they need either the D: prefix that the body declares for DAV:
        /// or no prefix, and XmlConvert.VerifyName throws on names that are not valid XML names,
        /// such as one containing a space.
        /// </summary>
        private void UpdateDocumentProperties(Uri document_uri, IEnumerable<PropValue> properties)
        {
            if (properties == null || !properties.Any())
            {
                return;
            }

            var body = new StringBuilder();
            body.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            body.Append("<D:propertyupdate xmlns:D=\"DAV:\">");
            body.Append("<D:set>");
            body.Append("<D:prop>");
            foreach (var prop in properties)
            {
                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities so
                // that each value is sent as text rather than markup; "A & B" becomes "A &amp; B".
                body.Append(string.Format("<{0}>{1}</{0}>", XmlConvert.VerifyName(prop.Name), SecurityElement.Escape(prop.Value)));
            }
            body.Append("</D:prop>");
            body.Append("</D:set>");
            body.Append("</D:propertyupdate>");

            using (var stream = DoWebRequest(document_uri, "PROPPATCH", null, Encoding.UTF8.GetBytes(body.ToString())).GetResponseStream())
            {
                var xml = new XmlDocument();
                xml.Load(stream);
                var ns = new XmlNamespaceManager(xml.NameTable);
                ns.AddNamespace("d", "DAV:");

                // Each d:propstat groups the properties that share one status; any status other
                // than the exact text "HTTP/1.1 200 OK" counts as a failure, named after the first
                // property in that propstat.
                var status_nodes = xml.DocumentElement.SelectNodes("d:response/d:propstat/d:status", ns);

                var prop_errors = new List<string>();
                foreach (XmlNode node in status_nodes)
                {
                    if (node.InnerText != "HTTP/1.1 200 OK")
                    {
                        var prop = node.ParentNode.SelectSingleNode("d:prop", ns).FirstChild.LocalName;
                        prop_errors.Add($"{prop} (Status={node.InnerText})");
                    }
                }
                if (prop_errors.Count > 0)
                {
                    var prop_errors_msg = string.Join("; ", prop_errors.ToArray());
                    // Example message: "Unable to update properties: author (Status=HTTP/1.1 403
                    // Forbidden)", with several entries joined by "; ".
                    throw new Exception("Unable to update properties: " + prop_errors_msg);
                }
            }
        }
    }
}
