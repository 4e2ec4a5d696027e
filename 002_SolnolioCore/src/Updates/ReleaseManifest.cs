using System.Text.Json.Serialization;

namespace Solnolio.Core.Updates;

/// <summary>
/// A release manifest (<c>current-release.json</c>): the version released and, per platform key
/// (<see cref="ReleaseManifests.PlatformKey()"/>), the package to download.
/// </summary>
public sealed class ReleaseManifest
{
    public string Version { get; set; } = "";
    public Dictionary<string, ReleasePackage> Platforms { get; set; } = new();
}

/// <summary>Where a platform's package is, its size in bytes and its SHA-256 hash in hex.</summary>
public sealed class ReleasePackage
{
    public string Url { get; set; } = "";
    public long Size { get; set; }
    public string Sha256 { get; set; } = "";
}

/// <summary>A newer release that can be installed here: its version and the package for this platform.</summary>
public sealed record AppUpdate(string Version, string Url, long Size, string Sha256);

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(ReleaseManifest))]
internal sealed partial class ReleaseManifestJsonContext : JsonSerializerContext
{
}
