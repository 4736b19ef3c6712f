/*
 * Immutable remote path value used to build upload targets. Both "/" and "\" count as separators
 * when splitting. Normalise rebuilds a path as "/" plus the non-empty segments joined by "/", so
 * "in\out//" becomes "/in/out".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Sftp.Library;

internal sealed class SftpPath
{
	private const string SEPARATOR = "/";
	private const string ALTERNATIVE_SEPARATOR = "\\";
	
	private static readonly char[] SEPARATORS = new char[] { '/', '\\' }; 

	public static SftpPath Root { get; } = new SftpPath("/");
	
	private readonly string _path;

	public SftpPath(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			// Null and empty paths are both rejected, so every instance holds at least one
			// character.
			throw new ArgumentNullException(nameof(path));
		}

		_path = path;
	}
	
	private static IEnumerable<string> GetSegments(string path)
	{
		return path.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
	}

	public IEnumerable<string> Segments
	{
		get { return GetSegments(_path); }
	}

	/// <summary>
	/// Root normalises to "/" because it has no segments.
	/// </summary>
	public SftpPath Normalise()
	{
		return new SftpPath("/" + String.Join("/",Segments));
	}

	public static SftpPath Normalise(string path)
	{
		if (String.IsNullOrEmpty(path))
		{
			throw new ArgumentNullException(nameof(path));
		}

		var segments = GetSegments(path);
		
		return new SftpPath("/" + String.Join("/",segments));
	}
	
	public SftpPath Append(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(nameof(name));
		}
		
		// Trims separators at the join, so "/in/" with "/a.csv" gives "/in/a.csv", and Root with
		// "a.csv" gives "/a.csv".
		return new SftpPath( _path.TrimEnd(SEPARATORS) + "/" + name.Trim(SEPARATORS) );
	}

	public string Path => _path;
}
