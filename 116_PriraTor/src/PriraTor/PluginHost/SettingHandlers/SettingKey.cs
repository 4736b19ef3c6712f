/*
 * Precomputes a lowercased path for key matching and splits the original path on backslashes.
 */
using System;

namespace PriraTor.PluginHost.SettingHandlers;

internal record SettingKey(string Path)
{
    private readonly string _lowercasePath = Path.ToLowerInvariant();
    private readonly string[] _pathComponents = Path.Split('\\');

    public string LowercasePath => _lowercasePath;
    public string[] Components => _pathComponents;
}
