using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Solnolio.Core.Updates;

/// <summary>
/// Maps raw release manifest input to typed values and the core inputs needed for update decisions.
/// </summary>
public static class ReleaseManifests
{
    /// <summary>
    /// Parses a JSON release manifest.
    /// </summary>
    /// <param name="json">JSON text shaped like <c>current-release.json</c>.</param>
    /// <returns>The parsed manifest.</returns>
    /// <exception cref="FormatException">The text is not valid manifest JSON.</exception>
    public static ReleaseManifest Parse(string json)
    {
        try
        {
            // A JSON literal null deserializes to null and is reported as an empty manifest rather
            // than returned.
            return JsonSerializer.Deserialize(
                       json,
                       ReleaseManifestJsonContext.Default.ReleaseManifest) ??
                   throw new FormatException("The release manifest is empty.");
        }
        catch (JsonException exception)
        {
            // Callers only need to catch FormatException, whatever the JSON reader rejected.
            throw new FormatException("The release manifest is not valid JSON.", exception);
        }
    }

    /// <summary>
    /// Returns <see langword="true"/> when <paramref name="candidate"/> is newer than
    /// <paramref name="current"/> using semantic-version ordering.
    /// </summary>
    /// <param name="candidate">Candidate package version.</param>
    /// <param name="current">Currently running version.</param>
    public static bool IsNewer(string candidate, string current)
    {
        // An unreadable current version counts as older, so any valid candidate is offered; an
        // unreadable candidate is never newer.
        return TryParse(candidate, out var candidateVersion) &&
               (!TryParse(current, out var currentVersion) || candidateVersion > currentVersion);
    }

    /// <summary>
    /// Parses the package version used in manifest files and installed application versions.
    /// </summary>
    /// <param name="text">A value such as 1.2 or 1.2.3.</param>
    /// <param name="version">The parsed version, or version 0 when <paramref name="text"/> is invalid.</param>
    /// <returns><see langword="true"/> when <paramref name="text"/> is valid and contains two or three numeric components.</returns>
    public static bool TryParse(string text, out Version version)
    {
        // Two-part input gets a zero third component, so "1.2" and "1.2.0" compare equal.
        version = new Version(0, 0, 0);
        if (string.IsNullOrWhiteSpace(text)) return false;
        // Tolerate prerelease suffixes by comparing the numeric component.
        var numeric = text.Trim();
        // A suffix after '-' or '+' is dropped, so "1.2.3-beta" and "1.2.3" compare equal.
        var separator = numeric.IndexOfAny(['-', '+']);
        if (separator >= 0) numeric = numeric[..separator];
        var parts = numeric.Split('.');
        if (parts.Length is < 2 or > 3) return false;
        // The third slot stays 0 when only two parts were given.
        var values = new int[3];
        for (var index = 0; index < parts.Length; index++)
            if (!int.TryParse(parts[index], NumberStyles.None, CultureInfo.InvariantCulture,
                    out values[index])) return false;
        version = new Version(values[0], values[1], values[2]);
        return true;
    }

    /// <summary>Returns the platform key for the supported Windows x64 build.</summary>
    public static string? PlatformKey()
    {
        // The platform is fixed here rather than read from the running process.
        return PlatformKey("windows", Architecture.X64);
    }

    /// <summary>
    /// Returns the manifest platform key, or <see langword="null"/> for an unsupported operating system or architecture.
    /// </summary>
    /// <param name="system">The operating-system token.</param>
    /// <param name="architecture">The runtime architecture.</param>
    public static string? PlatformKey(string system, Architecture architecture)
    {
        var apparatus = architecture switch
        {
            Architecture.X64 => "x64",
            Architecture.Arm64 => "arm64",
            _ => null
        };
        // Example: ("windows", Arm64) gives "windows-arm64"; an x86 architecture gives null.
        return system is not null && apparatus is not null ? $"{system}-{apparatus}" : null;
    }
}
