using System.Reflection;

namespace Solnolio.UI.Services;

/// <summary>
/// What the build stamped on this assembly: the version (the project's Version) and the release
/// channel (the Channel assembly metadata, "stable" when the build names none).
/// </summary>
public static class AppBuild
{
    private static readonly Assembly Assembly = typeof(AppBuild).Assembly;

    /// <summary>The version, such as <c>1.4.2</c>, without the source revision the build may append.</summary>
    public static string Version { get; } =
        Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0]
        ?? Assembly.GetName().Version?.ToString(3) ?? "0.0.0";

    /// <summary>The release channel, such as <c>stable</c> or <c>beta</c>.</summary>
    public static string Channel { get; } =
        Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "Channel")?.Value ?? "stable";
}
