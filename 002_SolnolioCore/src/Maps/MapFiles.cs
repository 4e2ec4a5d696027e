using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Maps;

/// <summary>An offline map kept on this device: its region id, the build it was made from, and its size in bytes.</summary>
public sealed record DeviceMap(string Id, string Build, long Size);

/// <summary>
/// An offline map the download site offers: its region id, its path on the site, its build
/// (the date it was made, as yyyyMMdd) and its size in bytes.
/// </summary>
public sealed record MapDownload(string Id, string Path, string Build, long Size);

/// <summary>The download site's catalogue of offline maps, and how its builds compare.</summary>
public static class MapFiles
{
    /// <summary>The catalogue, a JSON array of maps; throws <see cref="JsonException"/> when it is not one.</summary>
    public static IReadOnlyList<MapDownload> ReadCatalog(string json) =>
        (JsonSerializer.Deserialize(json, MapFilesJsonContext.Default.ListMapDownload) ?? [])
            .Where(m => m is { Id.Length: > 0, Path.Length: > 0 }).ToList();

    /// <summary>Whether the offered map was built after the one on the device.</summary>
    public static bool IsNewer(MapDownload offered, DeviceMap device) =>
        DateOf(offered.Build) is { } made && DateOf(device.Build) is { } kept
            ? made > kept
            : string.CompareOrdinal(offered.Build, device.Build) > 0;

    /// <summary>The day a build was made, read from its leading yyyyMMdd or yyyy-MM-dd; null when it names none.</summary>
    public static DateOnly? DateOf(string build)
    {
        var digits = build.Length >= 10 && build[4] == '-' ? build[..10].Replace("-", "") : build.Length >= 8 ? build[..8] : "";
        return DateOnly.TryParseExact(digits, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date : null;
    }
}

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(List<MapDownload>))]
internal sealed partial class MapFilesJsonContext : JsonSerializerContext
{
}
